/*
 * Popup that offers a reward for watching a rewarded video ad. Show(RewardType) records which
 * reward is on offer and labels the button, and the button starts the ad. The reward action
 * registered with AdControl then turns that feature on in the Start page and closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RewardTipsControl : PageControl, IPointerClickHandler
{
    public enum RewardType
    {
        Guides, // 辅助线
        ScoreX2, // 分数 x2
    }



    /// <summary>
    /// Read when the reward arrives, not when the ad starts, so the most recent Show(RewardType)
    /// decides what is granted.
    /// </summary>
    private RewardType rewardType = RewardType.Guides;



    public Button getButton; // 立即获取按钮

    public Text getText; // 立即获取文本



    public AdControl adControl; // 奖励广告控制器



    private void Start()
    {
        // 添加获取奖励
        adControl.AddRewardAction(delegate ()
        {
            // The Start page is looked up each time a reward arrives, and its SetGuides or
            // SetScoreX2 unlocks the matching toggle.
            StartControl startControl = this.Get<StartControl>("Start");
            switch (rewardType)
            {
                case RewardType.Guides: // 辅助线
                    startControl.SetGuides(true);
                    startControl.guidesToggle.isOn = true;
                    break;
                case RewardType.ScoreX2: // 分数x2
                    startControl.SetScoreX2(true);
                    startControl.scoreX2Toggle.isOn = true;
                    break;
            }

            Hide(); // 隐藏界面
        });

        // 设置点击按钮监听
        getButton.onClick.AddListener(delegate ()
        {
            adControl.ShowRewardVideoAd(); // 显示奖励视频广告
        });
    }

    private void Update()
    {
        
    }



    /// <summary>
    /// 显示
    /// </summary>
    /// <param name="rewardType">奖励类型</param>
    public void Show (RewardType rewardType)
    {
        this.rewardType = rewardType;

        switch (this.rewardType)
        {
            case RewardType.Guides: // 辅助线
                getText.text = "获取辅助线";
                break;
            case RewardType.ScoreX2: // 分数x2
                getText.text = "获取分数x2";
                break;
        }

        Show();
    }

    /// <summary>
    /// 鼠标左键点击时调用
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerClick(PointerEventData eventData)
    {
        // Any click on this page's own area closes it without granting a reward.
        Hide();
    }
}
