/*
 * Gives the player's police car a gun. While the UI reports firing, the firing audio loops, bullet
 * particles are emitted, and a ray cast forward places a hit effect. A ray hit on traffic drains
 * the shooter's own health. When health runs out, firing stops and the car is destroyed through
 * PoliceController. SetUIShooterController must be called before the first Update, which reads the
 * UI every frame.
 */
using UnityEngine;

public class ShooterController : MonoBehaviour
{
    private AudioSource firingAudio;
    private ParticleSystem hitEmitter;
    private ParticleSystem bulletsEmmiter;

    private UIShooterController uiShooterController;

    private Transform shootingPoint;
    private bool firingStarted;

    private bool isDestroyed = false;

    public float maxHitDistance = 30;

    public float health = 100;

    public void SetUIShooterController(UIShooterController uiShooterController)
    {
        this.uiShooterController = uiShooterController;
    }

    public void Initialize(Transform weaponTransform, int weaponIndex)
    {
        VehicleInfo vehicleInfo = transform.GetComponent<VehicleInfo>();
        // The shared weapon damage grows by 6 per weapon upgrade level: level 2 gives
        // INIT_WEAPON_LEVEL + 12.
        CriminalDamageController.SELECTED_WEAPON_DAMAGE_VALUE = VehicleInfo.INIT_WEAPON_LEVEL + 6 * vehicleInfo.GetUpgradeLevel(VehicleInfo.Upgrades.WEAPON);
    }

    void Awake()
    {
        hitEmitter = GameObject.Find("hitEmitter").gameObject.GetComponent<ParticleSystem>();
        hitEmitter.enableEmission = false;

        shootingPoint = transform.FindChild("shootingPoint");

        bulletsEmmiter = transform.FindChild("bulletsEmitter").gameObject.GetComponent<ParticleSystem>();
        // The emitter is parented to the car and aligned with the shooting point, so the bullets
        // follow the car.
        bulletsEmmiter.transform.parent = transform;
        bulletsEmmiter.transform.position = shootingPoint.position;
        bulletsEmmiter.transform.rotation = shootingPoint.rotation;
        bulletsEmmiter.enableEmission = false;

        firingAudio = transform.FindChild("firingAudio").GetComponent<AudioSource>();
        firingAudio.loop = true;

        // With criminal crashing off, PoliceController treats every trigger contact as the
        // player's crash.
        transform.GetComponent<PoliceController>().criminalCrashingEnabled = false;
    }

    void Start()
    {
        firingStarted = false;
        isDestroyed = false;

        health = 100;
    }

    void Update()
    {
        // The health bar is refreshed even after destruction, so it stays at the final value.
        uiShooterController.healthBar.value = health;

        if (isDestroyed)
        {
            return;
        }

        if (uiShooterController.IsFiring)
        {
            if (!firingStarted)
            {
                StartFiring();
            }

            Vector3 origin = bulletsEmmiter.transform.position;
            RaycastHit hit;
            // The ray runs along world +z, not the car's facing, for at most maxHitDistance.
            if (Physics.Raycast(origin, new Vector3(0, 0, maxHitDistance), out hit, maxHitDistance))
            {
                hitEmitter.transform.position = hit.point;
                hitEmitter.enableEmission = true;

                if (hit.transform.tag.Equals(TrafficVehicleController.TAG))
                {
                    // Each frame the ray hits traffic costs 2 health, so full health of 100 lasts
                    // 50 such frames.
                    TakeDamage(2);
                }
            }

            if (health <= 0)
            {
                StopFiring();
                // Clear also removes bullets already in flight, so none linger around the wreck.
                bulletsEmmiter.Clear();
                transform.GetComponent<PoliceController>().DestroyAndStop();
                // After this, Update only refreshes the health bar.
                isDestroyed = true;
            }
        }
        else
        {
            if (firingStarted)
            {
                StopFiring();
            }
        }
    }

    void TakeDamage(float amount)
    {
        health -= amount;
    }

    public void StartFiring()
    {
        if (!firingAudio.isPlaying)
        {
            firingAudio.loop = true;
            firingAudio.Play();
        }

        bulletsEmmiter.enableEmission = true;
        firingStarted = true;
    }

    public void StopFiring()
    {
        firingAudio.Stop();

        hitEmitter.enableEmission = false;
        bulletsEmmiter.enableEmission = false;

        firingStarted = false;
    }
}
