/*
 * Plays the first levels through the logo scene and menu, from a fresh record or from one written
 * by Saved. The tests check the grid, the pan letters, the coin label, the stored record and the
 * console log. Level 1 has CAT across and ACT down, level 2 has DOG and GOD, level 3 has TEA and
 * EAT, and level 4 has RAT and ART. Host.Perform followed by a single Engine.Frame catches a state
 * before its animation ends.
 */
using System.Linq;
using ElbeLor.Pelnoro.Conf;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Core.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayLevelTests : GameRun
{
    /// <summary>
    /// The sprite shown on the cell at the row and column (3x3 levels), or null when none.
    /// </summary>
    static string LetterAt(int row, int col)
    {
        // The grid has one WordRegion child for each non-blank slot of the 3x3 word map, in slot
        // order, so slot row*3+col becomes a child index through its place among the cells; in
        // level 1 the cells are slots 0, 1, 2, 4 and 7, so row 2, column 1 is child 4.
        Transform cell = GameObject.Find("WordRegion").transform.GetChild(Cells().IndexOf(row * 3 + col));
        string shown = null;
        for (int i = 0; i < cell.childCount; i++)
        {
            Image image = cell.GetChild(i).GetComponent<Image>();
            // The last child that carries an Image decides the result; a cell with no such child
            // gives null, as an empty cell does at the start.
            shown = image == null ? shown : image.sprite.name;
        }
        return shown;
    }

    static System.Collections.Generic.List<int> Cells()
    {
        LevelData level = LevelManager.Instance.levelData;
        // A blank in the level's word map marks a slot with no cell.
        return Enumerable.Range(0, 9).Where(i => level.WordMap[i] != ' ').ToList();
    }

    static int Coins
    {
        // Reads the number shown on the coin label rather than the stored record.
        get { return int.Parse(GameUIController.Instance.coinLabel.text); }
    }

    [Fact]
    public void EnteringTheGameLaysOutTheGridTheCoinCellsThePanAndTheCoins()
    {
        Play("LogoScene", "click Play");

        Assert.Equal(5, GameObject.Find("WordRegion").transform.childCount);
        // ACT's last cell starts with the star sprite, and answering ACT later pays
        // Config.LetterCoin for it.
        Assert.Equal("Words/star", LetterAt(2, 1));
        Assert.Null(LetterAt(0, 0));
        Assert.Equal("CAT", string.Concat(Pan.Instance.letters.Select(l => l.name)));
        Assert.Equal(100, Coins);
    }

    [Fact]
    public void TracingAnswersExtraWordsRepeatsAndWrongWords()
    {
        Play("LogoScene", "click Play", "drag C A T");
        Assert.Equal("Words/C", LetterAt(0, 0));
        Assert.Equal("Words/T", LetterAt(0, 2));
        Assert.Contains("[sound] Sounds/3 times right", Log);
        Assert.Equal(new[] { "CAT" }, Record.FilledWords);
        Assert.True(Showing("HowToPlayTutorialDlg2(Clone)"));

        // AT has no place in the grid, so it counts as an extra word; one frame after the drag the
        // cheer is up, and 2 s later the extra word tutorial has followed.
        Host.Perform("drag A T");
        Engine.Frame();
        Assert.True(Showing("Cheer(Clone)"));
        Engine.Run(2f);
        Assert.True(Showing("ExtraWordTutorialDlg(Clone)"));
        Assert.Equal(1, Record.LevelExtraWordFound);
        Assert.DoesNotContain("display prize anim", Log);
        Host.Command("drag T A");
        Assert.Equal(2, Record.LevelExtraWordFound);
        // The first extra word logs no prize animation, and the second puts the top prize button
        // into its Prize state.
        Assert.Equal("Prize", WordRegion.Instance.topPrizeBtn.GetComponent<Animator>().state);

        Host.Command("drag C A T");
        Assert.Contains("already found this word", Log);
        Host.Command("drag T C");
        Assert.Contains("[sound] Sounds/wrong answer", Log);

        // The combo was reset, so the next answer counts as a first one; it pays for its coin cell.
        Host.Command("drag A C T");
        // Split yields one more piece than there are matches, so the count is 2: one first combo
        // for CAT and one for ACT after the wrong word.
        Assert.Equal(2, Log.Split("Current combo is: 1").Length - 1);
        Assert.Equal(100 + Config.Instance.LetterCoin, Coins);
    }

    [Fact]
    public void HintsRevealLettersForCoinsCompleteWordsAndOpenTheShopWhenShort()
    {
        Saved(1, 1, 110);
        Play("LogoScene", "click Play", "click BtnHint");
        Assert.Equal("Words/C", LetterAt(0, 0));
        // A hinted letter is drawn at alpha 0.6, and each hint costs 25: 110 - 25 = 85.
        Assert.Equal(0.6f, GameObject.Find("WordRegion").transform.GetChild(0).GetChild(0).GetComponent<Image>().color.a);
        Assert.Equal(85, Coins);

        // The answer with the fewest hints gets the next: ACT's A, then its C, then CAT's T,
        // which completes CAT.
        Host.Command("click BtnHint");
        Host.Command("click BtnHint");
        Host.Command("click BtnHint");
        Assert.Equal("Words/T", LetterAt(0, 2));
        Assert.Equal(new[] { "CAT" }, Record.FilledWords);
        // Four hints at 25 each leave 110 - 100 = 10.
        Assert.Equal(10, Coins);

        // With 10 coins left the next hint cannot be paid for, so the shop opens and the stored
        // coins stay at 10.
        Host.Command("click BtnHint");
        Assert.True(Showing("ShopDlg(Clone)"));
        Assert.Equal(10, Record.Coin);
    }

    [Fact]
    public void HintsSkipFilledCellsAndAHintedCoinCellPaysOnlyOnce()
    {
        Saved(2, 1);
        Play("LogoScene", "click Play", "click BtnHint");
        // DOG's coin cell D was hinted and paid: 100 - 25 + 2.
        Assert.Equal("Words/D", LetterAt(0, 0));
        Assert.Equal(77, Coins);

        Host.Command("drag D O G");
        // The coin cell already paid out when it was hinted, so answering DOG adds nothing.
        Assert.Equal(77, Coins);

        // GOD's G is filled, so its hint lands on the O below.
        Host.Command("click BtnHint");
        Assert.Equal("Words/O", LetterAt(1, 2));
        // The O sits at row 1, column 2, under the G that DOG and GOD share.
        Assert.Equal(77 - 25, Coins);
    }

    [Fact]
    public void TwoCoinFlightsAtOnceEachPayAndGo()
    {
        Saved(4, 2);
        Play("LogoScene", "click Play");
        // RAT's R pays, and the hint lands on ART's R, the next coin cell, before that coin is in.
        Host.Perform("drag R A T");
        Engine.Frame();
        Host.Command("click BtnHint");
        // Both coin cells pay 2 and the hint costs 25, so 100 + 2 - 25 + 2 = 79, and no coin
        // object is left afterwards.
        Assert.Equal(100 + 2 - 25 + 2, Coins);
        Assert.False(Showing("RewardCoin(Clone)"));
    }

    [Fact]
    public void ProgressIsRestoredOnTheNextStart()
    {
        Play("LogoScene", "click Play", "drag C A T", "click BtnHint");

        // Drops the statics as a restart would, so the second Play reads the saved progress from
        // the same folder.
        NewProcess();
        Play("LogoScene", "click Play");
        Assert.Contains("CreateFromProgress", Log);
        Assert.Equal("Words/T", LetterAt(0, 2));
        // The hint went to ACT's C, because CAT had already filled ACT's A.
        Assert.Equal("Words/C", LetterAt(1, 1));
        Host.Command("drag C A T");
        Assert.Contains("already found this word", Log);
    }

    [Fact]
    public void WinningALevelShowsTheWinDialogAndATapLoadsTheNextLevel()
    {
        Play("LogoScene", "click Play", "drag C A T", "drag A C T");
        Assert.True(Showing("GameWinDlg(Clone)"));
        Assert.False(GameLogic.Instance.touchEnabled);
        Assert.Equal("Level", GameLogic.Instance.winType);
        Assert.Equal(2, Record.Level);
        // Winning clears the saved progress of the level and turns touch off while the win dialog
        // shows.
        Assert.False(Record.HasSavedProgress);

        Host.Command("tap");
        Assert.False(Showing("GameWinDlg(Clone)"));
        Assert.Equal(2, Record.CurrentLevel);
        Assert.Equal("DOG", string.Concat(Pan.Instance.letters.Select(l => l.name)));
        // Level 2 starts empty, so DOG's middle cell shows no letter yet.
        Assert.Null(LetterAt(0, 1));
    }

    [Fact]
    public void AnExtraWordOfAnEarlierLevelIsNewInALaterFreshOne()
    {
        Play("LogoScene", "click Play", "drag A T", "drag C A T", "drag A C T", "tap",
             "drag D O G", "drag G O D", "tap", "drag T E A", "drag E A T", "tap", "drag A T");
        Assert.Equal(4, Record.CurrentLevel);
        // AT was found as an extra word in level 1 and again in level 4, and the record holds it
        // just once.
        Assert.Equal(new[] { "AT" }, Record.FoundExtraWords);
    }

    [Fact]
    public void WinningAChapterShowsItsDialogAndTheBonusIsCreditedAfterTheTap()
    {
        Saved(2, 1);
        Play("LogoScene", "click Play", "drag D O G", "drag G O D");
        Assert.True(Showing("ChapterWinDlg(Clone)"));
        Assert.Equal("Chapter", GameLogic.Instance.winType);
        Assert.Equal(2, Record.Chapter);
        int coins = Coins;

        Host.Perform("tap");
        // The bonus lands between 1.3 s and 1.5 s after the tap, and only then does the label grow
        // by ChapterReward.
        Engine.Run(1.3f);
        Assert.Equal(coins, Coins);
        Engine.Run(0.2f);
        Assert.Equal(coins + Config.Instance.ChapterReward, Coins);
        Assert.Equal(3, Record.CurrentLevel);
        Assert.Equal(2, Record.CurrentChapter);

        // Two bonus flights at once: each lands, pays and goes.
        ChapterWinDlg.Instance.ShowGiveBonus();
        ChapterWinDlg.Instance.ShowGiveBonus();
        Engine.Run(1f);
        // Each ShowGiveBonus call adds one more ChapterReward, so three rewards in all are on the
        // label.
        Assert.Equal(coins + 3 * Config.Instance.ChapterReward, Coins);
        Assert.False(Showing("RewardCoin(Clone)"));

        coins += 2 * Config.Instance.ChapterReward;
        NewProcess();
        UserData.Instance.Load();
        // After this addition coins is the starting label plus two rewards, and the reloaded
        // record holds the start plus three, so every reward was saved.
        Assert.Equal(coins + Config.Instance.ChapterReward, Record.Coin);
        UserData.Instance.GetService().Coin = Coins;

        // The reloaded record first takes the label's value, so AddBonus puts one more
        // ChapterReward on top of the three: the start plus four.
        GameObject.Find("GameCanvasManager").GetComponent<GameCanvasManager>().AddBonus();
        Assert.Equal(coins + 2 * Config.Instance.ChapterReward, Coins);
    }

    [Fact]
    public void EscapeInTheGameOpensTheQuitDialog()
    {
        Play("LogoScene", "click Play", "key escape");
        Assert.True(Showing("QuitDlg(Clone)"));
    }

    [Fact]
    public void WordsArePlacedAcrossDownAndOnlyFromTheStartOfARun()
    {
        Play("LogoScene", "click Play");
        WordRegion region = WordRegion.Instance;
        Assert.True(region.InitWordIndex("CAT"));
        Assert.True(region.InitWordIndex("ACT"));
        // AT lies inside CAT but not at the start of a run, and TAC is CAT reversed, so neither
        // can be placed.
        Assert.False(region.InitWordIndex("AT"));
        Assert.False(region.InitWordIndex("TAC"));
    }

    [Fact]
    public void ChapterOfALevelAndPlaceInAChapterAtTheEdges()
    {
        Play("LogoScene");
        LevelManager levels = LevelManager.Instance;
        // Levels 1 and 2 make chapter 1, level 3 opens chapter 2, level 6 is in chapter 3, and
        // level 7 lies past the last chapter, which gives -1.
        Assert.Equal(1, levels.GetChapter(2));
        Assert.Equal(2, levels.GetChapter(3));
        Assert.Equal(3, levels.GetChapter(6));
        Assert.Equal(-1, levels.GetChapter(7));

        Record.Level = 4;
        // GetChapterLevel's result depends on Record.Level, which is set just before each group of
        // calls.
        Assert.Equal(0, levels.GetChapterLevel(0));
        Assert.Equal(2, levels.GetChapterLevel(1));
        Record.Level = 7;
        Assert.Equal(0, levels.GetChapterLevel(2));
    }
}
