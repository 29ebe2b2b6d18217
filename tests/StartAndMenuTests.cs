/*
 * Starts the game from the logo, loading or switch scene with a fresh save folder. The tests check
 * the menu, the timing of scene changes, dialog handling, the start-up of the SDK, audio and ads,
 * and reading the saved record back.
 */
using System.Collections.Generic;
using ElbeLor.Pelnoro.Core;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartAndMenuTests : GameRun
{
    static int Count(string text, string part)
    {
        // Split gives one more piece than there are matches: "a-a" split on "a" gives three
        // pieces, which is a count of 2.
        return text.Split(part).Length - 1;
    }

    [Fact]
    public void LogoSceneLoadsDataAudioAndSdkThenTheMenuShowsTheAdOnceAndTheMusic()
    {
        // With an empty save folder the record starts at level 1 of chapter 1, and Play's two
        // seconds plus the wait end in the main scene.
        Play("LogoScene", "wait 1");

        Assert.Equal("MainScene", Scene);
        Assert.Contains("[GENERAL] ***********   Game Init   ************", Log);
        Assert.Equal(1, Record.CurrentLevel);
        Assert.Equal(1, Record.CurrentChapter);
        Assert.True(Showing("AudioManager"));
        Assert.True(Showing("SdkManager(Clone)"));
        // The interstitial must be logged exactly once, not just found.
        Assert.Equal(1, Count(Log, "[ad] interstitial shown"));
        Assert.Contains("[sound] Sounds/background (loop)", Log);
        Assert.True(Showing("Play") && Showing("Setting") && Showing("Shop"));
    }

    [Fact]
    public void PlayFadesOutDisablesItselfAndOpensTheGameSceneAfterTheFade()
    {
        Play("LogoScene");
        // Invoking the listener directly runs no frames, so the fade can be timed: the main scene
        // is still active after 0.5 s and the game scene by 0.7 s.
        GameObject.Find("Play").GetComponent<Button>().onClick.Invoke();

        Assert.False(GameObject.Find("Play").GetComponent<Button>().interactable);
        Assert.Equal("FadeOut", AnimatorState("Transition"));
        Assert.Contains("[sound] Sounds/button_click", Log);
        Engine.Run(0.5f);
        Assert.Equal("MainScene", Scene);
        Engine.Run(0.2f);
        Assert.Equal("GameScene", Scene);
        Assert.Equal("MainScene", GlobalVariables.fromScene);
    }

    [Fact]
    public void SettingAndShopOpenTheirDialogsAndEscapeOpensQuitOnlyWhenNoneShows()
    {
        Play("LogoScene", "click Setting");
        Assert.True(Showing("MainSettingDlg(Clone)"));
        Host.Command("key escape");
        // Escape opens no quit dialog while another dialog is showing.
        Assert.False(Showing("QuitDlg(Clone)"));

        DialogController.Instance.CloseAllDialogs();
        Host.Command("key escape");
        Assert.True(Showing("QuitDlg(Clone)"));

        // A second Play starts the logo scene again in the same run, this time to open the shop.
        Play("LogoScene", "click Shop");
        Assert.True(Showing("ShopDlg(Clone)"));
    }

    [Fact]
    public void LoadingSceneFillsTheBarThenOpensAMainSceneThatSetsItselfUp()
    {
        Host.Start("LoadingScene");
        Engine.Frame();
        // The bar reads 0% on the first frame and is full after 1.05 s, and the main scene only
        // opens between 1.35 s and 1.55 s.
        Assert.Equal("0%", TextOf("ProgressText"));
        Engine.Run(1.05f);
        Assert.Equal("100%", TextOf("ProgressText"));
        Assert.Equal(1f, GameObject.Find("ProgressBar").GetComponent<Slider>().value);
        Assert.Contains("[GENERAL] progress0.9", Log);
        Engine.Run(0.3f);
        Assert.Equal("LoadingScene", Scene);
        Engine.Run(0.2f);

        // Opened without the logo scene: data, SDK manager, audio and transition made here.
        Assert.Equal("MainScene", Scene);
        Assert.True(UserData.Instance.dataLoaded);
        Assert.True(Showing("SdkManager(Clone)") && Showing("AudioManager"));
        Assert.Equal("FadeIn", AnimatorState("Transition"));
        // Without the logo scene, no interstitial is shown.
        Assert.DoesNotContain("[ad] interstitial shown", Log);
    }

    [Fact]
    public void SwitchSceneOpensTheSceneNamedInSwitchSceneName()
    {
        // The switch scene reads this name to pick its target, so it is set before the host
        // starts.
        GlobalVariables.switchSceneName = "MainScene";
        Host.Start("SwitchScene");
        Engine.Run(1.1f);
        Assert.Equal("100%", TextOf("ProgressText"));
        Engine.Run(0.5f);
        Assert.Equal("MainScene", Scene);
    }

    [Fact]
    public void DialogsAreMadeOnceAndTheOverlayShowsWhileAnyIsOpen()
    {
        Play("LogoScene");
        DialogController dialogs = DialogController.Instance;
        Image overlay = GameObject.Find("DialogOverlay(Clone)").GetComponent<Image>();
        dialogs.ShowDialog("ShopDlg");
        dialogs.HideDialog("ShopDlg");
        dialogs.ShowDialog("ShopDlg");
        dialogs.ShowDialog("QuitDlg");
        // ShopDlg shown twice, once after being hidden, still leaves three children together with
        // QuitDlg.
        Assert.Equal(3, dialogs.transform.childCount);
        Assert.True(overlay.enabled);

        dialogs.HideDialog("ShopDlg");
        Assert.True(overlay.enabled && dialogs.IsDialogShowing());
        dialogs.HideDialog("QuitDlg");
        // The overlay stays while any dialog is open and goes when the last one hides.
        Assert.False(overlay.enabled || dialogs.IsDialogShowing());

        dialogs.ShowDialog("QuitDlg");
        // Loading another scene while QuitDlg is open turns the overlay off within one frame.
        UnityEngine.SceneManagement.SceneManager.LoadScene("LoadingScene");
        Engine.Frame();
        Assert.False(overlay.enabled);
    }

    [Fact]
    public void PreloadAllScenesOpensTheMainScene()
    {
        GlobalVariables.switchSceneName = "LoadingScene";
        // Play's two seconds carry the switch scene into the loading scene, which has not yet
        // reached the main scene.
        Play("SwitchScene");
        Assert.Equal("LoadingScene", Scene);
        // PreloadAllScenes takes the loading scene to the main scene within 0.2 s and logs the
        // load.
        SceneController.Instance.PreloadAllScenes();
        Engine.Run(0.2f);
        Assert.Equal("MainScene", Scene);
        Assert.Contains("Main Scene Loaded", Log);
    }

    [Fact]
    public void TheSavedRecordIsReadBackOnTheNextStart()
    {
        Play("LogoScene");
        Record.Coin = 7;
        Record.HintCount = new Dictionary<string, int> { { "CAT", 2 } };
        UserData.Instance.Save();

        // The record saved to the folder is read back after the statics are dropped, dictionary
        // entries included.
        NewProcess();
        Play("LogoScene");
        Assert.Equal(7, Record.Coin);
        Assert.Equal(2, Record.HintCount["CAT"]);
    }
}
