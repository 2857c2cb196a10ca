/*
 * Wraps a physics ball. Start records the spawn pose and caches the renderer and rigidbody that
 * the public methods rely on, so those methods only work after Start has run. Unity's collision
 * and trigger callbacks are re-raised as public events that other scripts can subscribe to. Init
 * stops all motion and places the ball either at the recorded spawn pose or at a given pose.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class BallControl : MonoBehaviour
{
    public class CollisionEvent : UnityEngine.Events.UnityEvent<Collision> { }
    public class TriggerEvent : UnityEngine.Events.UnityEvent<Collider> { }

    private Vector3 startPos;
    private Quaternion startRot;
    private MeshRenderer thisMeshRenderer;
    private Rigidbody thisRigidbody;
    
    void Start()
    {
        startPos = this.transform.position;
        startRot = this.transform.rotation;

        thisMeshRenderer = GetComponent<MeshRenderer>();
        thisRigidbody = GetComponent<Rigidbody>(); 
    }

    void Update()
    {

    }

    //Event List 
    public CollisionEvent onCollisionEnter = new CollisionEvent();
    public TriggerEvent onTriggerEnter = new TriggerEvent();
    public TriggerEvent onTriggerExit = new TriggerEvent();

    private void OnCollisionEnter(Collision other)
    {
        onCollisionEnter.Invoke(other);
    }

    private void OnTriggerEnter(Collider other)
    {
        onTriggerEnter.Invoke(other);
    }

    private void OnTriggerExit(Collider other)
    {
        onTriggerExit.Invoke(other);
    }

    public void Init()
    {
        // Clearing both velocities first means the ball carries no old momentum into the reset
        // pose.
        thisRigidbody.velocity = Vector3.zero;
        thisRigidbody.angularVelocity = Vector3.zero;

        this.transform.position = startPos;
        this.transform.rotation = startRot;
    }

    public void Init(Vector3 pos, Quaternion rot)
    {
        thisRigidbody.velocity = Vector3.zero;
        thisRigidbody.angularVelocity = Vector3.zero;

        this.transform.position = pos;
        this.transform.rotation = rot;
    }

    public void SetTexture(Texture texture)
    {
        // In Unity, material gives this renderer its own material instance, so other objects
        // sharing the original material keep their texture.
        thisMeshRenderer.material.mainTexture = texture;
    }

    public void AddForce(Vector3 force)
    {
        thisRigidbody.AddForce(force);
    }

    public void StopJump()
    {
        // Only vertical speed is zeroed, so horizontal motion continues: a velocity of (3, 5, 2)
        // becomes (3, 0, 2).
        thisRigidbody.velocity = new Vector3(thisRigidbody.velocity.x, 0, thisRigidbody.velocity.z);
    }

    public bool IsSleep()
    {
        // This uses its own thresholds, not the Rigidbody's sleep state: linear and angular speed
        // must both be below 1.
        return thisRigidbody.velocity.magnitude < 1 && thisRigidbody.angularVelocity.magnitude < 1;
    }
}
