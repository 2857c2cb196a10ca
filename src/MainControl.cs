/*
 * Plays the click sound for every Button under this object when Start runs; buttons added later
 * get no sound.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MainControl : MonoBehaviour
{
    public AudioSource buttonAudioSource;

    private void Start()
    {
        Button[] buttons = GetComponentsInChildren<Button>();
        foreach (var button in buttons)
        {
            button.onClick.AddListener(() =>
            {
                buttonAudioSource.Play();
            });
        }
    }

    private void Update()
    {
        
    }
}
