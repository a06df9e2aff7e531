/*
 * Plays particle prefabs by name. Pick reuses or copies an object through ObjectPool.Take, parents
 * it, activates it, starts it and tracks it as playing. Each frame, Update returns systems that
 * have stopped or been destroyed. Return deactivates an object and moves it back under the pool so
 * Pick can reuse it.
 */
using System.Collections.Generic;
using UnityEngine;

public sealed class ParticlePool : MonoBehaviour
{
    public GameObject[] prefabs;

    private readonly List<GameObject> playing = new List<GameObject>();
    private readonly List<GameObject> returned = new List<GameObject>();

    private void Update()
    {
        // The loop runs backwards because Return removes the entry from playing.
        for (var i = playing.Count - 1; i >= 0; i--)
            if (!playing[i] || !playing[i].GetComponent<ParticleSystem>().isPlaying)
                Return(playing[i]);
    }

    public void Play(string name, Vector3 position)
    {
        Play(name, position, Quaternion.identity);
    }

    public GameObject Play(string name, Vector3 position, Quaternion rotation)
    {
        // The object is parented to the pool first, then set to the world position and rotation.
        var tr = Pick(name, transform).transform;
        tr.position = position;
        tr.rotation = rotation;
        return tr.gameObject;
    }

    public GameObject PlayAsChild(string name, Transform parent, Vector3 localPosition)
    {
        var go = Pick(name, parent);
        go.transform.localPosition = localPosition;
        return go;
    }

    public void Return(GameObject go)
    {
        // Already back, or destroyed: nothing to do.
        if (!playing.Remove(go) || !go)
            return;

        go.SetActive(false);
        // With false, local values are kept.
        go.transform.SetParent(transform, false);
        returned.Add(go);
    }

    /// <summary>
    /// This does the same as Return: the object is stopped being tracked and parked at once, even
    /// mid-play.
    /// </summary>
    public void ReturnParticleEarly(GameObject go)
    {
        Return(go);
    }

    private GameObject Pick(string name, Transform parent)
    {
        var go = ObjectPool.Take(returned, prefabs, name);
        // With false, local values are kept. Callers set the position right after.
        go.transform.SetParent(parent, false);
        go.SetActive(true);
        go.GetComponent<ParticleSystem>().Play();
        playing.Add(go);
        return go;
    }
}
