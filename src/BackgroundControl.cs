/*
 * Animates a ball image across the background. Each frame it adds scaled gravity to a velocity,
 * then moves and spins the ball. It restarts the bounce when the ball drops to the start point's
 * height, and sends the ball back to the start point once it passes the end point's x.
 */
using UnityEngine;
using DG.Tweening;
using ByteDance.Union;

public class BackgroundControl : PageControl
{
    public Transform startPointT;
    public Transform endPointT;

    public Transform ballImageT;

    private Vector3 velocity = startVelocity;
    /// <summary>
    /// Vector3 is a struct, so each reset copies this launch velocity rather than sharing it.
    /// </summary>
    private static Vector3 startVelocity = new Vector3(150, 200, 0);

    void Start()
    {
        Show(10);
    }


    void Update()
    {
        //模拟重力加速度
        velocity += Physics.gravity * 50 * Time.deltaTime;

        //让球动起来
        ballImageT.position += velocity * Time.deltaTime;

        //落地弹跳
        if (ballImageT.position.y <= startPointT.position.y)
        {
            ballImageT.position = new Vector3(ballImageT.position.x, startPointT.position.y, ballImageT.position.z);

            velocity = startVelocity;
        }

        //回到起点
        if (ballImageT.position.x >= endPointT.position.x)
        {
            ballImageT.position = startPointT.position;
            //重新设置速度
            velocity = startVelocity;
        }

        ballImageT.Rotate(ballImageT.forward, Time.deltaTime * -50, Space.World);
    }
}
