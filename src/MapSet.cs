/*
 * Asset holding map and ornament prefabs, creatable from the Create menu.
 */
using UnityEngine;

[CreateAssetMenu(menuName="MapSet", fileName="mapset")]
public sealed class MapSet : ScriptableObject
{
    public GameObject[] maps;
    public GameObject[] ornaments;
}
