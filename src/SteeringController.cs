/*
 * Each physics step, adds up the wanted velocities of every steering behaviour on this object and
 * its children. It moves the vehicle's velocity toward that sum by at most maxForce, then turns
 * vehicle.direction toward the new velocity's heading at no more than angleVelocity.
 */
using UnityEngine;

[RequireComponent(typeof(Vehicle))]
public sealed class SteeringController : MonoBehaviour
{
    public float maxForce = 5f;
    public float angleVelocity = 2f; // radians per second

    private Vehicle vehicle;
    private SteeringBehaviour[] behaviours;

    private void Awake()
    {
        vehicle = GetComponent<Vehicle>();
        behaviours = GetComponentsInChildren<SteeringBehaviour>();
    }

    private void FixedUpdate()
    {
        var desired = Vector3.zero;
        foreach (var behaviour in behaviours)
            desired += behaviour.GetDesiredVelocity(vehicle);

        // When the wanted velocities are near zero, the direction is left unchanged.
        if (desired.sqrMagnitude < 0.0001f)
            return;

        var velocity = vehicle.GetVelocity();
        velocity += Vector3.ClampMagnitude(desired - velocity, maxForce);

        // Vehicle's direction d moves along (cos d, 0, -sin d).
        var heading = Mathf.Atan2(-velocity.z, velocity.x) * Mathf.Rad2Deg;
        // The default 2 rad/s is about 114.6 degrees per second. Over a 0.02 s step, that allows
        // about 2.3 degrees of turn.
        var maxTurn = angleVelocity * Mathf.Rad2Deg * Time.deltaTime;
        vehicle.direction = Mathf.MoveTowardsAngle(vehicle.direction, heading, maxTurn);
    }
}
