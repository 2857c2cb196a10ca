/*
 * Swaps targetImage between onSprite and offSprite whenever the Toggle on the same GameObject
 * changes; the sprite changes only on change events, not from the toggle's initial state.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleControl : MonoBehaviour
{
    Toggle thisToggle;
    public Image targetImage;

    public Sprite onSprite;
    public Sprite offSprite;

    private void Awake()
    {
        this.thisToggle = this.GetComponent<Toggle>();
        this.thisToggle.onValueChanged.AddListener(delegate (bool isOn)
        {
            if(isOn == true)
            {
                this.targetImage.sprite = this.onSprite;
            }
            else
            {
                this.targetImage.sprite = this.offSprite;
            }
        });
    }

    private void Update()
    {
        
    }
}
