using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Start page. The guides and score x2 toggles can only stay on after a rewarded video grants them.
/// </summary>
public class StartControl : PageControl
{
    public Button returnButton; // 返回按钮

    public Button settingButton; // 设置按钮



    public RankControl rankControl; // 段位控制器

    public Button skinButton; // 皮肤按钮



    public Button startButton; // 开始按钮



    public Toggle guidesToggle; // 辅助线切换按钮

    bool isCanUseGuides = false; // 是否可以使用辅助线标志



    public Toggle scoreX2Toggle; // 分数 x2 切换按钮

    bool isCanUseScoreX2 = false; // 是否可以使用分数 x2 标志



    public GameObject tipsBackgroundImageG; // 提示图片背景图片
    public Button tipsCloseButton; // 提示关闭按钮

    int startCount = 0; // 点击开始按钮次数
    

    private string playerName; // 玩家名字


    
    private void Start()
    {
        returnButton.onClick.AddListener(() => Hide().Show("Login")); // 设置返回按钮点击监听

        settingButton.onClick.AddListener(() => Show("Setting")); // 设置设置按钮点击监听



        skinButton.onClick.AddListener(() => Hide().Show("Skin")); // 设置皮肤按钮点击监听



        startButton.onClick.AddListener(delegate () { // 设置开始按钮点击监听
            // startCount is post-incremented, so the close button appears from the sixth click on.
            if (startCount++ >= 5)
            {
                tipsCloseButton.gameObject.SetActive(true);
            }

            Hide().Show("Match");

            Umeng.Analytics.Event("StartClick");
        });



        // 设置辅助线切换按钮监听
        guidesToggle.onValueChanged.AddListener(delegate (bool isOn) {
            // The toggle is forced back off and the reward popup opens instead. The change only
            // sticks once a reward has set the flag.
            if (isCanUseGuides == false)
            {
                guidesToggle.isOn = false; // 断掉该事件传递
                this.Get<RewardTipsControl>("RewardTips").Show(RewardTipsControl.RewardType.Guides); // 显示奖励提示
            }

            if (isOn == true)
            {
                Umeng.Analytics.Event("GuidesClick");
            }
        });

        // 设置分数 x2 切换按钮监听
        scoreX2Toggle.onValueChanged.AddListener(delegate (bool isOn) {
            if (isCanUseScoreX2 == false)
            {
                scoreX2Toggle.isOn = false; // 断掉该事件传递
                this.Get<RewardTipsControl>("RewardTips").Show(RewardTipsControl.RewardType.ScoreX2); // 显示奖励提示
            }

            if (isOn == true)
            {
                Umeng.Analytics.Event("ScoreX2Click");
            }
        });
        
        tipsCloseButton.onClick.AddListener(delegate () {
            tipsBackgroundImageG.SetActive(false);
        });

        onShow.AddListener(delegate ()
        {
            rankControl.Show(); // 显示段位

            // The granted helpers, the tips and the click count reset only when a different player
            // name appears, so they last per player name for this session.
            if (playerName != PlayerManager.player.name)
            {
                playerName = PlayerManager.player.name;

                isCanUseGuides = true;
                isCanUseScoreX2 = true;
                tipsBackgroundImageG.SetActive(true);
                tipsCloseButton.gameObject.SetActive(false);
                startCount = 0;
            }
        });
    }

    private void Update()
    {
        
    }



    /// <summary>
    /// 设置辅助线
    /// </summary>
    /// <param name="active">设置的值</param>
    public void SetGuides(bool active)
    {
        // Acts only on a real change. The flag is raised first, so the toggle handler lets the
        // change through; it then follows the new value, so turning the toggle off locks it again.
        if (guidesToggle.isOn != active)
        {
            isCanUseGuides = true;
            guidesToggle.isOn = active;

            isCanUseGuides = active; // 设置标志值使其一致
        }
    }

    /// <summary>
    /// 获取辅助线
    /// </summary>
    /// <returns>获取的值</returns>
    public bool GetGuides()
    {
        return guidesToggle.isOn;
    }

    /// <summary>
    /// 设置分数 x2
    /// </summary>
    /// <param name="active">设置的值</param>
    public void SetScoreX2(bool active)
    {
        if (scoreX2Toggle.isOn != active)
        {
            isCanUseScoreX2 = true;
            scoreX2Toggle.isOn = active;

            isCanUseScoreX2 = active; // 设置标志值使其一致
        }
    }

    /// <summary>
    /// 获取分数 x2
    /// </summary>
    /// <returns>获取的值</returns>
    public bool GetScoreX2()
    {
        return scoreX2Toggle.isOn;
    }
}
