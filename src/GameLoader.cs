/*
 * Loading screen that waits one second, loads MainScene asynchronously with activation held back,
 * and mirrors progress on a slider. Once loading reaches 0.9, it shows 100% and activates the
 * scene after another 0.4 s.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using ElbeLor.GameEngine.Libs.Log;

public class GameLoader : MonoBehaviour {

	private AsyncOperation async;
	private int progress;
	public Slider progressBar;
	public Text progressText;
	
	void Start () {
        progressText.text = "0%";
        progressBar.value = 0;
		StartCoroutine (loadGame ());
	}

	IEnumerator loadGame(){

		yield return new WaitForSeconds(1.0f);
		async = Application.LoadLevelAsync("MainScene");
		async.allowSceneActivation = false;
		while (!async.isDone) {
			progressBar.value = async.progress;
			// Progress holds at 0.9 until activation is allowed, and this check repeats each frame
			// until then.
			if(async.progress == 0.9f){
				progressBar.value = 1;
				progressText.text = "100%";
				StartCoroutine(gotoMainScene());
			}
			LogManager.Debug (LogTags.GENERAL, "progress" + async.progress);
			yield return null;
		}
	}

	IEnumerator gotoMainScene(){
		yield return new WaitForSeconds(0.4f);
        async.allowSceneActivation = true;
	}

	void Update () {

	}
  
}
