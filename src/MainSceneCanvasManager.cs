/*
 * Sets up the main scene. Awake makes sure user data, the SDK manager, the audio manager and the
 * scene transition exist, creating any that are missing, which covers entering the scene without
 * the startup scene. Start hides the GameManager's GameCanvas and closes dialogs. It then either
 * polls for an interstitial ad, when entered from LogoScene, or plays the fade-in. Update opens
 * the quit dialog on Escape when no dialog is showing.
 */
using UnityEngine;
using ElbeLor.Pelnoro.Core;
using UnityEngine.SceneManagement;
using ElbeLor.Pelnoro.Core.UI;

public class MainSceneCanvasManager : MonoBehaviour
{

    bool adDisplayed;

    public GameObject gameManagerPrefab;
    public GameObject gameManager;

    GameObject transition;
 


    void Awake()
    {
        Debug.Log("########execute mainscene awake");

        adDisplayed = false;


        if (!UserData.Instance.dataLoaded)
        {
            Debug.Log("load data");
            UserData.Instance.Load();
        }


        // Creates the same persistent SdkManager prefab as InitGame when no AdmobController
        // instance is found.
        if (AdmobController.Instance == null)
        {
            GameObject sdkManager = Instantiate(Resources.Load<GameObject>("Prefabs/SdkManager"));
            DontDestroyOnLoad(sdkManager);

        }

        if (GameObject.Find("AudioManager") == null)
        {
            AudioManager.Instance.Load();
        }

        // The transition prefab is looked up by tag in Start and in PlayBtnClicked, so one must
        // exist before either runs.
        if (GameObject.FindGameObjectWithTag("Transition") == null)
        {
            Instantiate(Resources.Load("Prefabs/SceneTransition"));
        }

        if (GlobalVariables.fromScene != "LogoScene")
        {
            DialogController.Instance.CloseAllDialogs();
        }

       

    }

    // Use this for initialization
    void Start()
    {

        GameObject gm = GameObject.Find("GameManager");
        // GameManager must already be in the scene; Find returns null otherwise and this line
        // throws.
        gm.transform.Find("GameCanvas").gameObject.SetActive(false);

           DialogController.Instance.CloseAllDialogs();



        Debug.Log("Main Scene Start from scene"+ GlobalVariables.fromScene);
        if (SceneManager.GetActiveScene().name == "MainScene" && GlobalVariables.fromScene == "LogoScene")
        {
            InvokeRepeating("ShowInterstitial", 0f, 0.1f);

        }
        else
        {
            Debug.Log("show transition@@@@@@");
            GameObject transition = GameObject.FindGameObjectWithTag("Transition");
            transition.GetComponent<Transition>().PlayFadeInAnim();
        }

        AudioManager.Instance.PlayAudioMusic("background");


    }



    void ShowInterstitial()
    {
        if (!adDisplayed)
        {
            // adDisplayed is set before the call and then replaced by its result. A false result
            // lets the next 0.1 s tick try again, while true stops further attempts without
            // cancelling the repetition.
            adDisplayed = true;

     
	      adDisplayed = AdmobController.Instance.ShowLevelWinInterstitial(false);
        }

    }

    void Update()
    {

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Debug.Log("escape clicked");

            // Escape only opens QuitDlg when no other dialog is showing.
            if (!DialogController.Instance.IsDialogShowing())
            {
                AudioManager.Instance.PlayAudioEffect("button_click");
                Debug.Log("escape clicked");
                DialogController.Instance.ShowDialog("QuitDlg");
            }
        }

    }

}
