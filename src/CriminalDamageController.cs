/*
 * Tracks the health of a traffic vehicle and draws it as a shrinking bar, but only while the
 * vehicle carries the criminal tag. Particle hits subtract a damage value shared across the game.
 * At zero health it plays the impact effect and sound, then notifies the traffic generator and the
 * police game controller. Reset restores full health and shows the bar only for criminals.
 */
using UnityEngine;
using UnityEngine.UI;

public class CriminalDamageController: MonoBehaviour {
	public AudioClip crashSound;
	
	ParticleSystem impactEmmiter;
	AudioSource impactAudio;
	
	GameController gameController;
	PoliceGameController policeGameController;
	
	[HideInInspector]
	public Image healthBar;
	Vector3 healthScaleVector = new Vector3(1, 1, 1);
	public float health = 100;

	Color healthBarColor;

	/// <summary>
	/// Every particle hit deals this amount. It starts at 0, so hits do nothing until something
	/// assigns it.
	/// </summary>
	public static float SELECTED_WEAPON_DAMAGE_VALUE = 0;

	void Awake () {
		impactEmmiter = GameObject.Find("impactEmitter").GetComponent<ParticleSystem>();
		impactAudio = GameObject.Find("audio").GetComponent<AudioSource>();
		
		gameController = GameObject.Find("game").GetComponent<GameController>();
		policeGameController = GameObject.Find("game").GetComponent<PoliceGameController>();
		
		healthBar = this.transform.FindChild("Canvas/healthBar").GetComponent<Image>();
		// Keeps the starting colour so Reset can undo the red low-health tint.
		healthBarColor = healthBar.GetComponent<Image>().color;
	}
	
	void Update () {
		if (!IsCriminal()) {
			return;
		}
		// At 25 health the scale is 0.25. That is under 0.3, so the bar turns red, and the width
		// becomes a quarter of full.
		healthScaleVector.x = health / 100;
		if (healthScaleVector.x < 0.3f && healthBar.GetComponent<Image>().color != Color.red) {
			healthBar.GetComponent<Image>().color = Color.red;
		}
		healthBar.rectTransform.localScale = new Vector3(health / 100, 1, 1);
	}

	void OnParticleCollision(GameObject other) {
		if (IsCriminal()) {
			TakeDamage(SELECTED_WEAPON_DAMAGE_VALUE);
		}
	}
	
	public void TakeDamage(float amount) {
		health -= amount;
		// Runs on every hit that leaves health at or below zero, so further hits repeat the
		// effects and callbacks.
		if (health <= 0) {
			impactEmmiter.transform.position = this.transform.position;
			impactEmmiter.Emit(10);
			
			impactAudio.PlayOneShot(crashSound);
			
			gameController.trafficGenerator.onVehicleRemoved(this.transform.GetComponent<TrafficVehicleController>());
			policeGameController.OnCriminalDestroyed();
		}
	}
	
	public void Reset() {
		health = 100;
		healthBar.GetComponent<Image>().color = healthBarColor;

		if (IsCriminal()) {
			// The bar's parent canvas is shown or hidden as a whole, depending on the tag.
			healthBar.transform.parent.gameObject.SetActive(true);
		} else {
			healthBar.transform.parent.gameObject.SetActive(false);
		}
	}
		
	bool IsCriminal() {
		return tag == CriminalController.TAG;
	}
}
