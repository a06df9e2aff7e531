/*
 * Base for bot behaviours, giving each one the bumper it steers, the controller that switches
 * states and the shared BumperFinder.
 */
using UnityEngine;

public abstract class BotState : MonoBehaviour
{
    protected Bumper BumperObject { get; private set; }
    protected IBotController BotController { get; private set; }
    protected BumperFinder BumperFinder { get; private set; }
    
    public void Init(Bumper bumper, IBotController botController)
    {
        BumperObject = bumper;
        BotController = botController;
        BumperFinder = ServiceLocator.GetService<BumperFinder>();
        // Called last so subclasses can already use these properties inside OnInit.
        OnInit();
    }

    public virtual void OnInit()
    {
    }

    public virtual void OnEnter()
    {
    }

    public virtual void OnFixedUpdate()
    {
    }

    public virtual void OnExit()
    {
    }

}
