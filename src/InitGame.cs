/*
 * Startup object for the first scene. In Awake it fixes a 720x1280 fullscreen resolution, loads
 * saved user data and audio, and creates a persistent SdkManager from resources. In Start it loads
 * build-index scene 1 asynchronously, and at 0.9 it records LogoScene as the origin scene and
 * allows activation; MainSceneCanvasManager reads that value to decide whether to show an
 * interstitial.
 */
using UnityEngine;
using System.Collections;
using ElbeLor.Pelnoro.Core;
using ElbeLor.GameEngine.Libs.Log;

public class InitGame : MonoBehaviour
{
    private AsyncOperation asyncMainScene;

    void Awake()
    {
        LogManager.Debug(LogTags.GENERAL, "***********   Game Init   ************");
        Screen.SetResolution(720, 1280, true);
        UserData.Instance.Load();

        AudioManager.Instance.Load();

        Debug.Log("current level " + UserData.Instance.GetService().CurrentLevel);
      

        GameObject sdkManager = Instantiate(Resources.Load<GameObject>("Prefabs/SdkManager"));
        // DontDestroyOnLoad keeps the SDK object alive through the scene switch started in Start.
        DontDestroyOnLoad(sdkManager);
    }

    void Start()
    {
        StartCoroutine(LoadMainScene());
    }

    private IEnumerator LoadMainScene()
    {
        Debug.Log("LoadMainScene");
        asyncMainScene = Application.LoadLevelAsync(1);
        asyncMainScene.allowSceneActivation = false;
        while (!asyncMainScene.isDone)
        {
            Debug.Log("here");
            Debug.Log("asyncMainScene.progress " + asyncMainScene.progress);
            if (asyncMainScene.progress == 0.9f)
            {
                Debug.Log("load here");
                
                GlobalVariables.fromScene = "LogoScene";
                asyncMainScene.allowSceneActivation = true;
            }
            yield return null;
        }

        yield return asyncMainScene;
    }
}
