/*
 * Skins page and the shared registry of skin items. Each SkinItemControl adds itself to the static
 * list in its Start, and GetItem finds items by their sibling index in the hierarchy rather than
 * by list order. Whenever the Start page is shown, skin 0 is unlocked and three unlock rules
 * (login streak, games played, rank code) recompute lock state and progress from
 * PlayerManager.player. The player's saved skin is then reapplied and the data is saved. The rule
 * methods are static, so ResultControl reruns the games and rank rules after each game.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class SkinControl : PageControl
{
    /// <summary>
    /// Static and filled only through AddItem, so it lists exactly the items whose Start has run,
    /// shared by every SkinControl instance.
    /// </summary>
    private static List<SkinItemControl> skinItemControlsList = new List<SkinItemControl>(); // 皮肤项控制列表
    /// <summary>
    /// Number of registered items, which can be lower than the number of skin objects if some have
    /// not started yet.
    /// </summary>
    public static int skinsCount
    {
        get
        {
            return skinItemControlsList.Count;
        }
    }
    /// <summary>
    /// -1 means no skin has been applied yet; only the use-button handler in SkinItemControl
    /// changes it.
    /// </summary>
    public static int useSkinIndex = -1; // 使用的皮肤的索引值

    public Button returnButton; // 返回按钮

    public Button settingButton; // 设置按钮



    public ScrollRect scrollRect; // 滚动框



    private void Start()
    {
        returnButton.onClick.AddListener(() => Hide().Show("Start")); // 设置返回按钮点击监听

        settingButton.onClick.AddListener(() => Show("Setting")); // 设置设置按钮点击监听



        // 设置页面展示监听
        onShow.AddListener(delegate ()
        {
            // A normalized vertical position of 1 is the top of the scroll area, so each visit
            // starts at the first skin.
            scrollRect.verticalNormalizedPosition = 1; // 将滚动条返回到开头处
        });

        // The listener is attached to the Start page, so this runs every time that page is shown,
        // even while the skins page stays hidden.
        PageControl startPageControl = this.Get<PageControl>("Start");
        startPageControl.onShow.AddListener(delegate ()
        {
            // GetItem(0) returns null if the item with sibling index 0 has not registered yet, so
            // the skin items must have started before the Start page is first shown.
            GetItem(0).SetUnlock(true); // 皮肤0默认解锁
            SkinControl.ChangeProgressByContinueLoginDaysCount(); // 通过连续登陆天数设置进度

            SkinControl.ChangeProgressByGamesCount(); // “通过游戏次数设置进度”

            SkinControl.ChangeProgressByRankCode(); // “通过段位码设置进度”



            // 如果使用的皮肤和默认的不一样，则触发使用皮肤按钮的点击事件
            if (PlayerManager.player.useSkinIndex != useSkinIndex)
            {
                GetItem(PlayerManager.player.useSkinIndex).useButton.onClick.Invoke();
            }

            // Saved last, so any unlock flags set by the three rule methods above are persisted.
            PlayerManager.SavePlayersData(); // 保存玩家数据
        });
    }

    private void Update()
    {
        
    }



    /// <summary>
    /// 添加皮肤项
    /// </summary>
    /// <param name="skinItemControl">皮肤项控制器</param>
    public static void AddItem(SkinItemControl skinItemControl)
    {
        skinItemControlsList.Add(skinItemControl);
    }

    /// <summary>
    /// 根据索引值获取皮肤项
    /// </summary>
    /// <param name="index">索引值</param>
    /// <returns>皮肤项控制器</returns>
    public static SkinItemControl GetItem(int index)
    {
        // Matches on transform.GetSiblingIndex, so reordering children in the hierarchy changes
        // which item an index returns. The first match wins, and null comes back when nothing
        // matches.
        foreach (SkinItemControl skinItemControl in skinItemControlsList)
        {
            if (skinItemControl.transform.GetSiblingIndex() == index)
            {
                return skinItemControl;
            }
        }

        return null;
    }



    /// <summary>
    /// “通过上线连续天数设置进度”
    /// </summary>
    public static void ChangeProgressByContinueLoginDaysCount()
    {
        // Does nothing until a player is loaded. Skins 4, 5 and 11 unlock at login streaks of 2, 3
        // and 7 days, with skin 11 handled by the default branch.
        if (PlayerManager.player != null)
        {
            int[] indexs = { 4, 5, 11 };
            foreach (int i in indexs)
            {
                // The item has to be registered, because it is used below without a null check.
                SkinItemControl skinItemControl = GetItem(i);

                switch (i)
                {
                    case 4:
                        // A skin already flagged in skinUnlocksList stays unlocked with full
                        // progress, whatever the current streak is.
                        if (PlayerManager.player.skinUnlocksList[i] == false)
                        {
                            // Unlocking needs an exact match at the moment of the call. A streak
                            // of 2 unlocks skin 4, sets its saved flag and shows progress 2. With
                            // no flag, any other streak leaves it locked and shows the streak
                            // itself as progress, so a streak of 1 shows 1 and a streak of 4 shows
                            // 4.
                            if (PlayerManager.player.continueLoginDaysCount == 2)
                            {
                                skinItemControl.SetUnlock(true);
                                if (PlayerManager.player.skinUnlocksList[i] == false)
                                {
                                    PlayerManager.player.skinUnlocksList[i] = true;
                                }
                                skinItemControl.ChangeProgress(2);
                            }
                            else
                            {
                                skinItemControl.SetUnlock(false);
                                skinItemControl.ChangeProgress(PlayerManager.player.continueLoginDaysCount);
                            }
                        }
                        else
                        {
                            skinItemControl.SetUnlock(true);
                            skinItemControl.ChangeProgress(2);
                        }
                        break;
                    case 5:
                        // Skin 5 follows the same pattern with a threshold of 3 days.
                        if (PlayerManager.player.skinUnlocksList[i] == false)
                        {
                            if (PlayerManager.player.continueLoginDaysCount == 3)
                            {
                                skinItemControl.SetUnlock(true);
                                if (PlayerManager.player.skinUnlocksList[i] == false)
                                {
                                    PlayerManager.player.skinUnlocksList[i] = true;
                                }
                                skinItemControl.ChangeProgress(3);
                            }
                            else
                            {
                                skinItemControl.SetUnlock(false);
                                skinItemControl.ChangeProgress(PlayerManager.player.continueLoginDaysCount);
                            }
                        }
                        else
                        {
                            skinItemControl.SetUnlock(true);
                            skinItemControl.ChangeProgress(3);
                        }
                        break;
                    default:
                        // Skin 11 follows the same pattern with a threshold of 7 days.
                        if (PlayerManager.player.skinUnlocksList[i] == false)
                        {
                            if (PlayerManager.player.continueLoginDaysCount == 7)
                            {
                                skinItemControl.SetUnlock(true);
                                if (PlayerManager.player.skinUnlocksList[i] == false)
                                {
                                    PlayerManager.player.skinUnlocksList[i] = true;
                                }
                                skinItemControl.ChangeProgress(7);
                            }
                            else
                            {
                                skinItemControl.SetUnlock(false);
                                skinItemControl.ChangeProgress(PlayerManager.player.continueLoginDaysCount);
                            }
                        }
                        else
                        {
                            skinItemControl.SetUnlock(true);
                            skinItemControl.ChangeProgress(7);
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// 通过游戏次数设置进度
    /// </summary>
    public static void ChangeProgressByGamesCount()
    {
        // Skins 1, 2 and 3 unlock when the player's game count is exactly 5, 10 and 20 at the time
        // of the call. ResultControl.Show calls this right after adding one to that count.
        if (PlayerManager.player != null)
        {
            for (int i = 1; i <= 3; i++)
            {
                SkinItemControl skinItemControl = GetItem(i);

                switch (i)
                {
                    case 1:
                        // Example for skin 1 with no flag: 3 games shows it locked with progress
                        // 3. At 5 games it unlocks, is flagged in skinUnlocksList and shows 5, and
                        // from then on the flag keeps it unlocked at 5.
                        if (PlayerManager.player.skinUnlocksList[i] == false)
                        {
                            if (PlayerManager.player.gamesCount == 5)
                            {
                                skinItemControl.SetUnlock(true);
                                if (PlayerManager.player.skinUnlocksList[i] == false)
                                {
                                    PlayerManager.player.skinUnlocksList[i] = true;
                                }
                                skinItemControl.ChangeProgress(5);
                            }
                            else
                            {
                                skinItemControl.SetUnlock(false);
                                skinItemControl.ChangeProgress(PlayerManager.player.gamesCount);
                            }
                        }
                        else
                        {
                            skinItemControl.SetUnlock(true);
                            skinItemControl.ChangeProgress(5);
                        }
                        break;
                    case 2:
                        // Skin 2 uses a threshold of 10 games.
                        if (PlayerManager.player.skinUnlocksList[i] == false)
                        {
                            if (PlayerManager.player.gamesCount == 10)
                            {
                                skinItemControl.SetUnlock(true);
                                if (PlayerManager.player.skinUnlocksList[i] == false)
                                {
                                    PlayerManager.player.skinUnlocksList[i] = true;
                                }
                                skinItemControl.ChangeProgress(10);
                            }
                            else
                            {
                                skinItemControl.SetUnlock(false);
                                skinItemControl.ChangeProgress(PlayerManager.player.gamesCount);
                            }
                        }
                        else
                        {
                            skinItemControl.SetUnlock(true);
                            skinItemControl.ChangeProgress(10);
                        }
                        break;
                    default:
                        // Skin 3 takes the default branch, with a threshold of 20 games.
                        if (PlayerManager.player.skinUnlocksList[i] == false)
                        {
                            if (PlayerManager.player.gamesCount == 20)
                            {
                                skinItemControl.SetUnlock(true);
                                if (PlayerManager.player.skinUnlocksList[i] == false)
                                {
                                    PlayerManager.player.skinUnlocksList[i] = true;
                                }
                                skinItemControl.ChangeProgress(20);
                            }
                            else
                            {
                                skinItemControl.SetUnlock(false);
                                skinItemControl.ChangeProgress(PlayerManager.player.gamesCount);
                            }
                        }
                        else
                        {
                            skinItemControl.SetUnlock(true);
                            skinItemControl.ChangeProgress(20);
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// 通过段位码设置进度
    /// </summary>
    public static void ChangeProgressByRankCode()
    {
        // Skins 6 to 10 unlock at rank codes 6, 9, 12, 15 and 18. The rank code can fall after a
        // loss, so a locked skin's progress can go down, while a flagged skin keeps full progress.
        if (PlayerManager.player != null)
        {
            for (int i = 6; i <= 10; i++)
            {
                SkinItemControl skinItemControl = GetItem(i);

                switch (i)
                {
                    case 6:
                        // Example for skin 6: reaching rank code 6 unlocks and flags it. If the
                        // code later drops to 5, it stays unlocked with progress 6 because the
                        // flag is now set.
                        if (PlayerManager.player.skinUnlocksList[i] == false)
                        {
                            if (PlayerManager.player.rankCode == 6)
                            {
                                skinItemControl.SetUnlock(true);
                                if (PlayerManager.player.skinUnlocksList[i] == false)
                                {
                                    PlayerManager.player.skinUnlocksList[i] = true;
                                }
                                skinItemControl.ChangeProgress(6);
                            }
                            else
                            {
                                skinItemControl.SetUnlock(false);
                                // A locked skin shows the current rank code itself as progress;
                                // for example, code 4 shows 4 on skin 6's bar.
                                skinItemControl.ChangeProgress(PlayerManager.player.rankCode);
                            }
                        }
                        else
                        {
                            skinItemControl.SetUnlock(true);
                            skinItemControl.ChangeProgress(6);
                        }
                        break;
                    case 7:
                        // Skin 7 uses rank code 9, skin 8 uses 12 and skin 9 uses 15, in the same
                        // pattern.
                        if (PlayerManager.player.skinUnlocksList[i] == false)
                        {
                            if (PlayerManager.player.rankCode == 9)
                            {
                                skinItemControl.SetUnlock(true);
                                if (PlayerManager.player.skinUnlocksList[i] == false)
                                {
                                    PlayerManager.player.skinUnlocksList[i] = true;
                                }
                                skinItemControl.ChangeProgress(9);
                            }
                            else
                            {
                                skinItemControl.SetUnlock(false);
                                skinItemControl.ChangeProgress(PlayerManager.player.rankCode);
                            }
                        }
                        else
                        {
                            skinItemControl.SetUnlock(true);
                            skinItemControl.ChangeProgress(9);
                        }
                        break;
                    case 8:
                        if (PlayerManager.player.skinUnlocksList[i] == false)
                        {
                            if (PlayerManager.player.rankCode == 12)
                            {
                                skinItemControl.SetUnlock(true);
                                if (PlayerManager.player.skinUnlocksList[i] == false)
                                {
                                    PlayerManager.player.skinUnlocksList[i] = true;
                                }
                                skinItemControl.ChangeProgress(12);
                            }
                            else
                            {
                                skinItemControl.SetUnlock(false);
                                skinItemControl.ChangeProgress(PlayerManager.player.rankCode);
                            }
                        }
                        else
                        {
                            skinItemControl.SetUnlock(true);
                            skinItemControl.ChangeProgress(12);
                        }
                        break;
                    case 9:
                        if (PlayerManager.player.skinUnlocksList[i] == false)
                        {
                            if (PlayerManager.player.rankCode == 15)
                            {
                                skinItemControl.SetUnlock(true);
                                if (PlayerManager.player.skinUnlocksList[i] == false)
                                {
                                    PlayerManager.player.skinUnlocksList[i] = true;
                                }
                                skinItemControl.ChangeProgress(15);
                            }
                            else
                            {
                                skinItemControl.SetUnlock(false);
                                skinItemControl.ChangeProgress(PlayerManager.player.rankCode);
                            }
                        }
                        else
                        {
                            skinItemControl.SetUnlock(true);
                            skinItemControl.ChangeProgress(15);
                        }
                        break;
                    default:
                        // Skin 10 takes the default branch, with a threshold of rank code 18.
                        if (PlayerManager.player.skinUnlocksList[i] == false)
                        {
                            if (PlayerManager.player.rankCode == 18)
                            {
                                skinItemControl.SetUnlock(true);
                                if (PlayerManager.player.skinUnlocksList[i] == false)
                                {
                                    PlayerManager.player.skinUnlocksList[i] = true;
                                }
                                skinItemControl.ChangeProgress(18);
                            }
                            else
                            {
                                skinItemControl.SetUnlock(false);
                                skinItemControl.ChangeProgress(PlayerManager.player.rankCode);
                            }
                        }
                        else
                        {
                            skinItemControl.SetUnlock(true);
                            skinItemControl.ChangeProgress(18);
                        }
                        break;
                }
            }
        }
    }
}
