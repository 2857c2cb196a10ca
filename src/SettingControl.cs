/*
 * Settings popup whose slider sets the volume of every listed AudioSource and saves it in
 * PlayerPrefs under "Volume"; clicking the popup closes it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class SettingControl : PageControl, IPointerClickHandler
{
    public Slider volumeSlider; // 音量滑动条

    public List<AudioSource> audioSourcesList = new List<AudioSource>(); // 音源数组



    private void Start()
    {
        // 设置音量滑动条监听
        volumeSlider.onValueChanged.AddListener(delegate (float value) {
            foreach (AudioSource s in audioSourcesList)
            {
                s.volume = value;
            }

            PlayerPrefs.SetFloat("Volume", value); // 保存音量
        });

        // 加载音量
        volumeSlider.value = PlayerPrefs.GetFloat("Volume", 1);
    }

    private void Update()
    {
        
    }

    /// <summary>
    /// 鼠标左键点击时调用
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerClick(PointerEventData eventData)
    {
        Hide(); // 关闭设置
    }
}
