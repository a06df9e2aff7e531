/*
 * Plain value type pairing a map name with its ground object and its ornament objects.
 */
using UnityEngine;

public struct GroundAndOrnaments
{
    public string mapName;
    public GameObject ground;
    public GameObject[] ornaments;
}
