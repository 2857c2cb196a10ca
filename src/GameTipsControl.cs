using UnityEngine;
using UnityEngine.UI;

public class GameTipsControl : MonoBehaviour
{
    public Text tipsText;
    private string baseTips = "向下拖拽小球发射";
    private string[] tips = new[]
    {
        "拉的越长仰角越大",
        "可以调整力度条控制力度",
        "注意小球运行轨迹",
        "弹跳越多，得分越高",
        "辅助线和分数x2可提升胜率"
    };
    // Start is called before the first frame update
    void Start()
    {
        // Starts hidden, so the panel appears only once Show is called.
        Hide();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Show(int index)
    {
        // An index at or past the end of tips leaves both the text and the visibility unchanged.
        if(index < tips.Length)
        {
            tipsText.text = baseTips + "\n" + tips[index];
            gameObject.SetActive(true);
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
