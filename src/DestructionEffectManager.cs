/*
 * Replaces a destroyed truck with an explosion particle and a pooled "DestructiveTruck" at the
 * same position, rotation and world scale. The replacement is tinted with the truck's body color
 * and is set to be destroyed after objectLifetime seconds. Both spawned objects are remembered so
 * ClearDestructions can end them early. MenuState calls it on each menu entry to wipe debris left
 * from the previous round.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Debug = UnityEngine.Debug;

public sealed class DestructionEffectManager : MonoBehaviour
{
    private ParticlePool particlePool;
    private ObjectPool objectPool;
    private List<GameObject> aliveParticleObjects = new List<GameObject>();
    private List<GameObject> aliveDestructiveTrucks = new List<GameObject>();

    // pool에 있는 truck을 destructive truck으로 대체하여 재생합니다.
    // destructive truck은 destroy 시 수초 후에 파괴됩니다.
    public float objectLifetime = 4.5f;

    private void Awake()
    {
        particlePool = ServiceLocator.GetService<ParticlePool>();
        objectPool = ServiceLocator.GetService<ObjectPool>();
    }

    public void PlayDestructionEffect(Truck truck)
    {
        var tr = truck.transform;

        // 파괴 파티클 재생
        var particle = particlePool.Play("Explosion", tr.position, Quaternion.Euler(-90, 0, 0));

        // pool에서 secondary truck 가져옴
        var secondaryTruckObject = objectPool.Pick("DestructiveTruck", saveParent: true, tr.position, tr.rotation);
        // lossyScale copies the truck's world scale, so the debris matches its size even under
        // scaled parents.
        secondaryTruckObject.transform.localScale = tr.lossyScale;

        // 파괴시킴
        var destructiveTruck = secondaryTruckObject.GetComponent<DestructiveTruck>();
        destructiveTruck.DestroyTruck(truck.BodyColor);

        // 일정 시간 후에 파괴
        Destroy(secondaryTruckObject, objectLifetime);

        aliveParticleObjects.Add(particle);
        aliveDestructiveTrucks.Add(secondaryTruckObject);
    }

    public void ClearDestructions()
    {
        foreach (var particleObject in aliveParticleObjects)
            particlePool.ReturnParticleEarly(particleObject);
        aliveParticleObjects.Clear();
        
        // Objects already removed by the timed Destroy compare as false in Unity, so only leftover
        // debris is destroyed, immediately rather than at the end of the frame.
        foreach (var truckObject in aliveDestructiveTrucks)
            if (truckObject)
                DestroyImmediate(truckObject);
        aliveDestructiveTrucks.Clear();
    }
}
