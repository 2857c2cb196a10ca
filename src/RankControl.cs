/*
 * Shows the player's rank as an image, a level text, a name text and star toggles. A rank is a
 * code from 0 to 47 plus 0 to 3 stars, and the rank entries are read once from the "rank" JSON
 * resource. After a game, the static ChangeRankCodeByChangeStarsCount moves the stars and rank
 * code on PlayerManager.player, and Show then draws that state. Start must have run first, so that
 * the rank list is loaded and every rank image is hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class RankControl : MonoBehaviour
{
    // 段位信息
    [System.Serializable]
    class Rank
    {
        public int code = 0; // 段位码
        public string level = ""; // 等级
        public string name = ""; // 段位名称
    }

    // 段位信息组
    [System.Serializable]
    class RankInfo
    {
        public List<Rank> ranksList = new List<Rank>(); // 段位信息列表
    }



    public List<GameObject> rankImageGsList = new List<GameObject>(); // 段位图片数组（每3段位对应一个索引值）

    public List<Toggle> starTogglesList = new List<Toggle>(); // 星级控制列表

    /// <summary>
    /// Static, so the JSON is parsed only once no matter how many RankControl instances start.
    /// </summary>
    private static bool isLoadRank = false; // 是否已经加载段位信息

    private static List<Rank> ranksList = new List<Rank>(); // 段位信息列表



    /// <summary>
    /// Show hides only this image before showing the new one, relying on Start having hidden all
    /// the others.
    /// </summary>
    private int lastRankImageIndex = 0; // 上次段位图片索引

    public Text rankText; // 段位名称文本



    private void Start()
    {
        if (isLoadRank == false)
        {
            // 从Resources文件夹下获取数据
            ranksList = JsonUtility.FromJson<RankInfo>(Resources.Load<TextAsset>("rank").text).ranksList;

            isLoadRank = true;
        }


        foreach (GameObject rankImageG in rankImageGsList)
        {
            rankImageG.SetActive(false);
        }
    }

    private void Update()
    {
        
    }



    /// <summary>
    /// 根据改变星级数来改变段位码
    /// </summary>
    /// <param name="isAdd"></param>
    public static void ChangeRankCodeByChangeStarsCount(bool isAdd)
    {
        // Each rank holds 0 to 3 stars, and one step past either end moves the rank code. For
        // example, code 5 with 3 stars plus a win gives code 6 with 0 stars, and code 6 with 0
        // stars minus a loss gives code 5 with 3 stars. At code 47 the stars stop at 3, and at
        // code 0 they stop at 0.
        Player player = PlayerManager.player;
        if (isAdd == true)
        {
            player.starsCount++;
            if (player.starsCount > 3)
            {
                if (player.rankCode == 47)
                {
                    player.starsCount = 3;
                    return;
                }

                player.starsCount = 0;
                player.rankCode++;
            }
        }
        else
        {
            player.starsCount--;
            if (player.starsCount < 0)
            {
                if (player.rankCode == 0)
                {
                    player.starsCount = 0;
                    return;
                }

                player.starsCount = 3;
                player.rankCode--;
            }
        }
    }

    /// <summary>
    /// 段位展示
    /// </summary>
    public void Show()
    {
        Player player = PlayerManager.player;

        if (player.rankCode < 0)
        {
            player.rankCode = 0;
        }
        else if (player.rankCode > 47)
        {
            player.rankCode = 47;
        }



        rankImageGsList[lastRankImageIndex].SetActive(false);
        
        // Codes 0 to 17 share images in groups of three, so code 10 gives index 3; every code
        // above 17 uses the last image.
        if (player.rankCode <= 17)
        {
            lastRankImageIndex = player.rankCode / 3;
        }
        else
        {
            lastRankImageIndex = rankImageGsList.Count - 1;
        }

        Transform t = rankImageGsList[lastRankImageIndex].transform;
        Rank rank = null;
        // Linear search by code. ranksList needs an entry for the clamped code, because rank is
        // dereferenced without a check below.
        foreach (Rank r in ranksList)
        {
            if (r.code == player.rankCode)
            {
                rank = r;
                break;
            }
        }
        t.Find("LevelText").GetComponent<Text>().text = rank.level; // 段位等级
        t.gameObject.SetActive(true); // 段位图片

        rankText.text = rank.name; // 段位名称



        // 改变星级显示
        for (int i = 0; i < starTogglesList.Count; i++)
        {
            // The first starsCount toggles are turned on; for example, 2 stars turns on toggles 0
            // and 1.
            if (i < player.starsCount)
            {
                starTogglesList[i].isOn = true;
            }
            else
            {
                starTogglesList[i].isOn = false;
            }
        }
    }
}
