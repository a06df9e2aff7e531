/*
 * A GroundMove that, once started, waits startDelay and then loops forever: it rises distance
 * units over duration, holds for topDelay and sinks back over duration, so the defaults give a 9 s
 * cycle.
 */
using ActionEngine;
using UnityEngine;

public class UpAndDown : MonoBehaviour, GroundMove
{
    public float startDelay;
    public float distance = 5;
    public float duration = 3;
    public float topDelay = 3;

    private ActionInstance actionInstance = new ActionInstance();
    private float? groundLevel;
    
    private void OnDestroy()
    {
        actionInstance.Kill();
    }

    public void OnStartMove()
    {
        actionInstance.Kill();
        
        // The rest height is captured on the first start only, so a platform stopped mid-rise by
        // OnEndMove still returns to its original level next round.
        var groundY = groundLevel ??= transform.localPosition.y;
        
        AE.Play(
            AE.Sequence(
                AE.Delay(startDelay),
                AE.Repeat(
                    AE.Sequence(
                        transform.AELocalMoveY(groundY + distance, duration),
                        AE.Delay(topDelay),
                        transform.AELocalMoveY(groundY, duration)
                    )
                ).SetLoops(-1)
            ), actionInstance);
    }
    
    public void OnEndMove()
    {
        actionInstance.Kill();
    }
}
