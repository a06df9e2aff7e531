/*
 * Follows a transform or a fixed point each frame. It places itself distance units back along its
 * own forward axis and forces its local X rotation to rotation, and other scripts tune
 * interpolationTime, rotation and distance for each game phase. AddShake plays a tween on an
 * offset that is added after smoothing.
 */
using ActionEngine;
using UnityEngine;

public class MainCamera : MonoBehaviour
{
	public float distance;
	public Transform target;
	public Vector3 targetPos;
	public float rotation = 50;
	public float interpolationTime = 0.05f;

	private Vector3 shake = Vector3.zero;

	private Vector3 velocity;

	private float rotVelocity;

	private ActionInstance shakeActionInstance = new ActionInstance();

	private void OnDestroy()
	{
		shakeActionInstance.Kill();
	}

	public void ChangeTarget(Transform target, float distance)
	{
		this.target = target;
		this.distance = distance;
	}

	public void ChangeTarget(Vector3 targetPos, float distance)
	{
		this.target = null;
		this.targetPos = targetPos;
		this.distance = distance;
	}

	private void Update()
	{
		UpdatePosition(true);
	}

	public void UpdatePosition(bool smoothly)
	{
		if (target)
			targetPos = target.position;
		
		var tr = transform;
		var targetCamPos = targetPos - tr.forward * distance;
		var targetRot = rotation;
		
		if (smoothly)
		{
			// velocity and rotVelocity carry SmoothDamp's state between frames; passing smoothly
			// as false snaps straight to the goal.
			targetCamPos = Vector3.SmoothDamp(tr.position, targetCamPos, ref velocity, interpolationTime);
			targetRot = Mathf.SmoothDamp(tr.localEulerAngles.x, targetRot, ref rotVelocity, interpolationTime);
		}
		
		tr.position = targetCamPos + shake;
		var euler = tr.localEulerAngles;
		euler.x = targetRot;
		tr.localEulerAngles = euler;
	}

	public void AddShake(float power)
	{
		// Killing the previous tween and zeroing the offset restarts the shake instead of stacking
		// shakes.
		shakeActionInstance.Kill();
		
		shake = Vector3.zero;
		AE.Play(AE.ShakeTween(() => shake, (x) => shake = x, power * new Vector3(1, 1, 0), 10, 0.5f), shakeActionInstance);
	}
}
