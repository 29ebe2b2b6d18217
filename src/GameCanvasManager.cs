/*
 * Sets up the game canvas on wake, loads the user's current level and fades in, then reads input
 * each frame. Escape opens the quit dialog when none is showing. A tap, once tap-to-continue is
 * enabled, hides the matching win dialog and advances the level. AddBonus adds the chapter reward
 * to the stored coins and refreshes the display.
 */
using UnityEngine;
using ElbeLor.Pelnoro.Core.UI;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Conf;

public class GameCanvasManager : MonoBehaviour {
	public GameObject canvas;
	public GameObject rewardCoin;

	void Awake () {
		GameObject gameMgr = GameObject.Find ("GameManager");
		canvas = gameMgr.transform.Find ("GameCanvas").gameObject;
		canvas.SetActive (true);
		// Binds the canvas to the main camera and the "GameField" sorting layer.
		canvas.GetComponent<Canvas> ().worldCamera = Camera.main;
		canvas.GetComponent<Canvas> ().sortingLayerName = "GameField";
		DialogController.Instance.CloseAllDialogs ();
	}

	void Start() {
		Debug.Log ("game start");
		Debug.Log ("current level " + UserData.Instance.GetService().CurrentLevel);
		GameLogic.Instance.LoadLevel(UserData.Instance.GetService().CurrentLevel);
		GameObject go = GameObject.FindGameObjectWithTag ("Transition");
		go.GetComponent<Transition> ().PlayFadeInAnim ();
		// Taps do not advance levels until this flag is set again.
		GameLogic.Instance.tapToContinueEnabled = false;
	}

	void Update () {
		// All input is ignored while both touch and tap-to-continue are off.
		if (!GameLogic.Instance.touchEnabled && !GameLogic.Instance.tapToContinueEnabled) {
				return;
		}
		if (Input.GetKeyDown(KeyCode.Escape) == true) {
				if(!DialogController.Instance.IsDialogShowing()){
					Debug.Log("escape clicked");
					DialogController.Instance.ShowDialog("QuitDlg");
				}
		}
		if (Input.GetMouseButtonDown (0)) {
			Debug.Log("mouse down");

			if(GameLogic.Instance.tapToContinueEnabled){
				AudioManager.Instance.PlayAudioEffect("button_click");
				if(GameLogic.Instance.winType == "Level") {
					Debug.Log("next level");
					DialogController.Instance.HideDialog("GameWinDlg");
				}
				else {
					DialogController.Instance.HideDialog("ChapterWinDlg");
					// The chapter bonus is scheduled with a 0.8 delay after the dialog hides.
					Timer.Schedule(this, 0.8f, () => 
   					   {
						ChapterWinDlg.Instance.ShowGiveBonus();
					});
				}
				GameLogic.Instance.NextLevel();
			}
		} else if (Input.GetMouseButtonUp (0)) {
		}
	}

	public void AddBonus() {
		UserData.Instance.GetService ().Coin += Config.Instance.ChapterReward;
		GameUIController.Instance.SetCoin(UserData.Instance.GetService().Coin);
	}

}
