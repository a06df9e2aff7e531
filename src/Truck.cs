/*
 * Holds the body colour given from outside, which Host.Screen reads. It plays the "LevelUp"
 * particle attached to the truck through the ParticlePool and turns on the crown.
 */
using UnityEngine;

public sealed class Truck : MonoBehaviour
{
    public GameObject crown;

    private ParticlePool particlePool;

    public Color BodyColor { get; private set; }

    private void Awake()
    {
        particlePool = ServiceLocator.GetService<ParticlePool>();
    }

    public void SetBodyColor(Color color)
    {
        BodyColor = color;
    }

    public void PlayLevelUpEffect()
    {
        particlePool.PlayAsChild("LevelUp", transform, Vector3.zero);
    }

    public void ShowCrown()
    {
        crown.SetActive(true);
    }
}
