/*
 * Sets up an AI-driven bumper. It looks up its Bot, SteeringController and Bumper siblings and
 * attaches a pooled name tag 2 units above itself, showing a random person's region and name. The
 * same name is given to the Bumper. PauseBot and StartBot switch steering and the bot's play flag
 * together, and StartBot also resets the bot to BotDefaultState. The tag goes back to the pool
 * when the enemy is destroyed.
 */
using UnityEngine;

[RequireComponent(typeof(Bot))]
[RequireComponent(typeof(SteeringController))]
[RequireComponent(typeof(Bumper))]
public sealed class Enemy : MonoBehaviour
{
	public bool debug_autoStart;
	
	private ObjectPool objectPool;
	private PeopleManager peopleManager;

	private NameTag nameTag;
	
	private SteeringController steeringController;
	private Bumper bumper;
	private Bot bot;

	private void Awake()
	{
		objectPool = ServiceLocator.GetService<ObjectPool>();
		peopleManager = ServiceLocator.GetService<PeopleManager>();
		
		steeringController = GetComponent<SteeringController>();
		bumper = GetComponent<Bumper>();
		bot = GetComponent<Bot>();
	}

	private void Start()
	{
		CreateNameTag();

		if (debug_autoStart)
			StartBot();
	}

	private void OnDestroy()
	{
		DestroyNameTag();
	}

	public void SetSteeringForce(float force, float angleVelocity)
	{
		steeringController.maxForce = force;
		steeringController.angleVelocity = angleVelocity;
	}

	public void PauseBot()
	{
		steeringController.enabled = false;
		bot.isPlaying = false;
	}
	
	public void StartBot()
	{
		steeringController.enabled = true;
		bot.isPlaying = true;
		bot.SetState<BotDefaultState>();
	}

	private void CreateNameTag()
	{
		var nameTagObject = objectPool.Pick("NameTag", false, Vector3.zero, Quaternion.identity);
		var tr = nameTagObject.transform;
		tr.SetParent(transform, false);
		tr.localPosition = new Vector3(0, 2, 0);
		tr.localScale = Vector3.one;
		tr.rotation = Quaternion.identity;
		nameTagObject.SetActive(true);

		var personInfo = peopleManager.GetRandomPerson();
		// PeopleManager returns null once every person has been handed out since its last reset,
		// so later enemies fall back to region "us" and name "Player".
		var region = personInfo != null ? personInfo.region : "us";
		var name = personInfo != null ? personInfo.name : "Player";
		
		nameTag = nameTagObject.GetComponent<NameTag>();
		nameTag.SetName(region, name);
		
		bumper.SetNickname(name);
	}

	private void DestroyNameTag()
	{
		if (nameTag != null)
			objectPool.Return(nameTag.gameObject);
	}
}
