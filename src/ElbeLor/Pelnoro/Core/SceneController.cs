/*
 * Lazily created persistent singleton that loads the build-index-1 scene asynchronously when
 * PreloadAllScenes is called. Each loader coroutine holds activation back, then allows it once
 * progress reads 0.9, and records a loaded flag. LoadGameScene follows the same pattern for build
 * index 5, loaded additively.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
 

namespace ElbeLor.Pelnoro.Core
{
	public class SceneController : MonoBehaviour {

		private static SceneController instance = null;

		private AsyncOperation asyncGameScene;
		private AsyncOperation asyncMainScene;

		private bool gameSceneLoaded;
		private bool mainSceneLoaded;



		public static SceneController Instance {
			get {
				if (instance == null) {
					GameObject go = new GameObject ();
					go.name = "SceneManager";
					instance = go.AddComponent<SceneController>();
					DontDestroyOnLoad (go);
				}
				return instance;
			}
		}

		public void PreloadAllScenes () {

			StartCoroutine (LoadMainScene());

		}

		private IEnumerator LoadGameScene(){

			Debug.Log ("LoadGameScene");
			asyncGameScene = SceneManager.LoadSceneAsync(5, LoadSceneMode.Additive);
			asyncGameScene.allowSceneActivation = false;
			while (!asyncGameScene.isDone) {

				// Progress stalls at 0.9 while activation is disallowed, so this exact comparison
				// is how the loop detects a finished load.
				if(asyncGameScene.progress == 0.9f){

					gameSceneLoaded = true;
                    asyncGameScene.allowSceneActivation = true;
					Debug.Log("Game Scene Loaded");
				}

				yield return null;

			}
		}

		private IEnumerator LoadMainScene(){

			Debug.Log ("LoadMainScene");
			asyncMainScene = SceneManager.LoadSceneAsync(1);
			asyncMainScene.allowSceneActivation = false;
			while (!asyncMainScene.isDone) {

				if(asyncMainScene.progress == 0.9f){

					mainSceneLoaded = true;
					asyncMainScene.allowSceneActivation = true;
					Debug.Log("Main Scene Loaded");
					// Breaking here ends the coroutine without waiting for isDone, unlike
					// LoadGameScene, which keeps yielding until activation completes.
					break;

				}

				yield return null;
			}


		}

 

	}
}
