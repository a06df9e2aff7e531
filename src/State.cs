/*
 * Base for StateManager states. Init hides the UI and caches its TransitionGroup before OnInit
 * runs. OnEnter and OnExit show and hide the UI through that group, or by SetActive when there is
 * none.
 */
using UnityEngine;

public abstract class State : MonoBehaviour
{
	public GameObject ui;

	private TransitionGroup transitionGroup;
	private StateManager stateManager;
	
	public StateManager StateManager => stateManager;

	public void Init(StateManager stateManager)
	{
		if (ui)
		{
			ui.SetActive(false);
			transitionGroup = ui.GetComponent<TransitionGroup>();
		}
		
		this.stateManager = stateManager;
		
		OnInit();
	}

	protected virtual void OnInit()
	{
	}

	public virtual void OnEnter()
	{
		if (ui)
		{
			if (transitionGroup != null)
				transitionGroup.SetVisible(true, true);
			else
				ui.SetActive(true);
		}
	}

	public virtual void OnUpdate()
	{
	}

	public virtual void OnExit()
	{
		if (ui)
		{
			if (transitionGroup != null)
				transitionGroup.SetVisible(false, true);
			else
				ui.SetActive(false);
		}
	}
}
