/*
 * Steers the player's vehicle from the keyboard and turns its bumper's events into camera shake.
 * The left and right arrows change the vehicle's direction by directionForce per second, and Z
 * triggers a dash. Because the checks are chained, a Z press is ignored while an arrow is held.
 * Handlers subscribed in Awake are removed in OnDestroy.
 */
using UnityEngine;

public sealed class Hero : MonoBehaviour
{
    private MainCamera mainCamera;
    private Vehicle vehicle;
    private Bumper bumper;
    public float directionForce = 200;

    private void Awake()
    {
        mainCamera = ServiceLocator.GetService<MainCamera>();
        
        vehicle = GetComponent<Vehicle>();
        bumper = GetComponent<Bumper>();

        bumper.OnBounce += OnBumperBounce;
        bumper.OnKilled += OnBumperKilled;
        bumper.OnPushOtherBumper += OnBumperPushOtherBumper;
    }

    private void OnDestroy()
    {
        bumper.OnBounce -= OnBumperBounce;
        bumper.OnKilled -= OnBumperKilled;
        bumper.OnPushOtherBumper -= OnBumperPushOtherBumper;
    }

    private void OnBumperBounce(float bounceness)
    {
        // Bounciness from 20 to 70 maps linearly to shake from 0.2 to 0.35, so 45 gives 0.275;
        // Lerp clamps, so values outside that range give the end values.
        var shake = Mathf.Lerp(0.2f, 0.35f, (bounceness - 20) / (70 - 20));
        mainCamera.AddShake(shake);
    }

    private void OnBumperKilled(Bumper bumper)
    {
        mainCamera.AddShake(0.5f);
    }
    
    private void OnBumperPushOtherBumper()
    {
        mainCamera.AddShake(0.2f);
    }

    private void Update()
    {
        ProcessKeyboardInput();
    }

    private void ProcessKeyboardInput()
    {
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            vehicle.direction -= directionForce * Time.deltaTime;
        }
        else if (Input.GetKey(KeyCode.RightArrow))
        {
            vehicle.direction += directionForce * Time.deltaTime;
        }
        else if (Input.GetKeyDown(KeyCode.Z))
        {
            bumper.Dash(true);
        }
    }
}
