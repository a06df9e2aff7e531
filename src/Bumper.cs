/*
 * Runs one bumper car: its level, which sets power, speed and scale, plus its dash charge,
 * knockback and collisions. A contact with another bumper on the same layer either pushes that
 * bumper's rear button, launching it forward, or knocks it back with a force scaled by this
 * bumper's power. The last bumper touched is remembered, so a kill within four seconds levels it
 * up. Stop and Freeze halt movement and dashing until Resume.
 */
using ActionEngine;
using System;
using UnityEngine;

[RequireComponent(typeof(Vehicle))]
public sealed class Bumper : MonoBehaviour
{
    public bool stopOnAwake;
    public bool debugMode;
    public bool unlimitedDash;

    public int defaultLevel = 1;
    public float defaultSpeed = 8f;
    public float dashChargeTime = 10f;
    public float power = 5;
    public float powerScale = 1f;

    private Vehicle vehicle;
    private Truck truck;

    /// <summary>
    /// Dash charge is measured from this time; Resume and Dash reset it.
    /// </summary>
    private float lastDashTime;
    private float extraDashCharge;
    private int currentLevel;
    private string nickname;

    private Bumper lastContactBumper;
    private float lastContactTime;

    private bool killed;

    private ActionInstance sizeUpActionInstance = new ActionInstance();
    private ParticlePool particlePool;
    private DestructionEffectManager destructionEffectManager;

    private GameObject lastDashFire;

    private bool isPlaying = true;

    public int Level
    {
        get { return currentLevel; }
    }

    public string Nickname
    {
        get { return nickname; }
    }

    public float ScaledPower
    {
        // Grows with the logarithm of power. At level 1 power is 5, and log2(7) is about 2.81. At
        // level 11 power is 8, and log2(10) is about 3.32. Each is then multiplied by powerScale.
        get { return Mathf.Log(power + 2, 2) * powerScale; }
    }

    public event Action<float> OnBounce;
    public event Action<Bumper> OnKilled;
    public event Action OnPushOtherBumper;
    public event Action<int, Bumper> OnSizeUp;

    private void Awake()
    {
        vehicle = GetComponent<Vehicle>();
        particlePool = ServiceLocator.GetService<ParticlePool>();
        destructionEffectManager = ServiceLocator.GetService<DestructionEffectManager>();
        // currentLevel starts at 0, so any defaultLevel other than 0 applies its stats here,
        // without a tween.
        ApplyLevel(defaultLevel, false);

        if (stopOnAwake) {
            Stop();
        }
    }

    void Start()
    {
        truck = GetComponentInChildren<Truck>();
        truck.SetBodyColor(UnityEngine.Random.ColorHSV(0f, 1f, 1f, 1f, 0.5f, 1f));
    }

    private void LateUpdate()
    {
        if (transform.position.y < -5f) { Kill(); }
    }

    public void Stop()
    {
        vehicle.speed = 0f;
        isPlaying = false;
    }

    public void Resume()
    {
        // Restarting the timer and dropping bonus charge makes the dash charge start again from
        // zero.
        lastDashTime = Time.time;
        extraDashCharge = 0;
        isPlaying = true;
        ApplySpeed();
    }

    public void Freeze()
    {
        vehicle.speed = 0f;
        isPlaying = false;
    }

    private void OnDestroy()
    {
        sizeUpActionInstance.Kill();
        if (lastDashFire) {
            particlePool.Return(lastDashFire);
            lastDashFire = null;
        }
    }

    public void SetNickname(string nickname)
    {
        this.nickname = nickname;
    }

    public void SizeUp(int exp, Bumper victim)
    {
        // Levels add up: a level 2 bumper credited with a level 3 victim becomes level 5.
        ApplyLevel(currentLevel + exp);
        truck.PlayLevelUpEffect();
        if (OnSizeUp != null) {
            OnSizeUp(exp, victim);
        }
    }

    private void ApplyLevel(int newLevel, bool tween = true)
    {
        if (currentLevel == newLevel) { return; }

        int delta = newLevel - 1;
        // Level 1 gives power 5, and each level above it adds 0.3.
        power = 5f + delta * 0.3f;

        currentLevel = newLevel;
        SetBumperSize(delta, tween);
        ApplySpeed();
    }

    private void ApplySpeed()
    {
        // Level 1 runs at defaultSpeed, 8 by default; level 5 runs at 8 + 4 × 0.75 = 11.
        vehicle.speed = defaultSpeed + (Level - 1) * 0.75f;
    }

    private void SetBumperSize(float targetSize, bool tween = true)
    {
        // Each level above 1 adds 10% scale. Level 5 ends at 1.4, first overshooting to 1.54 over
        // 0.15 seconds, then settling with an elastic ease over 0.6 seconds.
        Vector3 finalScale = Vector3.one * (1f + targetSize * 0.10f);

        // kill
        sizeUpActionInstance.Kill();

        if (tween) {
            float overshoot = 0.1f;
            AE.Play(AE.Sequence(
                transform.AEScale(finalScale * (1 + overshoot), 0.15f),
                transform.AEScale(finalScale, 0.6f).SetEasing(Easings.ElasticOut)
            ),sizeUpActionInstance);
        }
        else {
            transform.localScale = finalScale;
        }
    }

    public void Dash(bool checkCharge = true)
    {
        // Passing false or setting unlimitedDash skips the charge test, but a stopped bumper never
        // dashes.
        bool usingCharge = checkCharge && !unlimitedDash;
        if (!isPlaying || usingCharge && GetDashCharge() < 1f) {
            return;
        }

        vehicle.ResetForce();
        // Goes to the vehicle directly rather than through Bounce, so a dash neither adds charge
        // nor raises OnBounce.
        vehicle.AddBounce(vehicle.Forward * 100f);
        
        lastDashFire = particlePool.PlayAsChild("DashFire", transform, new Vector3(-1f, 0f, 0f));
        
        lastDashTime = Time.time;
        extraDashCharge = 0f;
    }

    public void AddDashCharge(float charge)
    {
        extraDashCharge += charge;
    }

    public float GetDashCharge()
    {
        if (!isPlaying) { return 0f; }
        // With dashChargeTime 10, charge is full ten seconds after a dash. After 5 seconds and two
        // bounces it is 0.5 + 0.2 = 0.7.
        float charge = (Time.time - lastDashTime) / dashChargeTime;
        return Mathf.Clamp01(charge + extraDashCharge);
    }

    public void Bounce(Vector3 force, bool divideByPower = true)
    {
        var p = divideByPower ? ScaledPower : 1f;
        // A stronger bumper is pushed less: a force of 225 on a level 1 bumper becomes about 80.
        // The button push passes false to apply its force in full.
        var bounceForce = force / p;

        if (debugMode) {
            DebugLog("force: " + force + " => " + bounceForce);
        }

        vehicle.AddBounce(bounceForce);
        AddDashCharge(0.1f);

        if (OnBounce != null) {
            OnBounce(bounceForce.magnitude);
        }
    }

    public void Kill()
    {
        if (killed) { return; } // 한 번만 호출됨

        // Credit goes to the last bumper hit, and only if that contact was within four seconds.
        if (lastContactBumper != null && Time.time <= lastContactTime + 4f) {
            lastContactBumper.SizeUp(this.currentLevel, this);
        }

        destructionEffectManager.PlayDestructionEffect(truck);

        if (OnKilled != null) {
            OnKilled(this);
        }

        // Destroy takes effect at frame end, so the flag still blocks a second Kill before the
        // object is gone.
        Destroy(gameObject);
        killed = true;
    }

    public void ShowWin()
    {
        Truck truck = GetComponentInChildren<Truck>();
        truck.ShowCrown();
    }

    private void OnCollisionEnter(Collision collision)
    {
        ProcessCollision(collision);
    }

    private void OnCollisionStay(Collision collision)
    {
        ProcessCollision(collision);
    }

    private void ProcessCollision(Collision collision)
    {
        var isSameLayer = collision.gameObject.layer == this.gameObject.layer;
        if (!isSameLayer) { return; }

        var otherRb = collision.rigidbody;
        bool invalid = otherRb == null || otherRb == gameObject.GetComponent<Rigidbody>();
        if (invalid) { return; }

        var enemyBumper = otherRb.GetComponent<Bumper>();
        var contactTimeDiff = Time.time - lastContactTime;

        // ignoring
        if (enemyBumper == null || contactTimeDiff <= 0.03f || 
           (enemyBumper == lastContactBumper && contactTimeDiff <= 0.1f)) {
            return;
        }

        var enemyVehicle = enemyBumper.vehicle;
        // A point one unit behind the other bumper along its forward axis.
        var otherPos = enemyVehicle.transform.position - enemyVehicle.Forward * 1f;

        ContactPoint contact = collision.contacts[0];
        var delta1 = contact.point - transform.position;
        delta1.y = 0;
        delta1 = delta1.normalized;

        var delta2 = otherPos - transform.position;
        delta2.y = 0;
        delta2 = delta2.normalized;

        // pushed the enemy bumper's button
        float collisionDot = Vector3.Dot(delta1, vehicle.Forward);
        float buttonDot = Vector3.Dot(delta2, enemyVehicle.Forward);

        bool isAttack = collisionDot > 0.5f;
        // The push threshold of 0.35 is looser than the attack threshold of 0.5, and a push takes
        // precedence over knockback.
        bool isPushButton = collisionDot >= 0.35f && buttonDot >= 0.5f;

        if (debugMode) {
            DebugLog("buttonDot: " + buttonDot + ", collisionDot: " + collisionDot);
        }

        if (isPushButton) {
            // push button
            var bumperButton = enemyBumper.GetComponentInChildren<BumperButton>();
            bumperButton.PushButton();

            if (OnPushOtherBumper != null) {
                OnPushOtherBumper();
            }
        }
        else {
            // attack
            float dotMul = isAttack ? 80 : 20f;
            // The ratio of actual to set speed is clamped, so speed changes the force by at most
            // 5% down or 10% up.
            float velocityPower = Mathf.Clamp(vehicle.GetPhysicsVelocity().magnitude / vehicle.speed, 0.95f, 1.1f);
            // A level 1 attacker hitting head-on gives 2.81 × 80 × 1 ≈ 225, which a level 1 target
            // divides back to about 80; a glancing hit uses 20 instead of 80.
            var force = -contact.normal * ScaledPower * dotMul * velocityPower;

            if (debugMode) {
                DebugLog("isAttack: " + isAttack + ", dot: " + collisionDot + ", veloPower: " + velocityPower);
                DebugLog("force: " + force + ", normal: " + contact.normal);
            }

            enemyBumper.Bounce(force);

            // effect
            particlePool.Play("Spark", contact.point);

        }

        // cache
        lastContactBumper = enemyBumper;
        lastContactTime = Time.time;
    }

    private void DebugLog(object msg)
    {
        var resultMsg = string.Format("{0}:: {1}", name, msg.ToString());
        Debug.Log(resultMsg, this);
    }

}
