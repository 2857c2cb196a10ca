/*
 * Drives the whole game through Start as a player would, with text scripts of one command per line
 * (click, wait, slide, press, drag, release, screen, pause, resume, quit). The checks then read
 * three things: the screen dumps a script asks for, the console lines for sounds, ads and
 * analytics, and the saved player record. In these scripts each Run begins at the login page,
 * which is why later runs log in again and why a setting seen on a later run must have been saved.
 * In the counts used here, Screen() is the latest dump and Screen(n) counts back from it, while
 * Screens runs from the first.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>One test for each thing the game offers, through the start as a player drives it.</summary>
public class JobTests
{
    /// <summary>
    /// Builds the lastLoginDate pair of the saved player record, dated daysAgo days before the real
    /// today, with a two-digit month, then day, then four-digit year. The invariant culture keeps
    /// the slashes whatever the machine's locale, so the text matches the saved record exactly;
    /// RuleTests uses it too, both to seed a record and to check one.
    /// </summary>
    public static string Today(int daysAgo = 0) =>
        "\"lastLoginDate\":\"" + DateTime.Today.AddDays(-daysAgo).ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture) + "\"";

    [Fact]
    public void LoginRemembersThePlayerNameAndShowsStart()
    {
        var s = new Start();
        s.Run(Start.Login + "screen\n");
        Assert.Contains("page Start", s.Screen());
        Assert.DoesNotContain("page Login", s.Screen());
        Assert.Contains("\"name\":\"bob\"", s.Player);
        // The login field shows bob again on this later run, and that is what shows the name
        // outlived the first run.
        s.Run("screen\n");
        Assert.Equal("input \"bob\"", s.At("Canvas/Login/PlayerNameInputField"));
    }

    [Fact]
    public void QuitEndsTheProgramAndReportsTheKill()
    {
        var s = new Start();
        // Once quit is asked for, the rest of the script is not run: the kill report is the last
        // output, and the following screen command is never echoed with its "> " prefix.
        s.Run("click Canvas/Login/QuitButton\nscreen\n");
        Assert.EndsWith("Analytics: kill\n", s.output);
        Assert.DoesNotContain("> screen", s.output);
    }

    [Fact]
    public void LogoutGoesBackToLoginAndADayCrossedLoggedInCountsOnce()
    {
        // The clock starts two seconds before midnight, so the later commands run into the next
        // day; a saved streak of 2 with the new date means the crossing counted as exactly one
        // more day.
        const string midnight = "2026-12-31 23:59:58", logout = "click Canvas/Start/ReturnButton\nwait 1\nscreen\n";
        var s = new Start();
        s.Run(Start.Login, clock: midnight, later: logout);
        Assert.Contains("page Login", s.Screen());
        Assert.DoesNotContain("page Start", s.Screen());
        Assert.Contains("\"continueLoginDaysCount\":2,\"lastLoginDate\":\"01/01/2027\"", s.Player);

        // Staying logged in for 61 seconds past midnight with no logout must leave the same
        // record, so the crossing counts once whether or not the player logs out.
        s = new Start();
        s.Run(Start.Login, clock: midnight, later: "wait 61\n");
        Assert.Contains("\"continueLoginDaysCount\":2,\"lastLoginDate\":\"01/01/2027\"", s.Player);
    }

    [Fact]
    public void TheVolumeSetsEverySourceIsSavedAndRestored()
    {
        var s = new Start();
        // Clicking the Setting page object itself closes it, as the next dump lacks it. ToGame and
        // ten seconds then carry the run through the match countdown, so CountDownAudio plays at
        // the new volume as well.
        s.Run("click Canvas/Login/SettingButton\nwait 1\nslide Canvas/Setting/VolumeSlider 0.3\nclick Canvas/Setting\nwait 1\nscreen\n" + Start.ToGame + "wait 10\n");
        Assert.DoesNotContain("page Setting", s.Screen());
        Assert.Contains("Sound: ButtonAudio (volume 0.3)", s.output);
        Assert.Contains("Sound: CountDownAudio (volume 0.3)", s.output);
        // A later run must read the saved volume back: the slider shows 0.30, and the button click
        // in that run already plays at 0.3.
        s.Run("click Canvas/Login/SettingButton\nwait 1\nscreen\n");
        Assert.Equal("slider 0.30", s.At("Canvas/Setting/VolumeSlider"));
        Assert.Contains("Sound: ButtonAudio (volume 0.3)", s.output);
    }

    [Fact]
    public void StartShowsTheRankAndTheTipsCloseFromTheSixthStart()
    {
        var s = new Start();
        s.WritePlayer("\"rankCode\":7,\"starsCount\":2," + Today());
        var startAndBack = "click Canvas/Start/StartButton\nwait 1\nclick Canvas/Match/ReturnButton\nwait 1\n";
        // Four dumps: right after login, after five starts and returns, after a sixth, and after
        // the tips are closed. The close button must be absent before the sixth start and present
        // after it.
        s.Run(Start.Login + "screen\n" + Start.Repeat(startAndBack, 5) + "screen\n" + startAndBack + "screen\n"
            + "click Canvas/Start/TipsBackgroundImage/TipsCloseButton\nscreen\n");
        // Screen(4) is the first of the four dumps; the seeded rankCode 7 with 2 stars shows as
        // image rank2 with level II and the first two of three stars on.
        var first = s.Screen(4);
        Assert.Equal("image rank2", s.At("Canvas/Start/Rank/RankImage2", first));
        Assert.Equal("text \"II\"", s.At("Canvas/Start/Rank/RankImage2/LevelText", first));
        Assert.Equal("text \"黄金\"", s.At("Canvas/Start/Rank/RankText", first));
        Assert.Equal(new[] { "toggle on, image star", "toggle on, image star", "toggle off, image star" },
            new[] { 0, 1, 2 }.Select(i => s.At("Canvas/Start/Rank/Star" + i, first)));
        Assert.DoesNotContain("RankImage0", first);
        Assert.DoesNotContain("TipsCloseButton", s.Screen(3));
        Assert.Contains("TipsCloseButton", s.Screen(2));
        Assert.DoesNotContain("TipsBackgroundImage", s.Screen());
    }

    [Fact]
    public void AHelperNotGrantedOpensTheRewardPopupAndTheVideoGrantsIt()
    {
        var s = new Start();
        // Both helpers are switched on and used in one game first. After it, clicking GuidesToggle
        // opens RewardTips instead of turning it on. Clicking the popup's own background dismisses
        // it, and its GetButton plays a rewarded video that switches the toggle on; ScoreX2 then
        // goes through the same popup and video.
        s.Run(Start.Login + "click Canvas/Start/GuidesToggle\nclick Canvas/Start/ScoreX2Toggle\nclick Canvas/Start/StartButton\nwait 9\nclick Canvas/Game/ReturnButton\nwait 1\n"
            + "click Canvas/Start/GuidesToggle\nwait 1\nscreen\nclick Canvas/RewardTips\nwait 1\nscreen\n"
            + "click Canvas/Start/GuidesToggle\nwait 1\nclick Canvas/RewardTips/GetButton\nwait 1\nscreen\n"
            + "click Canvas/Start/ScoreX2Toggle\nwait 1\nclick Canvas/RewardTips/GetButton\nwait 1\nscreen\n");
        Assert.Contains("page RewardTips", s.Screen(4));
        Assert.Equal("toggle off, image GuidesOff", s.At("Canvas/Start/GuidesToggle", s.Screen(4)));
        Assert.Equal("text \"获取辅助线\"", s.At("Canvas/RewardTips/GetButton/GetText", s.Screen(4)));
        Assert.DoesNotContain("page RewardTips", s.Screen(3));
        Assert.Contains("Ad: rewarded video YOUR_REWARD_VIDEO_CODE_ID", s.output);
        Assert.DoesNotContain("page RewardTips", s.Screen(2));
        Assert.Equal("toggle on, image GuidesOn", s.At("Canvas/Start/GuidesToggle", s.Screen(2)));
        Assert.Equal("toggle on, image ScoreX2On", s.At("Canvas/Start/ScoreX2Toggle"));
        // Each video grants its toggle once, with no detour through the reward popup.
        var videos = s.output.Split("Ad: rewarded video");
        // Splitting at each video line leaves piece 1 running from the first video to the second
        // and piece 2 from the second to the end; each must hold exactly one click event of its
        // own helper.
        Assert.Equal((1, 1), (Regex.Matches(videos[1], "GuidesClick").Count, Regex.Matches(videos[2], "ScoreX2Click").Count));
    }

    [Fact]
    public void AnUnlockedSkinIsPutToUseSavedAndUsedForTheBallAndAvatar()
    {
        var s = new Start();
        s.WritePlayer("\"gamesCount\":5," + Today());
        // Five games played meet Skin1's threshold of five but not Skin2's ten. UseButton puts
        // Skin1 to use, and the match and game pages then show it.
        s.Run(Start.Login + "click Canvas/Start/SkinButton\nwait 1\nscreen\nclick Canvas/Skin/ScrollView/Content/Skin1/UseButton\n"
            + "click Canvas/Skin/ReturnButton\nwait 1\nclick Canvas/Start/StartButton\nwait 1\nscreen\nwait 8\nscreen\n");
        // Screen(3) is the skin page's dump, taken before UseButton is clicked.
        var skins = s.Screen(3);
        const string card = "Canvas/Skin/ScrollView/Content/Skin";
        // A vertical position of 1 is the top of a Unity ScrollRect, so the list opens scrolled to
        // its start.
        Assert.Equal("scroll 1.00", s.At("Canvas/Skin/ScrollView", skins));
        Assert.Equal("text \"分数加成 112.5%\"", s.At(card + "1/ScoreAdditionText", skins));
        Assert.Equal("text \"5 / 5\"", s.At(card + "1/ProgressBar/BackgroundImage/ProgressText", skins));
        Assert.DoesNotContain(card + "1/LockImage", skins);
        Assert.Equal("text \"5 / 10\"", s.At(card + "2/ProgressBar/BackgroundImage/ProgressText", skins));
        Assert.Contains(card + "2/LockImage", skins);
        Assert.Contains("Analytics: event Skin1Click", s.output);
        Assert.Contains("\"useSkinIndex\":1", s.Player);
        Assert.Equal("image skin1", s.At("Canvas/Match/PlayerImage", s.Screen(2)));
        Assert.Contains("skin skin1", s.Screen());
    }

    [Fact]
    public void AMatchFindsAnOpponentCountsDownAndOpensTheGame()
    {
        var s = new Start();
        // Three dumps: one second after StartButton, before an opponent is found; 4.5 seconds
        // later, during the countdown; and after the game page opens.
        s.Run(Start.Login + "click Canvas/Start/StartButton\nwait 1\nscreen\nwait 4.5\nscreen\nwait 5\nscreen\n");
        Assert.Equal("text \"bob\"", s.At("Canvas/Match/PlayerNameText", s.Screen(3)));
        Assert.Equal("image skin0", s.At("Canvas/Match/PlayerImage", s.Screen(3)));
        Assert.DoesNotContain("MatchPlayerNameText", s.Screen(3));
        var name = Regex.Match(s.At("Canvas/Match/MatchPlayerNameText", s.Screen(2)), "text \"(.*)\"").Groups[1].Value;
        // Split on line breaks, the shipped file's lines are the candidate names, and the
        // opponent's name must be one of them.
        var names = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "matchPlayerName.txt")).Split('\n');
        Assert.Contains(name, names);
        Assert.Matches("image skin\\d+", s.At("Canvas/Match/MatchPlayerImage", s.Screen(2)));
        Assert.Matches("text \"[123]\"", s.At("Canvas/Match/CountDownText", s.Screen(2)));
        Assert.Contains("page Game", s.Screen());
        Assert.Equal("text \"" + name + "\"", s.At("Canvas/Game/Scoreboard/MatchPlayerNameText"));

        // Returning during matching must cancel it: ten seconds later the game page has still not
        // opened.
        s.Run(Start.Login + "click Canvas/Start/StartButton\nwait 1\nclick Canvas/Match/ReturnButton\nwait 10\nscreen\n");
        Assert.Contains("page Start", s.Screen());
        Assert.DoesNotContain("page Game", s.Screen());
    }

    [Fact]
    public void AMatchPlaysFiveRoundsOfThrowsAndFillsTheScoreboard()
    {
        var s = new Start();
        // The press at x 540 is mid-width of the 1080-wide screen, and the drag is what gives the
        // 45° angle shown. With GuidesToggle on, the aim draws a path of points. The first throw
        // is made by hand and Start.Rounds(4) plays the rest, then thirty seconds more reach the
        // result page.
        s.Run(Start.Login + "click Canvas/Start/GuidesToggle\nclick Canvas/Start/StartButton\nwait 9\n"
            + "press Canvas/Game/DragArea 540 900\ndrag Canvas/Game/DragArea -39 -222\nwait 0.2\nscreen\n"
            + "release Canvas/Game/DragArea\n" + Start.Repeat("wait 1\nscreen\n", 60) + Start.Rounds(4) + "wait 30\nscreen\n");
        var aiming = s.Screens[0];
        Assert.Equal("text \"45°\"", s.At("Canvas/Game/AnglePanel/AngleText", aiming));
        Assert.Matches("path of [1-9]\\d* points", aiming);
        // The first dump that shows a score popup must have it award 1 point.
        Assert.Matches("^score popup 1 at", s.Screens.First(x => x.Contains("score popup")).Split('\n').First(l => l.StartsWith("score popup")));
        Assert.Contains("camera at (0.0, 7.0, ", s.output);
        Assert.Contains("Sound: JumpAudio", s.output);
        // LastBoard is the final scoreboard dump, holding all five throws a side as numbers.
        var board = s.LastBoard;
        Assert.All(Enumerable.Range(0, 5), i => Assert.Matches("text \"\\d+\"", s.At("Canvas/Game/Scoreboard/PlayerScore" + i, board)));
        Assert.All(Enumerable.Range(0, 5), i => Assert.Matches("text \"\\d+\"", s.At("Canvas/Game/Scoreboard/MatchPlayerScore" + i, board)));
        Assert.Contains("page Result", s.Screen());
    }

    [Fact]
    public void TheResultAddsTheBonusesJudgesTheMatchSavesAndReturns()
    {
        var s = new Start();
        s.WritePlayer("\"gamesCount\":5,\"useSkinIndex\":1," + Today());
        s.Run(Start.Login + "click Canvas/Start/ScoreX2Toggle\nclick Canvas/Start/StartButton\nwait 9\n" + Start.Rounds(5)
            + "wait 30\nscreen\nclick Canvas/Result/ReturnButton\nwait 1\nscreen\n");
        var board = s.LastBoard;
        // Adds the five integer scores of one side as read from the final scoreboard.
        float Sum(string side) => Enumerable.Range(0, 5).Sum(i => float.Parse(Regex.Match(s.At("Canvas/Game/Scoreboard/" + side + i, board), "\\d+").Value));
        // Skin1's 112.5% bonus and the ×2 helper both multiply the player's sum only: 20 points
        // give 20 × 1.125 × 2 = 45, while the opponent's sum is compared as it stands.
        float mine = Sum("PlayerScore") * 1.125f * 2f, theirs = Sum("MatchPlayerScore");
        // A tie counts as a win, as the comparison is >=.
        bool won = mine >= theirs;
        var result = s.Screen(2);
        // The expected label has a literal backslash-n where the label breaks its lines. The total
        // is cut to an integer, and the bonus reads 112% against the 112.5% multiplier.
        Assert.Equal("text \"我方总得分：" + (int)mine + "\\n<size=40>(皮肤加成 112%)</size>\\n<size=40>(使用 分数x2)</size>\"",
            s.At("Canvas/Result/PlayerTotalScoreText", result));
        Assert.Equal("text \"对手总得分：" + theirs + "\"", s.At("Canvas/Result/MatchPlayerTotalScoreText", result));
        Assert.Contains(won ? "WinTitleText" : "LoseTitleText", result);
        Assert.DoesNotContain(won ? "LoseTitleText" : "WinTitleText", result);
        // A win in the sixth game gives 1 / 6 ≈ 16.7%, shown as 16%; a loss gives 0%.
        Assert.Equal(won ? "text \"胜率：16%\"" : "text \"胜率：0%\"", s.At("Canvas/Result/WinRateText", result));
        // A fresh record starts at the bottom rank with no stars, so only a win lights the first
        // star.
        Assert.Equal(won ? "toggle on, image star" : "toggle off, image star", s.At("Canvas/Result/Rank/Star0", result));
        Assert.Contains("\"gamesCount\":6", s.Player);
        Assert.Contains("page Start", s.Screen());
    }

    [Fact]
    public void TheBackgroundBallBouncesAcross()
    {
        var s = new Start();
        s.Run("screen\nwait 0.5\nscreen\n");
        // Takes the ball image's position text from each of the two dumps, half a second apart.
        var at = s.Screens.Select(x => Regex.Match(x, "ball image at (.*)").Groups[1].Value).ToArray();
        Assert.NotEqual(at[0], at[1]);
    }

    [Fact]
    public void EveryButtonPlaysTheClickSound()
    {
        var s = new Start();
        s.Run("click Canvas/Login/SettingButton\nwait 1\nclick Canvas/Setting\nwait 1\n" + Start.Login + "click Canvas/Start/SkinButton\nwait 1\nclick Canvas/Skin/ReturnButton\n");
        // Maps each echoed click to whether a ButtonAudio line follows it directly. Every path is
        // clicked only once in this script, as ToDictionary needs distinct keys.
        var sounds = Regex.Matches(s.output, "> click (\\S+)\n(Sound: ButtonAudio)?").ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Success);
        Assert.True(sounds["Canvas/Login/SettingButton"] && sounds["Canvas/Login/LoginButton"] && sounds["Canvas/Start/SkinButton"] && sounds["Canvas/Skin/ReturnButton"]);
        // Clicking the Setting page's background closes it but is not a button, so no click sound
        // follows.
        Assert.False(sounds["Canvas/Setting"]);
    }

    [Fact]
    public void AnalyticsReportsClicksPauseResumeAndQuit()
    {
        var s = new Start();
        s.Run(Start.Login + "click Canvas/Start/GuidesToggle\nclick Canvas/Start/ScoreX2Toggle\nclick Canvas/Start/StartButton\npause\nresume\nquit\n");
        // Skin0Click comes before the first toggle click, so it is reported during login itself.
        // Pause, resume and quit each add their own report after the clicks.
        Assert.Equal(new[] { "event Skin0Click", "event GuidesClick", "event ScoreX2Click", "event StartClick", "pause", "resume", "kill" },
            Regex.Matches(s.output, "Analytics: (.*)").Select(m => m.Groups[1].Value));
    }
}
