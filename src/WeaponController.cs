/*
 * Passes input on to the WeaponScript at index selected: firing runs its Fire coroutine, while
 * aiming and animation requests go straight through. Start records the weapon box's rotation
 * pitched up and down by jumpAngle and, if setOnStart is set, switches on startWeapon.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using LeopotamGroup.Common;

public class WeaponController : MonoBehaviour {
	public int startWeapon;
	public int selected;

	public Transform weaponBox;
	public List<WeaponScript> weapons = new List<WeaponScript>();

	public bool setOnStart = true;
	// The selected weapon's aim, which running also ends; the crosshair hides itself by it.
	public bool aimed { get { return weapons[selected].aimed; } }

	public float jumpAngle = 18f;

	private Vector3 newRotUp;
	private Vector3 newRotDown;

	public void Start(){
		// The box's own Euler angles, pitched by jumpAngle up and down.
		Vector3 rot = weaponBox.localRotation.eulerAngles;
		newRotUp = new Vector3(rot.x - jumpAngle, rot.y, rot.z);
		newRotDown = new Vector3(rot.x + jumpAngle, rot.y, rot.z);
		if(setOnStart)
			SelectWeapon(startWeapon);
	}

	/// <summary>
	/// index must lie within weapons, or the list access throws; only the chosen weapon is switched
	/// on here.
	/// </summary>
	void    SelectWeapon(int index)
	{
		selected = index;
		weapons[index].SwitchStatus(true);
	}

	public void		InputFire()
	{
		// Fire runs as a coroutine owned by this controller, so it stops if this object is
		// deactivated.
		StartCoroutine(weapons[selected].Fire());
	}

	public IEnumerator Jump(){
		// Each Slerp moves only a deltaTime fraction of the way, about 1/60 at 60 fps, with 1.5
		// seconds between the up step and the down step.
		weaponBox.localRotation = Quaternion.Slerp(weaponBox.localRotation, Quaternion.Euler(newRotUp), 1f * Time.deltaTime);
		yield return new WaitForSeconds(1.5f);
		weaponBox.localRotation = Quaternion.Slerp(weaponBox.localRotation, Quaternion.Euler(newRotDown), 1f * Time.deltaTime);
	}

	public void AimWeapon(){
		weapons[selected].AimWeapon();
	}

	public void				RequireAnimation(string n)
	{
		weapons[selected].PlayAnimation(n);
	}
}
