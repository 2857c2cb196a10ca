/*
 * Loads saved player data and handles login. A non-empty name is stored in PlayerPrefs and becomes
 * the current player, and the consecutive-login streak is updated from its last login date before
 * the Start page is shown. While a player is logged in, a coroutine checks once a minute for a day
 * change and, on one, extends the streak, updates skin progress and saves. Showing this page again
 * logs the player out after the same day check.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class LoginControl : PageControl
{
    public Button quitButton;
    public Button settingButton;
    public InputField playerNameInputField;
    public Button loginButton;

    private void Start()
    {
        PlayerManager.LoadPlayersData();

        quitButton.onClick.AddListener(() =>
        {
            Application.Quit();
        });
        settingButton.onClick.AddListener(() =>
        {
            Show("Setting");
        });

        playerNameInputField.text = PlayerPrefs.GetString("PlayerName", "");
        loginButton.onClick.AddListener(() =>
        {
            // An empty name opens the tips page instead of logging in.
            if (playerNameInputField.text == "")
            {
                Show("PlayerNameTips");
            }
            else
            {
                var playerName = playerNameInputField.text;
                PlayerPrefs.SetString("PlayerName", playerName);
                PlayerManager.player = new Player(playerName);

                var lastLoginDate = Convert.ToDateTime(PlayerManager.player.lastLoginDate);
                // A gap of exactly one day extends the streak, a longer gap resets it to 1, and a
                // same-day login leaves it unchanged; for example, last login yesterday with a
                // streak of 4 gives 5.
                var days = DateTime.Today.Subtract(lastLoginDate).Days;
                if (days == 1)
                {
                    PlayerManager.player.continueLoginDaysCount++;
                }
                else if (days > 1)
                {
                    PlayerManager.player.continueLoginDaysCount = 1;
                }
                PlayerManager.player.lastLoginDate = DateTime.Today.ToShortDateString();

                Hide(1f).Show("Start", 1f);
            }
        });

        StartCoroutine(UpdateContinueLoginDaysCount());

        onShow.AddListener(() =>
        {
            Logout();
        });
        // The onShow listener is registered first, so this initial show also runs Logout; speed 10
        // makes the 0.3 s fade take 0.03 s.
        Show(10f);
    }

    private void Update()
    {

    }

    private void Logout()
    {
        if (PlayerManager.player != null)
        {
            var lastLoginDate = Convert.ToDateTime(PlayerManager.player.lastLoginDate);
            var days = DateTime.Today.Subtract(lastLoginDate).Days;
            // Only a gap of exactly one day is applied and saved here; in every case the current
            // player is then dropped.
            if (days == 1)
            {
                PlayerManager.player.continueLoginDaysCount++;
                SkinControl.ChangeProgressByContinueLoginDaysCount();
                PlayerManager.player.lastLoginDate = DateTime.Today.ToShortDateString();

                PlayerManager.SavePlayersData();
            }
            PlayerManager.player = null;
        }
    }

    /// <summary>
    /// Polls every 60 real seconds so a day change during play still extends the streak and saves.
    /// </summary>
    private IEnumerator UpdateContinueLoginDaysCount()
    {
        while (true)
        {
            if (PlayerManager.player != null)
            {
                var lastLoginDate = Convert.ToDateTime(PlayerManager.player.lastLoginDate);
                var days = DateTime.Today.Subtract(lastLoginDate).Days;
                if (days == 1)
                {
                    PlayerManager.player.continueLoginDaysCount++;
                    SkinControl.ChangeProgressByContinueLoginDaysCount();
                    PlayerManager.player.lastLoginDate = DateTime.Today.ToShortDateString();

                    PlayerManager.SavePlayersData();
                }
            }
            yield return new WaitForSecondsRealtime(60f);
        }
    }
}
