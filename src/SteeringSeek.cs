/*
 * Wants a flat velocity toward the target at the vehicle's speed, or zero when the target is unset
 * or destroyed.
 */
using UnityEngine;

public sealed class SteeringSeek : SteeringBehaviour
{
    public Transform target;

    public override Vector3 GetDesiredVelocity(Vehicle vehicle)
    {
        if (!target)
            return Vector3.zero;

        var delta = target.position - vehicle.transform.position;
        delta.y = 0;
        return delta.normalized * vehicle.speed;
    }
}
