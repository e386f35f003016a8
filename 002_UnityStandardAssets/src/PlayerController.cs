/*
 * Drives the player object from cross-platform input each frame: the movement axes slide it and
 * turn the battle platform, and the look axes aim the weapon platform and raise the static start
 * and stop fire events. OnEnable does setup only when the root's name begins with "Player". It
 * renames the root, caches child transforms and stats, and subscribes to ammo, weapon change,
 * bonus and repair events. OnDisable removes those subscriptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class PlayerController : MonoBehaviour {
	public delegate void startFireAction();
	public delegate void stopFireAction();
	public static event startFireAction OnStartFire;
	public static event stopFireAction OnStopFire;
	public float playerSpeed = 5.0f;

	private Vector3 lookDirection;
	private float direction_x;
	private float direction_z;
	private float look_x;
	private float look_z;
	private bool moving;
	/// <summary>
	/// Tracks whether OnStartFire was raised without a matching OnStopFire, so each event fires
	/// once per crossing of the threshold.
	/// </summary>
	private bool shooting;
	private Transform weaponPlatform;
	private Transform battlePlatform;
	private Transform bonusField;
	private CharacterStats characterStats;

	void Update () {
		Moving ();
		Turning ();
		Shooting ();
	}

	void Moving(){
		direction_x = CrossPlatformInputManager.GetAxisRaw ("Horizontal");
		direction_z = CrossPlatformInputManager.GetAxisRaw ("Vertical");
		if(direction_x != 0 || direction_z != 0){
			moving = true;
		} else
			moving = false;
		var currentPosition = gameObject.transform.position;
		var dirVector = new Vector3(direction_x, 0, direction_z);
		var targetPosition = currentPosition + dirVector.normalized;
		// With full input, a speed of 5 and a 0.02 s frame, t is 0.1, so the object moves a tenth
		// of the way toward a point one unit away; with no input the target equals the current
		// position.
		transform.position = Vector3.Lerp (currentPosition, targetPosition, Time.deltaTime * playerSpeed);
		// Turns toward the input direction at twice the movement rate.
		battlePlatform.forward = Vector3.Lerp (battlePlatform.forward, dirVector.normalized, Time.deltaTime * playerSpeed * 2);
	}

	//Movement Turning
	void Turning(){
		// The weapon follows movement only while exactly one touch is down.
		if (Input.touchCount == 1 && moving) {
		Vector3 lookDirection = new Vector3(direction_x, 0, direction_z);
			if (direction_x != 0 || direction_z != 0) {
				weaponPlatform.rotation = Quaternion.FromToRotation (Vector3.forward, lookDirection);
			}
		}
	}

	//Aiming
	void Shooting(){
		look_x = CrossPlatformInputManager.GetAxisRaw ("HorizontalLook");
		look_z = CrossPlatformInputManager.GetAxisRaw ("VerticalLook");
		if (look_x !=0 || look_z !=0 ) {
			// A near-zero horizontal look value becomes 0.01, so the aim vector keeps a small
			// positive x.
			if (Mathf.Abs (look_x) < 0.01f) look_x = 0.01f;
			// Aim turns only when either axis passes a 0.1 dead zone.
			if (Mathf.Abs (look_x) >= 0.1f || Mathf.Abs (look_z) >= 0.1f) {
				var lookDirectionVec3 = new Vector3 (look_x, 0, look_z);
				weaponPlatform.rotation = Quaternion.FromToRotation (Vector3.forward, lookDirectionVec3);
			}

		// This is the stick magnitude; for example, (0.6, 0.6) gives about 0.85, which starts
		// fire.
		if (Mathf.Pow (Mathf.Pow (look_x, 2) + Mathf.Pow (look_z, 2), 0.5f) >= 0.8f) {
				if (!shooting && OnStartFire != null) {
					shooting = true;
					OnStartFire ();
				}
			} else {
				if (shooting && OnStopFire != null) {
					shooting = false;
					OnStopFire ();
				}
			}
		} else {
			if (shooting && OnStopFire != null) {
				shooting = false;
				OnStopFire ();
			}
		}
	}

	IEnumerator weaponChangeCooldown(){
		yield return new WaitForSeconds (0);
		WeaponChange (1); //Player is always starting with W1
		shooting = false;
	}

	void outOfAmmo(){
		StartCoroutine(weaponChangeCooldown());
	}

	//Bonus pickup System
	public void RecieveAmmoPack(){
		foreach(Transform weapon in weaponPlatform){
			if(weapon.name.StartsWith("Weapon_") && weapon.GetComponent<Shooter>()){
				weapon.GetComponent<Shooter>().recieveBonusAmmo();
			}
		}

		if(bonusField != null){
			bonusField.gameObject.SetActive(false);
			bonusField.gameObject.SetActive(true);
		}
		characterStats.visualiseBonus();
	}

	//Bonus pickup System
	public void Repair(){
		characterStats.Repair();

		if(bonusField != null){
			bonusField.gameObject.SetActive(false);
			bonusField.gameObject.SetActive(true);
		}
		characterStats.visualiseBonus();
	}

	public void WeaponChange(int weaponNum){
		foreach(Transform weapon in weaponPlatform){
			if (weapon.name.StartsWith ("Weapon_") && weapon.gameObject.activeSelf) {
				weapon.gameObject.SetActive(false);
			}
			// This runs after the deactivation above, so the requested weapon is switched back on
			// and fires at once even if it was already active; for example, 2 matches "Weapon_2".
			if (weapon.name == "Weapon_" + weaponNum && !weapon.gameObject.activeSelf) {
				weapon.gameObject.SetActive (true);
				weapon.gameObject.GetComponent<Shooter>().InstantFire();
			}
		}
	}

	//Subscription on preper delegates for given Player Object
	void OnEnable(){
		if (transform.root.gameObject.name.StartsWith("Player")) {
			transform.root.gameObject.name = "Player";
			bonusField = transform.FindChild ("BonusField");
			weaponPlatform = transform.FindChild ("WeaponPlatform");
			battlePlatform = transform.FindChild ("BattlePlatform");
			characterStats = transform.root.GetComponent<CharacterStats> ();
			Shooter.OnOutOfAmmo += outOfAmmo;
			ButtonsListener.WeaponChangeEvent += WeaponChange;
			GameManager.OnRecieveBonus += RecieveAmmoPack;
			GameManager.OnRepair += Repair;

			// Every weapon is switched on first; the coroutine then keeps only weapon 1 active.
			foreach (Transform weapon in weaponPlatform) {
				shooting = false;
				if (weapon.name.StartsWith ("Weapon_")) {
					weapon.gameObject.SetActive(true);
				}
			}
			StartCoroutine (weaponChangeCooldown());
		}
	}

	//Unsubscription on preper delegates for given Player Object
	void OnDisable(){
		// Matches the name that OnEnable assigned, so only a player that went through setup
		// unsubscribes.
		if (transform.root.gameObject.name == "Player") {
			Shooter.OnOutOfAmmo -= outOfAmmo;
			ButtonsListener.WeaponChangeEvent -= WeaponChange;
			GameManager.OnRecieveBonus -= RecieveAmmoPack;
			GameManager.OnRepair -= Repair;
		}
	}
}
