/*
 * Closes every dialog when the chapter scene wakes, then starts the fade-in on the object tagged
 * Transition.
 */
using UnityEngine;

public class ChapterSceneCanvasManager : MonoBehaviour
{
	// Use this for initialization
	void Awake ()
	{
		DialogController.Instance.CloseAllDialogs();
	}

	void Start()
	{
		Debug.Log("ChapterSceneCanvasManager start");
		GameObject transition = GameObject.FindGameObjectWithTag("Transition");
		transition.GetComponent<Transition>().PlayFadeInAnim();
	}
}
