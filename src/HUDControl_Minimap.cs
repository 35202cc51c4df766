/*
 * Each physics step places this object at the player's local X and Z, keeping its own height, and
 * points it straight down, turned to the player's yaw.
 */
using UnityEngine;

using LeopotamGroup.Common;

public class HUDControl_Minimap : MonoBehaviour {
	void FixedUpdate () {
		var ccTransform = PlayerManager.Instance.CachedTransform;
		transform.localPosition = new Vector3 (ccTransform.localPosition.x,
			transform.localPosition.y,
			ccTransform.localPosition.z);
		transform.localRotation = Quaternion.Euler (90, ccTransform.localRotation.eulerAngles.y, 0);
	}
}
