/*
 * At Start it finds the ShooterController on the car that PoliceGameController created during
 * Awake. It hands that controller the shooter UI and sets it up with the first weapon. This relies
 * on every Awake having run before any Start.
 */
using UnityEngine;

[RequireComponent(typeof(GameController))]
[RequireComponent(typeof(UIShooterController))]
[RequireComponent(typeof(PoliceGameController))]
public class ShooterGameController : MonoBehaviour
{
    public Transform[] weapons;
    public AudioClip[] weaponSounds;

    private ShooterController shooterController;

    // Use this for initialization
    void Start ()
    {
        shooterController = transform.GetComponent<PoliceGameController>().GetPoliceController().transform.GetComponent<ShooterController>();
        shooterController.SetUIShooterController(transform.GetComponent<UIShooterController>());

        shooterController.Initialize(weapons[0], 0);
    }
}
