/*
 * Hands out objects by prefab name, reusing returned ones before making new copies. Pick places
 * and activates an object; Return deactivates it and parks it under the pool. Take is static so
 * ParticlePool can share it with its own list.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class ObjectPool : MonoBehaviour
{
    public GameObject[] prefabs;

    private readonly List<GameObject> returned = new List<GameObject>();

    public GameObject Pick(string name, bool saveParent, Vector3 position, Quaternion rotation)
    {
        var go = Take(returned, prefabs, name);
        var tr = go.transform;
        // With saveParent false, the object is moved to the top level.
        tr.SetParent(saveParent ? transform : null);
        tr.position = position;
        tr.rotation = rotation;
        go.SetActive(true);
        return go;
    }

    /// <summary>
    /// A returned object of that prefab name that still exists, else a new copy of the prefab.
    /// </summary>
    public static GameObject Take(List<GameObject> returned, GameObject[] prefabs, string name)
    {
        // Destroyed objects compare false, so they are dropped before the search.
        returned.RemoveAll(o => !o);
        var go = returned.Find(o => o.name == name);
        if (go)
        {
            returned.Remove(go);
            return go;
        }

        // The name must match a prefab's name.
        go = Instantiate(System.Array.Find(prefabs, p => p.name == name));
        // Renaming removes the "(Clone)" suffix that Instantiate adds, so a later Find by name
        // matches the object once it is returned.
        go.name = name;
        return go;
    }

    public void Return(GameObject go)
    {
        go.SetActive(false);
        go.transform.SetParent(transform);
        returned.Add(go);
    }
}
