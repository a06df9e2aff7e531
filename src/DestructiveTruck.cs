/*
 * Stores each piece's rest pose on Awake. DestroyTruck puts every piece back to that pose, clears
 * its motion and throws it outward and up, so a pooled truck can be played again.
 */
using System.Linq;
using UnityEngine;

public sealed class DestructiveTruck : MonoBehaviour
{
    private Color bodyColor;
    private Rigidbody[] pieces;
    private Vector3[] restPositions;
    private Quaternion[] restRotations;

    private void Awake()
    {
        // The true argument includes inactive children. Indexes line up with the two rest arrays.
        pieces = GetComponentsInChildren<Rigidbody>(true);
        restPositions = pieces.Select(p => p.transform.localPosition).ToArray();
        restRotations = pieces.Select(p => p.transform.localRotation).ToArray();
    }

    public void DestroyTruck(Color bodyColor)
    {
        this.bodyColor = bodyColor;

        for (var i = 0; i < pieces.Length; i++)
        {
            var piece = pieces[i];
            piece.transform.localPosition = restPositions[i];
            piece.transform.localRotation = restRotations[i];
            piece.velocity = Vector3.zero;
            piece.angularVelocity = Vector3.zero;

            // The direction is flattened to the ground plane. A piece exactly at the centre
            // normalizes to zero and is only thrown up.
            var outward = piece.transform.position - transform.position;
            outward.y = 0;
            // VelocityChange ignores mass, giving 3 to 6 units/s outward plus 4 to 8 units/s
            // upward.
            var velocity = outward.normalized * Random.Range(3f, 6f) + Vector3.up * Random.Range(4f, 8f);
            piece.AddForce(velocity, ForceMode.VelocityChange);
        }
    }
}
