/*
 * Shows the matchmaking page. The player's name and skin sprite appear at once, and a pulsing
 * placeholder stands in for the opponent for a random 3 to 5 seconds. A random name from the
 * matchPlayerName text resource and a random skin are then revealed. A 3-2-1 countdown grows and
 * shrinks each digit with one reusable tween, then the game page is shown with the chosen
 * opponent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class MatchControl : PageControl
{
    public Button returnButton;
    public Button settingButton;
    public Text playerNameText;  // 玩家昵称
    public Image playerImage;    // 玩家头像：当前使用的球皮头像
    public Text matchPlayerNameText;   // 对手昵称，随机选取
    public Image matchPlayerImage;  // 对手头像：随机选取的球皮头像
    
    public Image questionImage;   // 对手昵称及头像未确定图片 - 循环淡入淡出

    public Text countDownText;   // 开局倒数计时
    private Tweener countDownTextTScaleTweener;

    private List<string> matchPlayerNamesList = new List<string>();
    private Coroutine matchCoroutine;

    private void Start()
    {
        returnButton.onClick.AddListener(() =>
        {
            if (matchCoroutine != null)
            {
                StopCoroutine(matchCoroutine);
            }
            Hide(1f).Show("Start", 1f);
        });
        settingButton.onClick.AddListener(() =>
        {
            Show("Setting", 1f);
        });

        // Each line of the text asset becomes one candidate opponent name.
        var names = Resources.Load<TextAsset>("matchPlayerName").text.Split('\n');
        foreach (var name in names)
        {
            matchPlayerNamesList.Add(name);
        }

        // Alpha starts at 0 and then loops forever between 0 and 1, taking half a second in each
        // direction.
        questionImage.color = new Color(questionImage.color.r, questionImage.color.g,
            questionImage.color.b, 0);
        questionImage.DOFade(1f, .5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);

        countDownText.transform.localScale = Vector2.zero;
        // The tween is kept alive and paused so every countdown digit can replay it forward and
        // backward.
        countDownTextTScaleTweener = countDownText.transform.DOScale(5f, .5f).SetAutoKill(false).Pause();

        onShow.AddListener(() =>
        {
            matchCoroutine = StartCoroutine(MatchCoroutine());
        });
    }

    private void Update()
    {
        
    }

    IEnumerator MatchCoroutine()
    {
        playerNameText.text = PlayerManager.player.name;
        playerImage.sprite = SkinControl.GetItem(PlayerManager.player.useSkinIndex).
            GetSkinSprite();
        matchPlayerNameText.gameObject.SetActive(false);
        matchPlayerImage.gameObject.SetActive(false);

        // Rewinding returns the digit's scale to zero before a new match.
        countDownTextTScaleTweener.Rewind();
        yield return new WaitForSecondsRealtime(Random.Range(3f, 5f));

        // The integer Random.Range excludes its upper bound, so any valid list index can be
        // picked.
        matchPlayerNameText.text = matchPlayerNamesList[Random.Range(0, matchPlayerNamesList.Count)];
        matchPlayerNameText.gameObject.SetActive(true);
        int matchPlayerUseSkinIndex = Random.Range(0, SkinControl.skinsCount);
        matchPlayerImage.sprite = SkinControl.GetItem(matchPlayerUseSkinIndex).GetSkinSprite();
        matchPlayerImage.gameObject.SetActive(true);

        for (int i = 3; i > 0; i--)
        {
            countDownText.text = i.ToString();

            countDownTextTScaleTweener.PlayForward();
            // Each digit waits for the scale-up to finish before reversing it, and again for the
            // scale-down before the next digit.
            yield return new WaitWhile(() =>
            {
                return countDownTextTScaleTweener.IsPlaying();
            });

            countDownTextTScaleTweener.PlayBackwards();
            yield return new WaitWhile(() =>
            {
                return countDownTextTScaleTweener.IsPlaying();
            });
        }

        // Background and this page fade out, and GameControl.Show starts the game with the
        // revealed name and skin.
        Hide("Background").Hide(1f).Get<GameControl>("Game").Show(matchPlayerNameText.text,
            matchPlayerUseSkinIndex);
    }
}
