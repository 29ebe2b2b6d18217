/*
 * Button handlers for the main menu: each plays the click sound, then Play fades out and loads
 * GameScene after a delay, while settings and shop open dialogs by name through DialogController.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using ElbeLor.Pelnoro.Conf;

namespace ElbeLor.Pelnoro.Core.UI
{
    public class MainSceneUIController : MonoBehaviour
    {

        static Timer.Task dc;


        public void PlayBtnClicked()
        {
            Debug.Log("play button clicked");
            AudioManager.Instance.PlayAudioEffect("button_click");

            GameObject transition = GameObject.FindGameObjectWithTag("Transition");

            transition.GetComponent<Transition>().PlayFadeOutAnim();

            // The 0.6 s delay lets the fade-out play before the load, and fromScene is set so the
            // next scene can tell where it was entered from.
            Timer.Schedule(this, 0.6f, () =>
            {
                GlobalVariables.fromScene = "MainScene";
                SceneManager.LoadScene("GameScene");
            });

            // Disabling the Play button stops repeat clicks from scheduling a second load during
            // the delay.
            GameObject btnPlay = GameObject.Find("Play");
            btnPlay.GetComponent<Button>().interactable = false;
        }

        public void BtnSettingClicked()
        {
            Debug.Log("BtnSettingClicked");
            AudioManager.Instance.PlayAudioEffect("button_click");
            DialogController.Instance.ShowDialog("MainSettingDlg");

        }


        public void BtnShopClicked()
        {
            Debug.Log("BtnShopClicked");

            AudioManager.Instance.PlayAudioEffect("button_click");
            DialogController.Instance.ShowDialog("ShopDlg");
        }



    }
}
