/*
 * Moves and turns the camera toward a target with one-second DOTween tweens, and can play them
 * back to the starting pose. Focus builds both tweens, Return reverses them, and Init rewinds and
 * kills any earlier pair before a new Focus.
 */
using UnityEngine;
using DG.Tweening;

public class CameraControl : MonoBehaviour
{
    public Transform targetT;
    public Vector3 posOffset;

    private Tweener moveTweener;

    public Vector3 rotOffset;

    private Tweener rotateTweener;

    void Start()
    {
        
    }


    void Update()
    {
        
    }


    /** 初始化相机操作 */
    public void Init()
    {
        //如果上一个动画还存活，则彻底杀掉动画
        if (moveTweener != null)
        {
            // Rewind puts the camera back at the tween's starting pose before the tween is
            // discarded.
            moveTweener.Rewind();
            moveTweener.Kill();
        }

        if (rotateTweener != null)
        {
            rotateTweener.Rewind();
            rotateTweener.Kill();
        }
    }


    /** 居中操作 */
    public void Focus()
    {
        //移动动画
        //把动画设置为不自动杀死，会让游戏在第一次播放动画的自动创建动画对象。相当于预先创建好
        moveTweener = transform.DOMove(targetT.position + posOffset, 1)
            .SetAutoKill(false)
            .Pause();
        //当动画播放完一波的时候，判定是否是backwards
        moveTweener.OnStepComplete(() =>
        {
            // Finishing while playing backwards means Return has completed, so the tween is killed
            // then; finishing forward keeps it alive for Return.
            if (moveTweener.isBackwards) moveTweener.Kill(); 
        });
        //动画播放一次
        moveTweener.PlayForward();


        //旋转动画
        rotateTweener = transform.DORotate(targetT.eulerAngles + rotOffset, 1)
            .SetAutoKill(false)
            .Pause();
        rotateTweener.OnStepComplete(() =>
        {
            if (rotateTweener.isBackwards) rotateTweener.Kill(); 
        });
        rotateTweener.PlayForward();
    }


    public void Return()
    {
        if (moveTweener != null) moveTweener.PlayBackwards();
        if (rotateTweener != null) rotateTweener.PlayBackwards();
    }

}
