/*
 * Runs the game scene's top bar: it shows the player's coin count and leads to the chapter select.
 * Awake sets the static instance, and Start fills the coin label from the saved record, so
 * UserData must be loaded and coinLabel wired by then. The chapter button fades the kept
 * Transition out, then after 0.6 s names ChapterScene for SwitchScene and loads SwitchScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ElbeLor.Pelnoro.Core.UI
{
    public class GameUIController : MonoBehaviour
    {
        static GameUIController instance;

        public static GameUIController Instance
        {
            get { return instance; }
        }

        public Text coinLabel;
        public GameObject topCoinImg;

        void Awake()
        {
            instance = this;
        }

        void Start()
        {
            SetCoin(UserData.Instance.GetService().Coin);
        }

        public void SetCoin(int coin)
        {
            coinLabel.text = coin.ToString();
        }

        public void DisplayPrizeAnim()
        {
            Debug.Log("display prize anim");
            WordRegion.Instance.topPrizeBtn.GetComponent<Animator>().Play("Prize");
        }

        public void BtnChapterClicked()
        {
            Debug.Log("BtnChapterClicked");
            AudioManager.Instance.PlayAudioEffect("button_click");

            GameObject transition = GameObject.FindGameObjectWithTag("Transition");
            transition.GetComponent<Transition>().PlayFadeOutAnim();

            // The chapter select opens through SwitchScene's loader once the fade-out has played.
            Timer.Schedule(this, 0.6f, () =>
            {
                GlobalVariables.switchSceneName = "ChapterScene";
                SceneManager.LoadScene("SwitchScene");
            });
        }
    }
}
