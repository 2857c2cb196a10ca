/*
 * Floats a score label up to a world height of 3, fading it in over half a second and out over the
 * next second, then destroys it; Init sets the number shown.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ScoreControl : MonoBehaviour
{
    public Text scoreText;

    Sequence scoreSequence;

    void Start()
    {
        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0;

        scoreSequence = DOTween.Sequence();

        scoreSequence.Append(transform.DOMoveY(3f, 1.5f));
        scoreSequence.Insert(0, canvasGroup.DOFade(1, 0.5f));
        scoreSequence.Insert(0.5f, canvasGroup.DOFade(0, 1));

        scoreSequence.OnComplete(() =>
        {
            Destroy(gameObject);
        });
    }


    void Update()
    {
        
    }


    public void Init(float score)
    {
        scoreText.text = score.ToString();
    }

}
