using UnityEngine;

public sealed class SteeringWander : SteeringBehaviour
{
    public float maxVelocity = 8f;
    public float radius = 10f;
    public bool sleep;

    private Vector3 point;
    private float nextPickTime;

    public override Vector3 GetDesiredVelocity(Vehicle vehicle)
    {
        if (sleep)
            return Vector3.zero;

        var delta = point - vehicle.transform.position;
        delta.y = 0;

        // A new point near the middle of the ground now and then, or once reached.
        if (Time.time >= nextPickTime || delta.magnitude < 2f)
        {
            point = Quaternion.Euler(0, Random.Range(0f, 360f), 0) * Vector3.forward * Random.Range(0f, radius);
            nextPickTime = Time.time + Random.Range(2f, 5f);
        }

        return delta.normalized * maxVelocity;
    }
}
