/*
 * Per-match scoreboard for two sides. Init sets the names and clears every slot, AppendScore
 * writes each new score into that side's next free text slot and adds it to a running total, and
 * GetTotalScore returns those totals. Init has to be called at the start of each match, because
 * nothing else resets the slot indexes or the totals.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScoreboardControl : MonoBehaviour
{
    public List<Text> playerScoresList = new List<Text>(); // 玩家得分文本列表

    public List<Text> matchPlayerScoresList = new List<Text>(); // 匹配玩家得分文本列表



    public Text playerNameText; // 玩家名字文本

    /// <summary>
    /// Index of the next empty slot in playerScoresList, equal to the number of player scores
    /// recorded so far.
    /// </summary>
    private int playerScoreIndex = 0; // 玩家得分文本目前使用的索引值

    private float playerTotalScore = 0; // 玩家总得分



    public Text matchPlayerNameText; // 匹配玩家名字文本

    /// <summary>
    /// Same role as playerScoreIndex, but for matchPlayerScoresList.
    /// </summary>
    private int matchPlayerScoreIndex = 0; // 匹配玩家得分文本目前使用的索引值

    private float matchPlayerTotalScore = 0; // 匹配玩家总得分



    private void Start()
    {
        
    }

    private void Update()
    {
        
    }



    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="playerName"></param>
    /// <param name="matchPlayerName"></param>
    public void Init(string playerName, string matchPlayerName)
    {
        playerNameText.text = playerName; // 设置玩家名字文本

        foreach (Text playerGameScoreText in playerScoresList) // 清空玩家本局得分显示
        {
            playerGameScoreText.text = "";
        }
        playerScoreIndex = 0; // 该索引值置 0

        playerTotalScore = 0; // 重置玩家总得分



        matchPlayerNameText.text = matchPlayerName; // 设置匹配玩家名字文本

        foreach (Text matchPlayerGameScoreText in matchPlayerScoresList) // 清空匹配玩家本局得分显示
        {
            matchPlayerGameScoreText.text = "";
        }
        matchPlayerScoreIndex = 0; // 该索引值置 0

        matchPlayerTotalScore = 0; // 重置匹配玩家总得分
    }

    /// <summary>
    /// 添加得分
    /// </summary>
    /// <param name="score">得分</param>
    public void AppendScore(bool isPlayer, float score)
    {
        if (isPlayer == true)
        {
            // Once every slot is filled, further scores are dropped and do not count toward the
            // total; with 5 slots, a 6th score is ignored.
            if (playerScoreIndex < playerScoresList.Count)
            {
                // The post-increment writes the current slot and then moves the index on to the
                // next one.
                playerScoresList[playerScoreIndex++].text = score.ToString(); // 玩家添加得分
                playerTotalScore += score; // 玩家总得分增加
            }
        }
        else
        {
            if (matchPlayerScoreIndex < matchPlayerScoresList.Count)
            {
                matchPlayerScoresList[matchPlayerScoreIndex++].text = score.ToString(); // 匹配玩家添加得分
                matchPlayerTotalScore += score; // 匹配玩家总得分增加
            }
        }
    }

    /// <summary>
    /// 获取总得分
    /// </summary>
    /// <param name="isPlayer">判断是否是玩家的标志</param>
    /// <returns></returns>
    public float GetTotalScore(bool isPlayer)
    {
        // Totals are kept as float and are not rounded here.
        if (isPlayer == true) // 玩家
        {
            return playerTotalScore;
        }
        else // 匹配玩家
        {
            return matchPlayerTotalScore;
        }
    }
}
