/*
 * Each frame copies the target's local position, and its local rotation through Euler angles, onto
 * this object, each part switched by its own flag. Both are local values, so the two objects match
 * in world space only when their parents are aligned.
 */
using UnityEngine;

public class TransformKopir : MonoBehaviour {
	public Transform target;
	
	public bool _Position = true;
	public bool _Rotation = true;
	
	void Start () {
	}
	
	void Update () {
		if (_Position) {
			transform.localPosition = new Vector3 (target.localPosition.x,
			                                       target.localPosition.y, 
			                                       target.localPosition.z);
		}
		if (_Rotation) {
			transform.localRotation = Quaternion.Euler (target.localRotation.eulerAngles.x,
			                                            target.localRotation.eulerAngles.y,
			                                            target.localRotation.eulerAngles.z);
		}
	}
}
