/*
 * Results page. Given both players' final scores, it counts the game, updates the win count and
 * rank stars, fills the result texts, refreshes skin unlock progress and saves player data. On
 * every second result shown by this instance it also plays a full-screen video ad before the page
 * itself is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultControl : PageControl
{
    public Button returnButton; // 返回按钮

    public Button settingButton; // 设置按钮



    public GameObject winTitleTextG; // 胜利标题文本

    public GameObject loseTitleTextG; // 失败标题文本



    public Text playerTotalScoreText; // 玩家总得分文本

    public Text matchPlayerTotalScoreText; // 匹配玩家总得分文本



    public Text winRateText; // 胜率文本



    public RankControl rankControl; // 段位控制器



    /// <summary>
    /// Counts only the results shown by this instance, unlike the saved
    /// PlayerManager.player.gamesCount; it sets how often the ad plays.
    /// </summary>
    private int gamesCount = 0; // 游戏次数



    public AdControl adControl; // 广告控制器



    private void Start()
    {
        returnButton.onClick.AddListener(() => Hide().Show("Start")); // 设置返回按钮点击监听

        settingButton.onClick.AddListener(() => Show("Setting")); // 设置设置按钮点击监听
    }

    private void Update()
    {
        
    }



    public void Show(float playerTotalScore, float matchPlayerTotalScore, bool isUseScoreX2)
    {
        PlayerManager.player.gamesCount++; // 游戏次数加 1

        // A tie counts as a win.
        if (playerTotalScore >= matchPlayerTotalScore) // 玩家胜利
        {
            winTitleTextG.SetActive(true); // 显示胜利标题
            loseTitleTextG.SetActive(false); // 隐藏失败标题

            PlayerManager.player.winGamesCount++; // 胜局数加 1



            // 根据改变星级数来改变段位码，传入参数，加上一颗星
            RankControl.ChangeRankCodeByChangeStarsCount(true);
        }
        else
        {
            winTitleTextG.SetActive(false); // 隐藏胜利标题
            loseTitleTextG.SetActive(true); // 显示失败标题



            // 根据改变星级数来改变段位码，传入参数，减去一颗星
            RankControl.ChangeRankCodeByChangeStarsCount(false);
        }

        string text = "我方总得分：" + ((int)playerTotalScore).ToString();
        // The skin bonus is shown as a truncated percentage; for example, a scoreAddition of 1.5
        // shows as 150%.
        text += "\n<size=40>(皮肤加成 " + ((int)(SkinControl.GetItem(SkinControl.useSkinIndex).scoreAddition * 100f)).ToString() + "%)</size>";
        if (isUseScoreX2 == true)
        {
            text += "\n<size=40>(使用 分数x2)</size>";
        }
        playerTotalScoreText.text = text;

        matchPlayerTotalScoreText.text = "对手总得分：" + matchPlayerTotalScore.ToString(); // 改变匹配玩家总得分显示

        // gamesCount was already incremented above, so this game is included in the divisor; for
        // example, 3 wins in 4 games gives 75%.
        winRateText.text = "胜率：" + ((int)((PlayerManager.player.winGamesCount * 1.0f / PlayerManager.player.gamesCount) * 100)).ToString() + "%"; // 显示胜率



        // Rank and skin progress are refreshed after the star change above and before saving, so
        // the saved data holds any new unlocks.
        rankControl.Show(); // 显示段位

        SkinControl.ChangeProgressByGamesCount(); // “通过游戏次数设置进度

        SkinControl.ChangeProgressByRankCode(); // 通过段位码设置进度



        PlayerManager.SavePlayersData(); // 保存玩家数据



        gamesCount++; // 游戏次数加 1

        // The ad plays on the 2nd, 4th, 6th and later even-numbered results.
        if (gamesCount % 2 == 0)
        {
            adControl.ShowFullScreenVideoAd(); // 显示全屏视频广告
        }



        Show(); // 展示结算页
    }
}
