/*
 * Base for UI pages that fade in and out. Each page registers itself under its GameObject name in
 * a static dictionary when enabled, so any page can show, hide or fetch another by name, and the
 * methods return the calling page so calls chain. Showing plays a paused CanvasGroup alpha tween
 * forward and enables raycasts only once the fade completes. Hiding disables raycasts at once and
 * plays the tween backwards; onShow and onHide fire immediately, not after the fade.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

[RequireComponent(typeof(CanvasGroup))]
public class PageControl : MonoBehaviour
{
    [HideInInspector]
    public UnityEvent onShow = new UnityEvent();
    [HideInInspector]
    public UnityEvent onHide = new UnityEvent();

    /// <summary>
    /// Shared by all pages; enabling a page with an existing name replaces the earlier entry.
    /// </summary>
    private static Dictionary<string, PageControl> pageControlsDic =
        new Dictionary<string, PageControl>();
    private CanvasGroup thisCanvasGroup;
    private Tweener thisCanvasGroupFadeTweener;

    void OnEnable()
    {
        thisCanvasGroup = GetComponent<CanvasGroup>();
        thisCanvasGroup.alpha = 0f;
        thisCanvasGroup.blocksRaycasts = false;
        // Fade lasts 0.3 s at timeScale 1; speed 2 makes it 0.15 s.
        thisCanvasGroupFadeTweener = thisCanvasGroup.DOFade(1f, .3f).SetAutoKill(false).Pause();
        thisCanvasGroupFadeTweener.OnComplete(() =>
        {
            // Once the fade-in finishes, the speed resets and the page accepts input again.
            thisCanvasGroupFadeTweener.timeScale = 1f;
            thisCanvasGroup.blocksRaycasts = true;
        });

        // 注册
        pageControlsDic[name] = this;
    }

    void OnDisable()
    {
        // The fade tween is not auto-killed, so it is killed here; OnEnable makes a new one.
        thisCanvasGroupFadeTweener.Kill();
    }

    public PageControl Show(float speed = 1f)
    {
        thisCanvasGroupFadeTweener.timeScale = speed;
        thisCanvasGroupFadeTweener.PlayForward();
        onShow.Invoke();
        return this;
    }

    /// <summary>
    /// Acts on the named page but returns the calling page, so chains like
    /// Hide().Show("A").Show("B") keep starting from the caller.
    /// </summary>
    public PageControl Show(string pageName, float speed = 1f)
    {
        if (pageControlsDic.ContainsKey(pageName))
        {
            pageControlsDic[pageName].thisCanvasGroupFadeTweener.timeScale = speed;
            pageControlsDic[pageName].thisCanvasGroupFadeTweener.PlayForward();
            pageControlsDic[pageName].onShow.Invoke();
        }
        else
        {
            Debug.LogError(pageName + " isn't existed!");
        }
        return this;
    }

    public PageControl Hide(float speed = 1f)
    {
        thisCanvasGroup.blocksRaycasts = false;
        thisCanvasGroupFadeTweener.timeScale = speed;
        thisCanvasGroupFadeTweener.PlayBackwards();
        onHide.Invoke();
        return this;
    }

    public PageControl Hide(string pageName, float speed = 1f)
    {
        if (pageControlsDic.ContainsKey(pageName))
        {
            pageControlsDic[pageName].thisCanvasGroup.blocksRaycasts = false;
            pageControlsDic[pageName].thisCanvasGroupFadeTweener.timeScale = speed;
            pageControlsDic[pageName].thisCanvasGroupFadeTweener.PlayBackwards();
            pageControlsDic[pageName].onHide.Invoke();
        }
        else
        {
            Debug.LogError(pageName + " isn't existed!");
        }
        return this;
    }

    /// <summary>
    /// Casts this page; the result is null if it isn't a T.
    /// </summary>
    public T Get<T>() where T : PageControl
    {
        return this as T;
    }

    /// <summary>
    /// Returns null for an unregistered name or a page of another type.
    /// </summary>
    public T Get<T>(string pageName) where T : PageControl
    {
        if (pageControlsDic.ContainsKey(pageName))
        {
            return pageControlsDic[pageName] as T;
        }
        else
        {
            return null;
        }
    }
}
