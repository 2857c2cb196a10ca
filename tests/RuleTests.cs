/*
 * Checks one game rule at a time. Some tests run the whole game through Start as JobTests does;
 * others set PlayerManager.player or build a few objects by hand and call a control's methods
 * directly. A module initializer points GAME_DATA_PATH at a new temporary folder before any test
 * runs, so saved players and PlayerPrefs never touch the user's home. Printed captures console
 * output, which is how errors, ads and Java calls are observed. The Result page is built once, on
 * first use, and shared by the three tests that need it.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using ByteDance.Union;
using Example;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules and branches that the game rests on.</summary>
public class RuleTests
{
    /// <summary>
    /// Runs when the test assembly loads, ahead of every test and of the first read of
    /// persistentDataPath, which creates the folder; the Guid keeps each run's folder apart.
    /// </summary>
    [ModuleInitializer]
    internal static void DataFolder() =>
        Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N")));

    /// <summary>
    /// Swaps Console.Out for a StringWriter around the action, restoring the old writer in finally
    /// so that even an action that throws leaves the console as it was.
    /// </summary>
    static string Printed(Action action)
    {
        var text = new StringWriter();
        var before = Console.Out;
        Console.SetOut(text);
        try { action(); } finally { Console.SetOut(before); }
        return text.ToString();
    }

    /// <summary>
    /// Rows read: won, starting rank and stars, then expected rank and stars. A win on three stars
    /// moves up to the next rank with none, and a loss on none drops a rank to three. Rank 47 on
    /// three stars stays put after a win, and rank 0 with none stays put after a loss, so 47 and 0
    /// are the ends.
    /// </summary>
    [Theory]
    [InlineData(true, 5, 3, 6, 0)]
    [InlineData(false, 6, 0, 5, 3)]
    [InlineData(true, 47, 3, 47, 3)]
    [InlineData(false, 0, 0, 0, 0)]
    public void StarsMoveTheRankWithinItsEnds(bool isAdd, int code, int stars, int newCode, int newStars)
    {
        PlayerManager.player = new Player(Guid.NewGuid().ToString()) { rankCode = code, starsCount = stars };
        RankControl.ChangeRankCodeByChangeStarsCount(isAdd);
        Assert.Equal((newCode, newStars), (PlayerManager.player.rankCode, PlayerManager.player.starsCount));
    }

    /// <summary>
    /// The stored streak is 3. A login on the same day keeps it at 3, a login the day after raises
    /// it to 4, and a gap of three days resets it to 1; each case saves today's date.
    /// </summary>
    [Theory]
    [InlineData(0, 3)]
    [InlineData(1, 4)]
    [InlineData(3, 1)]
    public void TheLoginStreakGrowsByADayAndResetsAfterAGap(int daysAgo, int streak)
    {
        var s = new Start();
        s.WritePlayer("\"continueLoginDaysCount\":3," + JobTests.Today(daysAgo));
        s.Run(Start.Login);
        Assert.Contains("\"continueLoginDaysCount\":" + streak + "," + JobTests.Today(), s.Player);
    }

    [Fact]
    public void AnEmptyNameOpensTheTipsAndAClickClosesThem()
    {
        var s = new Start();
        // LoginButton with an empty name opens PlayerNameTips instead of the start page; clicking
        // the tips page closes it and leaves the login page.
        s.Run("click Canvas/Login/LoginButton\nwait 1\nscreen\nclick Canvas/PlayerNameTips\nwait 1\nscreen\n");
        Assert.Contains("page PlayerNameTips", s.Screen(2));
        Assert.DoesNotContain("page Start", s.Screen(2));
        Assert.DoesNotContain("page PlayerNameTips", s.Screen());
        Assert.Contains("page Login", s.Screen());
    }

    [Fact]
    public void SkinsUnlockAtTheirGamesStreakAndRankThresholds()
    {
        var s = new Start();
        s.WritePlayer("\"gamesCount\":10,\"rankCode\":9,\"continueLoginDaysCount\":2," + JobTests.Today());
        s.Run(Start.Login + "click Canvas/Start/SkinButton\nwait 1\nscreen\n");
        // Reads the latest dump: "locked " where the card's LockImage is listed, else "open ",
        // then the card's progress text.
        string Card(int i) => (s.Screen().Contains("Skin" + i + "/LockImage") ? "locked " : "open ")
            + s.At("Canvas/Skin/ScrollView/Content/Skin" + i + "/ProgressBar/BackgroundImage/ProgressText");
        // Each count is one of the seeded values: skins 2 and 3 count games (10 of 10, 10 of 20),
        // skins 4, 5 and 11 count streak days (2 of 2, 2 of 3, 2 of 7), and skins 7 and 8 count
        // rank (9 of 9, 9 of 12).
        Assert.Equal(new[] { "open text \"10 / 10\"", "locked text \"10 / 20\"", "open text \"2 / 2\"", "locked text \"2 / 3\"",
            "open text \"9 / 9\"", "locked text \"9 / 12\"", "locked text \"2 / 7\"" }, new[] { 2, 3, 4, 5, 7, 8, 11 }.Select(Card));
        Assert.Contains("\"skinUnlocksList\":[true,false,true,false,true,false,false,true,false,false,false,false]", s.Player);
    }

    [Fact]
    public void TheCountThrowsForThePlayerAndReturnResetsTheGame()
    {
        var s = new Start();
        // No release is sent. After 15.5 seconds the countdown text is gone and the ball has left
        // its resting place at (0, 0.5, -50), so the game threw for the player; ReturnButton then
        // puts the ball back.
        s.Run(Start.ToGame + "press Canvas/Game/DragArea 540 900\ndrag Canvas/Game/DragArea -39 -222\nwait 15.5\nscreen\nclick Canvas/Game/ReturnButton\nwait 1\nscreen\n");
        Assert.DoesNotContain("CountDownText", s.Screen(2));
        Assert.DoesNotContain("ball at (0.0, 0.5, -50.0)", s.Screen(2));
        Assert.Contains("page Start", s.Screen());
        Assert.Contains("ball at (0.0, 0.5, -50.0)", s.Screen());

        // Left while aiming, the next game's throw is pushed once, as a first throw is.
        s.Run(Start.ToGame + "press Canvas/Game/DragArea 540 900\ndrag Canvas/Game/DragArea -39 -222\nwait 0.5\nclick Canvas/Game/ReturnButton\nwait 1\n"
            + "click Canvas/Start/StartButton\nwait 9\n" + Start.Throw + "wait 0.5\nscreen\n");
        // The x prints as -0.0, a negative zero, and the whole position string must match.
        Assert.Contains("ball at (-0.0, 3.7, -45.6)", s.Screen());
    }

    [Fact]
    public void TheProgressBarClampsAndHidesAtZero()
    {
        // Built inactive and switched on last, so any start-up the control does on activation
        // finds sumProgress and both children already set.
        var root = new GameObject("Bar", typeof(RectTransform));
        root.SetActive(false);
        GameObject Child(string name, Transform parent)
        {
            var g = new GameObject(name, typeof(RectTransform));
            g.transform.SetParent(parent, false);
            return g;
        }
        var background = Child("BackgroundImage", root.transform);
        ((RectTransform)background.transform).sizeDelta = new Vector2(400, 40);
        var bar = Child("BarImage", background.transform);
        var label = Child("ProgressText", background.transform).AddComponent<Text>();
        var progress = root.AddComponent<ProgressBarControl>();
        progress.sumProgress = 7;
        root.SetActive(true);

        // 9 of 7 is held at 7 / 7, and the bar shows at the background's full 400 width.
        progress.ChangeProgress(9);
        Assert.Equal(("7 / 7", true, 400f), (label.text, bar.activeSelf, ((RectTransform)bar.transform).rect.width));
        progress.ChangeProgress(1);
        // One of seven gives a 60 minimum plus a seventh of the other 340: 60 + 48.571 = 108.571.
        Assert.Equal(60f + 340f / 7f, ((RectTransform)bar.transform).rect.width, 3);
        // -2 is held at 0 / 7, and at zero the bar is hidden rather than drawn at its minimum.
        progress.ChangeProgress(-2);
        Assert.Equal(("0 / 7", false), (label.text, bar.activeSelf));
    }

    [Fact]
    public void TheScoreboardTakesFiveThrowsASide()
    {
        var board = new GameObject("Board").AddComponent<ScoreboardControl>();
        Text Label() => new GameObject("Text", typeof(RectTransform)).AddComponent<Text>();
        for (int i = 0; i < 5; i++)
        {
            board.playerScoresList.Add(Label());
            board.matchPlayerScoresList.Add(Label());
        }
        board.playerNameText = Label();
        board.matchPlayerNameText = Label();
        board.Init("bob", "amy");
        // Six throws go to a board of five labels: the sixth is dropped, so the total is 1 + 2 + 3
        // + 4 + 5 = 15.
        for (int i = 1; i <= 6; i++) board.AppendScore(true, i);
        board.AppendScore(false, 4);
        Assert.Equal((15f, 4f), (board.GetTotalScore(true), board.GetTotalScore(false)));
        Assert.Equal(new[] { "1", "2", "3", "4", "5", "4", "", "", "", "" },
            board.playerScoresList.Concat(board.matchPlayerScoresList).Select(t => t.text));
        // Init again clears both the totals and the labels.
        board.Init("bob", "amy");
        Assert.Equal((0f, ""), (board.GetTotalScore(true), board.playerScoresList[0].text));
    }

    /// <summary>
    /// Built once on first use and shared; Lazy's default thread-safe mode builds it only once even
    /// if tests using it run at the same time. The login happens first so that the Result page
    /// exists.
    /// </summary>
    static readonly Lazy<ResultControl> result = new Lazy<ResultControl>(() =>
    {
        Scene.Build();
        Engine.Run(0.1f);
        Program.Find("Canvas/Login/PlayerNameInputField").GetComponent<InputField>().text = "rules";
        TouchScreen.Click(Program.Find("Canvas/Login/LoginButton"));
        Engine.Run(1f);
        return Program.Find("Canvas/Result").GetComponent<ResultControl>();
    });

    [Fact]
    public void ATieWinsAStarAndALossLosesOne()
    {
        var results = result.Value;
        var player = PlayerManager.player = new Player(Guid.NewGuid().ToString()) { rankCode = 4, starsCount = 1 };
        bool Won() => Program.Find("Canvas/Result/WinTitleText").activeSelf && !Program.Find("Canvas/Result/LoseTitleText").activeSelf;
        // Scores of 10 to 10 count as a win: a star is gained, from 1 to 2, and the game counts as
        // won. Losing 9 to 10 then takes the star back without changing rank.
        results.Show(10, 10, false);
        Assert.Equal((true, 4, 2, 1, 1), (Won(), player.rankCode, player.starsCount, player.gamesCount, player.winGamesCount));
        results.Show(9, 10, false);
        Assert.Equal((false, 4, 1, 2, 1), (Won(), player.rankCode, player.starsCount, player.gamesCount, player.winGamesCount));
    }

    [Fact]
    public void APageEnabledAgainIsRegisteredAgain()
    {
        var page = result.Value.gameObject;
        // Switching the page off and on again must print no Error: line, and the page must still
        // be found under the name Result.
        Assert.DoesNotContain("Error:", Printed(() =>
        {
            page.SetActive(false);
            page.SetActive(true);
        }));
        Assert.Same(result.Value, result.Value.Get<ResultControl>("Result"));
    }

    [Fact]
    public void AFullScreenAdPlaysOnEverySecondResult()
    {
        var results = result.Value;
        // Shows four results and notes for each one whether a full-screen ad was printed.
        var ads = Enumerable.Range(0, 4).Select(_ => Printed(() => results.Show(1, 0, false)).Contains("Ad: full-screen video")).ToArray();
        Assert.Equal(2, ads.Count(a => a));
        // Exactly two ads, alternating, leave only the patterns ad, none, ad, none or none, ad,
        // none, ad. Other tests may already have shown this shared page, so which of the two comes
        // first is left open.
        Assert.True(ads[0] != ads[1] && ads[1] != ads[2]);
    }

    [Fact]
    public void TheDislikeDialogForwardsItsCallsToTheAdsJavaObject()
    {
        var dislike = new AdDislike(new AndroidJavaObject("ad"));
        // Even with a null callback, a DislikeInteractionCallback object goes to Java, and
        // string.Join prints it through ToString, here as its type's full name.
        Assert.Equal("Java: ad.showDislikeDialog()\nJava: ad.setDislikeInteractionCallback(ByteDance.Union.DislikeInteractionCallback)\n",
            Printed(() =>
            {
                dislike.ShowDislikeDialog();
                dislike.SetDislikeInteractionCallback(null);
            }));
    }
}
