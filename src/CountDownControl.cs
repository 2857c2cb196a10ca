/*
 * Shows a countdown in seconds in a text, plays a sound when five seconds remain, then raises
 * onComplete and hides itself; Hide cancels it early.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CountDownControl : MonoBehaviour
{
    public Text countDownText;
    public AudioSource countDownAudioSource;

    [HideInInspector]
    public UnityEvent onComplete = new UnityEvent();

    private Coroutine countDownCoroutine;

    void Start()
    {
        
    }


    void Update()
    {
        
    }


    public void Show(int seconds)
    {
        gameObject.SetActive(true);

        countDownCoroutine = StartCoroutine(CountDownCoroutine(seconds));
    }

    IEnumerator CountDownCoroutine(int seconds)
    {
        // Show(10) displays 10 down to 1 and completes after ten seconds; counts below 5 never
        // play the sound, and 0 completes at once.
        for (int i = seconds; i > 0; i--)
        {
            countDownText.text = i.ToString();

            if (i == 5)
            {
                countDownAudioSource.Play();
            }

            // Realtime waits keep the count running when Time.timeScale is 0.
            yield return new WaitForSecondsRealtime(1f);
        }

        onComplete.Invoke();

        gameObject.SetActive(false);
    }

    public void Hide()
    {
        if (countDownCoroutine != null)
        {
            StopCoroutine(countDownCoroutine);
        }

        if (countDownAudioSource.isPlaying)
        {
            countDownAudioSource.Stop();
        }

        gameObject.SetActive(false);
    }
}
