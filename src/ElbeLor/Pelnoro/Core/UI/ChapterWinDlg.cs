/*
 * Chapter-complete dialog that exposes its most recently awakened instance through a static
 * property. ShowGiveBonus sends a coin reward of Config's ChapterReward flying from the screen
 * centre to the top coin icon through TopCanvasManager.
 */
using UnityEngine;
using UnityEngine.UI;
using ElbeLor.Pelnoro.Conf;

namespace ElbeLor.Pelnoro.Core.UI
{
    public class ChapterWinDlg : Dialog
    {
        public Animator titleAnim;
        public Image slider;

        public Canvas canvas;

        public GameObject rewardCoin;

        GameObject reward;

        static ChapterWinDlg instance;
        public static ChapterWinDlg Instance
        {
            get { return instance; }
        }

        void Awake()
        {
            instance = this;
            // Renders the canvas through the main camera on the UI sorting layer.
            GetComponent<Canvas>().worldCamera = Camera.main;
            GetComponent<Canvas>().sortingLayerName = "UI";
        }

        public void ShowGiveBonus()
        {
            int rewardCoins = Config.Instance.ChapterReward;

            Vector3 pos1 = Camera.main.WorldToScreenPoint(GameUIController.Instance.topCoinImg.transform.position);

            // Converts the icon's screen position to coordinates relative to the screen centre,
            // which ShowRewardCoin applies as a local position; an icon at (700, 1200) on a
            // 720x1280 screen gives (340, 560).
            Vector3 tgPos = new Vector3(pos1.x - Camera.main.pixelWidth / 2, 
                                        pos1.y - Camera.main.pixelHeight/2, 
                                        0);

            TopCanvasManager.Instance.ShowRewardCoin(new Vector3(0,0,0),tgPos,  0.6f, rewardCoins);
        }

        public override void Show()
        {
            Debug.Log("show game win dlg");
            gameObject.SetActive(true);

            // Resets the slider image to its sprite's native size and shows it fully filled.
            slider.SetNativeSize();
            slider.fillAmount = 1;
       }
    }
}
