/*
 * Generic loading screen: after one second it loads the scene named in
 * GlobalVariables.switchSceneName asynchronously with activation held back and tracks progress on
 * a slider. At 0.9 it shows 100% and allows activation 0.4 s later, following the same steps as
 * GameLoader with a variable target.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using ElbeLor.GameEngine.Libs.Log;
using UnityEngine.SceneManagement;


public class SceneLoader : MonoBehaviour {

	private AsyncOperation async;
	private int progress;
	public Slider progressBar;
	public Text progressText;
	
    public static SceneLoader instance = null;
    
	void Start () {
        progressText.text = "0%";
        progressBar.value = 0;
	
            StartCoroutine(LoadScene());


	}

	IEnumerator LoadScene(){

		yield return new WaitForSeconds(1.0f);
        // switchSceneName has to be set before this scene's Start runs, since it is read only once
        // here.
        async = Application.LoadLevelAsync(GlobalVariables.switchSceneName);
		async.allowSceneActivation = false;
		while (!async.isDone) {
			progressBar.value = async.progress;
			if(async.progress == 0.9f){
				progressBar.value = 1;
				progressText.text = "100%";
                StartCoroutine(switchScene());
			}
			LogManager.Debug (LogTags.GENERAL, "progress" + async.progress);
			yield return null;
		}
	}

	IEnumerator switchScene(){
		yield return new WaitForSeconds(0.4f);
		async.allowSceneActivation = true;
    


	}
    void Update()
    {

    }
  
}
