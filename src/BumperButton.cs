/*
 * Acts as a bumper's rear button. When another bumper pushes it, the owning bumper is launched
 * forward with force 85, not reduced by its power, and a spring animation and tail fire particle
 * play.
 */
using UnityEngine;

public sealed class BumperButton : MonoBehaviour
{
    private Bumper parentBumper;
    private Vehicle vehicle;

    private ParticlePool particlePool;

    public Animator springAnimator;

    private GameObject lastTailFire;

    private ActionEngine.ActionInstance actionInstance = new ActionEngine.ActionInstance();

    private void Awake()
    {
        parentBumper = GetComponentInParent<Bumper>();
        vehicle = GetComponentInParent<Vehicle>();
        particlePool = ServiceLocator.GetService<ParticlePool>();
    }

    private void OnDestroy()
    {
        actionInstance.Kill();

        // Only the most recent tail fire is held, so only that one goes back to the pool here.
        if (lastTailFire) {
            particlePool.Return(lastTailFire);
            lastTailFire = null;
        }
    }

    public void PushButton()
    {
        parentBumper.Bounce(vehicle.Forward * 85, false);
        PlayBumperAnimation();
        PlayParticle();
    }

    private void PlayParticle()
    {
        lastTailFire = particlePool.PlayAsChild("TailFire", transform, Vector3.zero);
    }

    public void PlayBumperAnimation()
    {
        springAnimator.Play("Spring");
    }

}
