// Stand-in for the CharacterMotor script of Unity's standard assets: walks by inputMoveDirection
// and jumps under gravity back to its take-off height. No collisions.
using System;
using UnityEngine;

public class CharacterMotor : MonoBehaviour {
	public Vector3 inputMoveDirection = Vector3.zero;
	public bool inputJump = false;
	public bool grounded = true;
	public bool isJump = false;
	public CharacterMotorMovement movement = new CharacterMotorMovement();

	// Height the jump started from; the motor lands back on it.
	float takeOffHeight;

	void FixedUpdate() {
		Vector3 direction = inputMoveDirection;
		// Longer input is cut to length 1, so the speed never exceeds maxForwardSpeed.
		if (direction.sqrMagnitude > 1f)
			direction = direction.normalized;
		Vector3 velocity = direction * movement.maxForwardSpeed;
		velocity.y = grounded ? 0f : movement.velocity.y;

		if (inputJump && grounded) {
			isJump = true;
			grounded = false;
			velocity.y = movement.jumpSpeed;
			takeOffHeight = transform.position.y;
		}
		if (!grounded)
			velocity.y -= movement.gravity * Time.deltaTime;

		Vector3 position = transform.position + velocity * Time.deltaTime;
		if (!grounded && velocity.y < 0f && position.y <= takeOffHeight) {
			position.y = takeOffHeight;
			velocity.y = 0f;
			grounded = true;
			isJump = false;
		}
		transform.position = position;
		// Standing still leaves exactly zero, which the weapon reads as not moving.
		movement.velocity = velocity;
	}
}

[Serializable]
public class CharacterMotorMovement {
	public float maxForwardSpeed = 3f;
	public float gravity = 20f;
	// Rises about 0.9 m under the default gravity.
	public float jumpSpeed = 6f;

	[NonSerialized]
	public Vector3 velocity;
}
