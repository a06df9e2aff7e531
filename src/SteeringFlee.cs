/*
 * Picks the nearest bumper that BumperFinder reports as Bigger within distance, and wants a flat
 * velocity directly away from it at the vehicle's speed.
 */
using System.Linq;
using UnityEngine;

public sealed class SteeringFlee : SteeringBehaviour
{
    public float distance = 12f;

    private Bumper bumper;
    private BumperFinder bumperFinder;

    private void Awake()
    {
        bumper = GetComponent<Bumper>();
        bumperFinder = ServiceLocator.GetService<BumperFinder>();
    }

    public override Vector3 GetDesiredVelocity(Vehicle vehicle)
    {
        var position = vehicle.transform.position;
        var nearest = bumperFinder.FindNearBumpers(bumper, distance, BumperFindOption.Bigger)
            .OrderBy(b => (b.transform.position - position).sqrMagnitude)
            .FirstOrDefault();
        // With no such bumper, zero adds nothing to the controller's sum.
        if (nearest == null)
            return Vector3.zero;

        var delta = position - nearest.transform.position;
        // Height is dropped before normalizing, so the length of the wanted velocity is exactly
        // vehicle.speed.
        delta.y = 0;
        return delta.normalized * vehicle.speed;
    }
}
