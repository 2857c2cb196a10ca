/*
 * Moves a box to a random z position and stretches its width at random, leaving x, y and the other
 * scale axes unchanged.
 */
using UnityEngine;

public class BoxControl : MonoBehaviour
{

    void Start()
    {
        
    }


    void Update()
    {
        
    }


    /** 随机调整箱子位置和尺寸 */
    public void Random()
    {
        //调整箱子位置
        float posZ = UnityEngine.Random.Range(-35f, -15);
        // The float overload of Random.Range includes both ends, so z lies from -35 to -15.
        transform.position = new Vector3(transform.position.x, transform.position.y, posZ);

        //调整箱子尺寸
        float scaleX = UnityEngine.Random.Range(0.8f, 1.5f);
        transform.localScale = new Vector3(scaleX, transform.localScale.y, transform.localScale.z);
    }

}
