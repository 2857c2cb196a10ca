/*
 * Shows progress as "current / total" text and passes the matching 0 to 1 fraction to the base
 * bar.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class ProgressBarControl : BarControl
{
    private Text progressText;

    public int sumProgress;

    protected override void Awake()
    {
        base.Awake();

        progressText = transform.Find("BackgroundImage/ProgressText").GetComponent<Text>();
    }

    private void Update()
    {
        
    }

    /// <summary>
    /// Input is clamped to 0..sumProgress first; with sumProgress 7, progress 9 shows "7 / 7" and
    /// sets value 1.
    /// </summary>
    public void ChangeProgress(int progress)
    {
        if (progress < 0)
        {
            progress = 0;
        }
        else if (progress > sumProgress)
        {
            progress = sumProgress;
        }

        progressText.text = progress.ToString() + " / " + sumProgress.ToString();
        ChangeValue((progress * 1f) / sumProgress);
    }
}
