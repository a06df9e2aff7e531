/*
 * Drives a Rigidbody forward along a heading angle at a set speed. On each physics step it steers
 * horizontal velocity toward speed along direction, capped at maxAccelPerSec. It also adds a fixed
 * downward acceleration, clears spin and turns the body to the heading. AddBounce adds an outside
 * velocity change, which the steering then pulls back toward the target.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public sealed class Vehicle : MonoBehaviour
{

    public float speed = 1f;

    public float maxAccelPerSec = 100;

    public float direction;

    public Vector3 debug_currentVelocity;

    public bool debugMode;

    public bool setDirectionOnAwake;

    private Rigidbody rbody;


    public Vector3 Forward
    {
        get { return transform.right.normalized; }
    }

    private void Awake()
    {
        rbody = GetComponent<Rigidbody>();

        if (setDirectionOnAwake)
            direction = transform.localEulerAngles.y;
    }

    public Vector3 GetVelocity()
    {
        // Heading 0 gives (speed, 0, 0) and 90 gives (0, 0, -speed), matching the yaw rotation of
        // +X used in ProcessMove.
        float rad = direction * Mathf.Deg2Rad;
        float ux = speed * Mathf.Cos(rad);
        float uz = speed * -Mathf.Sin(rad);
        return new Vector3(ux, 0, uz);
    }

    public Vector3 GetPhysicsVelocity()
    {
        return rbody.velocity;
    }

    public void SetDirectionAndUpdateRotation(float direction)
    {
        this.direction = direction;
        transform.rotation = Quaternion.Euler(0f, direction, 0f);
    }

    public void ResetForce()
    {
        rbody.velocity = Vector3.zero;
    }

    public void AddBounce(Vector3 force)
    {
        // Scales the push by a random factor from 1 to 1.1.
        rbody.AddForce(force * (1f + Random.Range(0f, 0.1f)), ForceMode.VelocityChange);
    }

    private void FixedUpdate()
    {
        ProcessMove();

        // Wraps direction into 0..360 for any value down to -36000; for example -30 becomes 330.
        direction = (direction + 360f * 100) % 360;

        debug_currentVelocity = GetVelocity();
    }

    private void ProcessMove()
    {
        var objectRot = Quaternion.Euler(0f, direction, 0f);
        var targetVelocity = objectRot * new Vector3(speed, 0f, 0f);
        var requiredVelocity = targetVelocity - rbody.velocity;
        requiredVelocity.y = 0f;
        // The acceleration that would close the velocity gap in one step, capped; a gap of 2 over
        // a 0.02 s step needs 100, exactly the default cap.
        var velocityDelta = Vector3.ClampMagnitude(requiredVelocity / Time.deltaTime, maxAccelPerSec);
        // Any vertical steering is replaced, and this pull is added on top of whatever gravity the
        // Rigidbody already applies.
        velocityDelta.y = -9.8f; // force gravity
        // Clearing spin each step keeps collisions from turning the body, so the heading comes
        // only from direction.
        rbody.angularVelocity = Vector3.zero;
        rbody.AddForce(velocityDelta, ForceMode.Acceleration);
        rbody.MoveRotation(objectRot);

        if (debugMode)
            Debug.Log("Velocity: " + rbody.velocity, this);
    }
}
