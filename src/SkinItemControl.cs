/*
 * One entry in the skins list. It registers itself with SkinControl on Start and shows its score
 * bonus, and its use button makes it the skin in use, updating SkinControl.useSkinIndex and the
 * player's saved index. SkinControl calls SetUnlock and ChangeProgress on it to reflect the unlock
 * rules.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinItemControl : MonoBehaviour
{
    public float scoreAddition = 1f; // 分数加成

    public Text scoreAdditionText; // 分数加成文本

    public Button useButton; // 使用按钮

    public GameObject lockImageG; // 锁定图像

    public ProgressBarControl unlockProgressBarControl; // 解锁进度条控制



    private void Start()
    {
        // Registration happens here, so SkinControl.GetItem cannot find this item until its Start
        // has run.
        SkinControl.AddItem(this); // 添加皮肤项

        // For example, a scoreAddition of 1.5 displays as 150%.
        scoreAdditionText.text = "分数加成 " + (scoreAddition * 100f).ToString() + "%"; // 设置分数加成文本



        // 设置使用按钮点击监听
        useButton.onClick.AddListener(delegate ()
        {
            // The sibling index serves as the skin's identity, matching how SkinControl.GetItem
            // looks items up.
            int index = transform.GetSiblingIndex();
            if (index != SkinControl.useSkinIndex) // 当不是正在使用的时
            {
                if (SkinControl.useSkinIndex != -1)
                {
                    // The previously used item's button is shown again before this one's is
                    // hidden, so only the skin in use keeps its button hidden.
                    SkinControl.GetItem(SkinControl.useSkinIndex).SetUse(false); // 正在使用的设置成未使用
                }
                
                SetUse(true);
                SkinControl.useSkinIndex = index;
                PlayerManager.player.useSkinIndex = SkinControl.useSkinIndex;
            }

            // The analytics event is sent on every click, including clicks on the skin already in
            // use.
            Umeng.Analytics.Event("Skin" + index.ToString() + "Click");
        });
    }

    private void Update()
    {

    }



    /// <summary>
    /// 获取皮肤图片
    /// </summary>
    /// <returns></returns>
    public Sprite GetSkinSprite()
    {
        return transform.Find("ShowMaskImage/ShowImage").GetComponent<Image>().sprite;
    }

    /// <summary>
    /// 设置是否解锁标志
    /// </summary>
    /// <param name="isUnlock">是否解锁的标志</param>
    public void SetUnlock(bool isUnlock)
    {
        if (isUnlock == true) // 当解锁
        {
            lockImageG.SetActive(false);
        }
        else
        {
            lockImageG.SetActive(true);
        }
    }

    /// <summary>
    /// 设置是否使用标志
    /// </summary>
    /// <param name="isUse">是否使用的标志</param>
    void SetUse(bool isUse)
    {
        // A hidden use button is what marks the skin in use.
        if (isUse == true) // 当使用时
        {
            useButton.gameObject.SetActive(false);
        }
        else
        {
            useButton.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 改变进度
    /// </summary>
    /// <param name="progress"></param>
    public void ChangeProgress(int progress)
    {
        unlockProgressBarControl.ChangeProgress(progress);
    }
}
