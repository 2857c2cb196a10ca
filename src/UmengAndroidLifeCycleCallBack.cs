/*
 * Survives scene loads and reports app pause, resume and quit to the Umeng analytics SDK.
 */
using UnityEngine;

public class UmengAndroidLifeCycleCallBack : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(this.transform.gameObject);
    }

    private void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            Umeng.Analytics.onPause();
        }
        else
        {
            Umeng.Analytics.onResume();
        }
    }

    private void OnApplicationQuit()
    {
        Umeng.Analytics.onKillProcess();
    }
}
