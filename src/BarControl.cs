/*
 * Sizes a horizontal bar image inside its background to show a value from 0 to 1, and never draws
 * it narrower than a fixed minimum while it is visible.
 */
using UnityEngine;

public class BarControl : MonoBehaviour
{
    private float barMinWidth = 60;
    private RectTransform backgroundImageRectT;
    private RectTransform barImageRectT;

    protected virtual void Awake()
    {
        backgroundImageRectT = transform.Find("BackgroundImage").GetComponent<RectTransform>();
        barImageRectT = backgroundImageRectT.Find("BarImage").GetComponent<RectTransform>();
    }


    void Update()
    {
        
    }


    /// <summary>
    /// Static, so only the first ChangeValue call across all bars forces a canvas layout pass.
    /// </summary>
    private static bool isUpdated = false;

    public void ChangeValue(float value)
    {
        if (value < 0f)
        {
            value = 0f;
        }
        else if (value > 1f)
        {
            value = 1f;
        }

        //确保刚开始运行Unity的时候，画布内物体的位置、尺寸计算正确
        if (!isUpdated)
        {
            Canvas.ForceUpdateCanvases();
            isUpdated = true; 
        }

        //根据值计算条的尺寸
        float width = (backgroundImageRectT.rect.width - barMinWidth) * value + barMinWidth;

        //条显示出来
        if (value != 0f)
        {
            // With a 300-unit background and a value of 0.5, the width is (300 - 60) * 0.5 + 60 =
            // 180; a value of 1 fills the background.
            barImageRectT.gameObject.SetActive(true);
            barImageRectT.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
        }
        else
        {
            // A value of exactly 0 hides the bar instead of drawing it at the minimum width.
            barImageRectT.gameObject.SetActive(false);
        }
    }
}
