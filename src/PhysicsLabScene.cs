/*
 * Points the main camera at the first Hero found in the scene, if there is one, once at start.
 */
using UnityEngine;
public sealed class PhysicsLabScene : MonoBehaviour
{
    private MainCamera mainCamera;

    private void Awake()
    {
        mainCamera = ServiceLocator.GetService<MainCamera>();
    }

    private void Start()
    {
        var hero = FindObjectOfType<Hero>();
        if (hero != null)
            mainCamera.target = hero.transform;
    }
}
