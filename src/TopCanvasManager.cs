/*
 * Flies reward coins across this canvas and credits them. ShowRewardCoin clones the coin prefab as
 * a child, labels it with the amount and tweens it to the target with iTween. On arrival,
 * rewardCoinFLyEnd adds the amount to the saved coin total, saves, refreshes the coin display,
 * plays a sound and destroys a coin. The singleton is whichever instance woke last.
 */
using System.Collections.Generic;
using UnityEngine;
using ElbeLor.Pelnoro.Core;
using UnityEngine.UI;
using ElbeLor.Pelnoro.Core.UI;

public class TopCanvasManager : MonoBehaviour {

    // The coins in flight. Every flight takes 0.6 s, so they land in the order they started.
    Queue<GameObject> rewards = new Queue<GameObject>();

    public GameObject rewardCoin;

    private static TopCanvasManager instance;

    public static TopCanvasManager Instance
    {
        get { return instance; }
    }

	void Awake () {
        instance = this;
    }

    public void ShowRewardCoin(Vector3 startPos, Vector3 targetPos, float tm, int rewardNum)
    {
        GameObject reward = Instantiate(rewardCoin);
        rewards.Enqueue(reward);

        reward.transform.SetParent(gameObject.transform);


        reward.transform.Find("Text").gameObject.GetComponent<Text>().text = rewardNum.ToString();
        reward.transform.localPosition = startPos;

        // The tween lasts 0.6 s regardless of tm, using linear easing in local coordinates, and
        // iTween calls rewardCoinFLyEnd on this object with rewardNum when it ends.
        iTween.MoveTo(reward, iTween.Hash("position", targetPos, "time", 0.6f, "isLocal", true, "easeType", iTween.EaseType.linear,
           "oncomplete", "rewardCoinFLyEnd", "oncompleteparams", rewardNum, "oncompletetarget", gameObject));
    }


    void rewardCoinFLyEnd(int num)
    {
        Debug.Log("rewardCoinFLyEnd " + num);
        // Each arrival adds its own amount and saves at once, so several coins in flight are
        // credited one by one.
        UserData.Instance.GetService().Coin += num;

        UserData.Instance.Save();

        GameUIController.Instance.SetCoin(UserData.Instance.GetService().Coin);

        AudioManager.Instance.PlayAudioEffect("coins");

		// Destroys the oldest queued coin rather than a reference to the arriving one, relying on
		// the landing order noted on the queue.
		Destroy(rewards.Dequeue());
    }

}
