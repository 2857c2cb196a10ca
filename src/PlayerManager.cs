/*
 * Keeps every player's record in a static dictionary keyed by name, and stores all of them as one
 * JSON file under the persistent data path. LoadPlayersData fills the dictionary, assigning
 * PlayerManager.player picks or registers the current record, and SavePlayersData writes all
 * records back. Edits made to the current Player object are saved, because the dictionary holds
 * that same instance.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;

//玩家信息类
[System.Serializable]
public class Player
{
    //玩家名
    public string name = "";

    //游戏次数
    public int gamesCount = 0;
    //获胜数
    public int winGamesCount = 0;

    //段位
    public int rankCode = 0;

    //奖励小星星
    public int starsCount = 0;

    //目前使用的皮肤
    public int useSkinIndex = 0;

    //皮肤解锁列表（长度为皮肤数量）
    //皮肤0：初始就解锁
    public List<bool> skinUnlocksList = new List<bool>();

    //连续登录天数
    public int continueLoginDaysCount = 1;

    //上次登录日期
    public string lastLoginDate = System.DateTime.Today.ToShortDateString();

    //下次领取目标时间的Ticks
    public long targetTicks = System.DateTime.Now.Ticks;

    public Player(string name)
    {
        this.name = name;

        // Creates 12 skin flags with only skin 0 unlocked.
        for (int i = 0; i < 12; i++)
        {
            if (i == 0)
            {
                skinUnlocksList.Add(true);
            }
            else
            {
                skinUnlocksList.Add(false);
            }
        }
    }
}

//玩家信息的管理类
[System.Serializable]
public class PlayerInfo
{
    /// <summary>
    /// JsonUtility serializes an object rather than a bare list, so the list is wrapped in this
    /// class for the file.
    /// </summary>
    public List<Player> playersList = new List<Player>();

    public PlayerInfo(List<Player> playersList)
    {
        this.playersList = playersList;
    }
}

//玩家管理
public class PlayerManager
{
    static string playerPath = Application.persistentDataPath + "/player.json";
    static Dictionary<string, Player> playersDic = new Dictionary<string, Player>();

    private static Player currentPlayer;
    public static Player player
    {
        get { return currentPlayer; }
        set
        {
            if (value != null)
            {
                // If a player with that name is already stored, the stored instance becomes
                // current and the passed object is not used.
                if (!playersDic.ContainsKey(value.name))
                {
                    playersDic.Add(value.name, value);
                }
                //设置当前玩家时应该从容器里面找
                currentPlayer = playersDic[value.name];
            }
            else
            {
                currentPlayer = null;
            }
        }
    }

    /** 加载所有玩家信息至容器中 */
    public static void LoadPlayersData()
    {
        if (File.Exists(playerPath))
        {
            string jsonStr = File.ReadAllText(playerPath);

            PlayerInfo playerInfo = JsonUtility.FromJson<PlayerInfo>(jsonStr);

            if (playerInfo != null)
            {
                foreach (var player in playerInfo.playersList)
                {
                    playersDic.Add(player.name, player);
                }
            }
        }
        else
        {
            // A missing file is created empty and its handle is closed at once, so later writes
            // can open it.
            File.Create(playerPath).Close();
        }
    }

    /** 保存容器中所有玩家的数据到文件 */
    public static void SavePlayersData()
    {
        List<Player> playersList = new List<Player>();

        foreach (var item in playersDic)
        {
            playersList.Add(item.Value);
        }

        File.WriteAllText(playerPath, JsonUtility.ToJson(new PlayerInfo(playersList)));
    }
}
