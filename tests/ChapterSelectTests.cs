/*
 * Every test starts from a save at level 3 of chapter 2 and walks from the logo scene through the
 * menu into the chapter select. The tests then check the route through the switch scene and how
 * chapter rows and level buttons show cleared, current and locked states. They also check how
 * chapter rows open and close, and how a level row, Home and Return each leave the scene.
 */
using ElbeLor.Pelnoro.Core;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ChapterSelectTests : GameRun
{
    /// <summary>
    /// A record in chapter 2 at level 3, played from the menu into the chapter select.
    /// </summary>
    public ChapterSelectTests()
    {
        // Level comes first and chapter second, and the coins keep their default of 100; with
        // level 3 saved, chapter 1 shows as cleared, chapter 2 as current and chapter 3 as locked.
        Saved(3, 2);
        // The "wait 1" gives the switch scene time to load the chapter scene before any test looks
        // at it.
        Play("LogoScene", "click Play", "click BtnChapter", "wait 1");
    }

    [Fact]
    public void TheChapterButtonOpensTheChapterSelectThroughTheSwitchScene()
    {
        Assert.Contains("BtnChapterClicked", Log);
        Assert.Contains("[GENERAL] progress0.9", Log);
        Assert.Equal("ChapterScene", Scene);
        Assert.Equal("ChapterScene", GlobalVariables.switchSceneName);
        Assert.Equal("FadeIn", AnimatorState("Transition"));
    }

    [Fact]
    public void ChaptersAndLevelsShowTheirStates()
    {
        Transform root = GameObject.Find("ChapterRoot").transform;
        // The rows come in chapter order, each named after the prefab it was made from.
        Assert.Equal(new[] { "SelectChapterCleared(Clone)", "SelectChapterCurrent(Clone)", "SelectChapterDisabled(Clone)" },
                     new[] { root.GetChild(0).name, root.GetChild(1).name, root.GetChild(2).name });
        Assert.Equal("Chapter 3", root.GetChild(2).Find("Text").GetComponent<Text>().text);
        // Neither of the current chapter's two levels is solved yet, since level 3 is the one
        // being played.
        Assert.Equal("0/2", root.GetChild(1).Find("ProgressText").GetComponent<Text>().text);
        Assert.True(root.GetChild(0).Find("0").GetComponent<Button>().interactable);
        Assert.False(root.GetChild(2).Find("2").GetComponent<Button>().interactable);
        Assert.Equal("Chapter 2", TextOf("CurrentChapterLabel"));
        Assert.Equal("Level 3", TextOf("CurrentProgressLabel"));

        // The current chapter is open: level 3 is current and unsolved, level 4 locked.
        Transform current = root.GetChild(1);
        Assert.Equal("Level 3", current.Find("3/Text").GetComponent<Text>().text);
        Assert.False(current.Find("3/Solved").gameObject.activeSelf);
        Assert.False(current.Find("4").GetComponent<Button>().interactable);
        Assert.False(current.Find("4/4").GetComponent<Button>().interactable);

        // Opening chapter 1 shows the levels below the saved level 3 as solved and playable.
        Host.Command("click 0");
        Assert.True(root.GetChild(0).Find("1/Solved").gameObject.activeSelf);
        Assert.True(root.GetChild(0).Find("2").GetComponent<Button>().interactable);
    }

    [Fact]
    public void AChapterButtonOpensItsLevelsClosesTheOtherAndClosesItselfOnASecondClick()
    {
        Transform root = GameObject.Find("ChapterRoot").transform;
        float height = ((RectTransform)GameObject.FindGameObjectWithTag("ChapterViewPort").transform).sizeDelta.y;
        Host.Command("click 0");
        Assert.Null(root.GetChild(1).Find("3"));
        Assert.NotNull(root.GetChild(0).Find("1"));
        // An open chapter row is its closed height of 122 plus 90 for each level row, so chapter
        // 1's two levels give 122 + 180 = 302.
        Assert.Equal(122 + 2 * 90, ((RectTransform)root.GetChild(0)).sizeDelta.y);

        Host.Command("click 0");
        Assert.Null(root.GetChild(0).Find("1"));
        Assert.Equal(122, ((RectTransform)root.GetChild(0)).sizeDelta.y);

        // Another chapter clicked while one still closes opens in full.
        Host.Command("click 1");
        Host.Perform("click 1");
        Engine.Frame();
        Host.Command("click 0");
        Assert.NotNull(root.GetChild(0).Find("1"));
        Assert.Equal(122 + 2 * 90, ((RectTransform)root.GetChild(0)).sizeDelta.y);
        // The chapter caught mid-close still ends at its closed height, and the viewport has the
        // same height it had before any click.
        Assert.Equal(122, ((RectTransform)root.GetChild(1)).sizeDelta.y);
        Assert.Equal(height, ((RectTransform)GameObject.FindGameObjectWithTag("ChapterViewPort").transform).sizeDelta.y);
    }

    [Fact]
    public void ALevelRowOrItsEnterButtonOpensThatLevel()
    {
        Host.Command("click 0");
        // The path names the level row and then the child of the same name inside it, so this
        // enters level 1, whose pan starts with C.
        Host.Command("click 1/1");
        Assert.Equal("GameScene", Scene);
        Assert.Equal(1, Record.CurrentLevel);
        Assert.Equal("C", Pan.Instance.letters[0].name);

        Host.Command("click BtnChapter");
        Host.Command("wait 1");
        // Back in the chapter select, the level 3 row can be clicked straight away, and entering
        // it gives a pan that starts with T.
        Host.Command("click 3");
        Assert.Equal(3, Record.CurrentLevel);
        Assert.Equal("T", Pan.Instance.letters[0].name);
    }

    [Fact]
    public void HomeOpensTheMenuAndReturnTheGame()
    {
        Host.Command("click Home");
        Assert.Equal("MainScene", Scene);

        Host.Command("click Play");
        Host.Command("click BtnChapter");
        Host.Command("wait 1");
        // Return goes back to the game scene at the saved current level, 3, without choosing a
        // level.
        Host.Command("click Return");
        Assert.Equal("GameScene", Scene);
        Assert.Equal(3, Record.CurrentLevel);
    }
}
