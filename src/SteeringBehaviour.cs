/*
 * A steering rule: returns the velocity it wants the vehicle to have.
 */
using UnityEngine;

public abstract class SteeringBehaviour : MonoBehaviour
{
    public abstract Vector3 GetDesiredVelocity(Vehicle vehicle);
}
