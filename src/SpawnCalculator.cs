/*
 * Finds spawn points by probing the ground with downward raycasts on a 4-unit grid around the
 * origin. A candidate is kept only when its centre and four diagonal corners at the current radius
 * all hit ground. With fewer than 15 candidates, the whole search repeats with the radius 1
 * smaller. Each point is placed 3 units above the hit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class SpawnCalculator
{
    public static List<Vector3> FindSpawnablePositions()
    {
        float step = 4f;
        float[] xSigns = new float[] {1f, -1f, 1f, -1f};
        float[] zSigns = new float[] {1f, 1f, -1f, -1f};
        float radius = 3f;
        var results = new List<Vector3>();

        // Tries radii 3, 2, 1 and 0; after the radius 0 pass the loop ends with whatever that pass
        // found.
        while (results.Count < 15 && radius >= 0f) {
            results.Clear();
            for (int row=0; row < 20; row++) {
                for (int col=0; col < 20; col++) {
                    // Points on the zero row or column are tested once, with positive coordinates.
                    // All others are mirrored into the four quadrants, reaching 76 units out.
                    if (row == 0 || col == 0) {
                        float tx = row * step;
                        float tz = col * step;
                        bool result = hasGroundByRadius(tx, tz, radius);

                        if (result) {
                            RaycastHit hit;
                            // Rays start at height 15 and reach 16 units, so only ground between
                            // heights -1 and 15 is found.
                            Physics.Raycast(new Vector3(tx, 15, tz), Vector3.down, out hit, 16, Physics.AllLayers, QueryTriggerInteraction.Ignore);
                            
                            var point = hit.point + Vector3.up * 3f;
                            results.Add(point);
                        }
                    }
                    else {
                        for (int i=0; i < xSigns.Length; i++) {
                            float tx = row * step * xSigns[i];
                            float tz = col * step * zSigns[i];
                            bool result = hasGroundByRadius(tx, tz, radius);
                            
                            if (result) {
                                RaycastHit hit;
                                Physics.Raycast(new Vector3(tx, 15, tz), Vector3.down, out hit, 16, Physics.AllLayers, QueryTriggerInteraction.Ignore);
                                
                                var point = hit.point + Vector3.up * 3f;
                                results.Add(point);
                            }
                        }
                    }
                }
            }

            // radius 축소
            radius -= 1f;
        }
        
        // Reached with no points only when even the radius 0 pass found no ground.
        if (results.Count <= 0) {
            throw new Exception("Can't find candidates! you must check the ground collider!");
        }

        return results;
    }

    private static bool hasGroundByRadius(float tx, float tz, float radius)
    {
        bool result = true;
        // At radius 0 all five probes hit the same spot.
        float[] xSigns = new float[] {0f, 1f, -1f, 1f, -1f};
        float[] zSigns = new float[] {0f, 1f, 1f, -1f, -1f};

        for (int i=0; i < xSigns.Length; i++) {
            var point = new Vector3(tx + radius * xSigns[i], 15, tz + radius * zSigns[i]);
            var ok = Physics.Raycast(point, Vector3.down, 16, Physics.AllLayers, QueryTriggerInteraction.Ignore);
            if (!ok) {
                result = false;
            }
        }

        return result;
    }

}
