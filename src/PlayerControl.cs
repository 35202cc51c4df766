using UnityEngine;

/// <summary>
/// Routes NGUI touch events to the character motor and weapon. UICamera.lastHit tells which control
/// an event came from.
/// </summary>
public class PlayerControl : MonoBehaviour {
	
	public Transform Joystick,
					JumpButton, AimButton, FireButton, CrunchButton,
					MouseLook;
	
	public WeaponController wc;
	Transform player, head;
	Transform stick; // position of joystic
	CharacterMotor motor;
	Vector2 _deltaMove = Vector2.zero;
	public bool isJump = false, isJumping = false;
	
	public int TurnspeedX = 10, TurnspeedY = 10;
	public float MaxAngleX = 54, MinAngleX = -54;
	/// <summary>
	/// The touch that owns the joystick, or -1 when none. Drags from any other finger must not move
	/// the stick.
	/// </summary>
	int touchIDJoy = -1;
	
	void Start() {
		player = PlayerManager.Instance.CachedTransform;
		head = player.GetChild(0);
		motor = PlayerManager.Instance.CharacterMotor;
		stick = Joystick.GetChild(0);
	}
	
	/// <summary>
	/// Pressing the joystick claims it for that touch. Releasing it frees it and recentres the knob
	/// so movement stops.
	/// </summary>
	void OnPress(bool isDown) {
		if (isDown && UICamera.lastHit.transform == Joystick) {
			touchIDJoy = UICamera.currentTouchID;
		}
		
		if (!isDown && UICamera.lastHit.transform == Joystick) {
			touchIDJoy = -1;
			stick.localPosition = Vector3.zero;
			_deltaMove = Vector2.zero;
		}
	}
	
	void OnClick() {
		if (UICamera.lastHit.transform == AimButton) {
			wc.AimWeapon();
			return;
		}
		
		if (UICamera.lastHit.transform == FireButton) {
			wc.InputFire();
			return;
		}
		
		if (UICamera.lastHit.transform == JumpButton) {
			// FixedUpdate consumes this flag, so a tap that lands between physics steps still
			// reaches the motor once.
			isJump = true;
			if (motor.grounded) StartCoroutine(wc.Jump());
			return;
		}
	}
	
	void OnDrag(Vector2 delta) {
		if (UICamera.lastHit.transform == Joystick && touchIDJoy == UICamera.currentTouchID) {
			_deltaMove = delta;
			
			Vector3 tmp = new Vector3(
				stick.localPosition.x + 1.4f * delta.x,
				stick.localPosition.y + 1.4f * delta.y, 
				stick.localPosition.z);
			// The knob only moves while it stays within 100 units of centre (squared length under
			// 10000). A step past that is dropped, not clamped.
			if (tmp.sqrMagnitude < 10000) stick.localPosition = tmp;
			return;
		}
		
		if (UICamera.lastHit.transform == MouseLook) {
			// Yaw turns the whole body; pitch turns only the head.
			player.Rotate(Vector3.up, delta.x * TurnspeedY * Time.deltaTime);
			
			head.Rotate(Vector3.right, -delta.y * TurnspeedY * Time.deltaTime);
			Vector3 angles = head.localRotation.eulerAngles;
			// Euler angles come back in 0..360, so 350 becomes -10 before clamping. Without this,
			// looking down past 0 would snap to MaxAngleX.
			if (angles.x > 180) angles.x -= 360;
			angles.x = Mathf.Clamp(angles.x, MinAngleX, MaxAngleX);
			head.localRotation = Quaternion.Euler(angles);
			return;
		}
		
		// A drag on any other control drops joystick input.
		touchIDJoy = -1;
		stick.localPosition = Vector3.zero;
		_deltaMove = Vector2.zero;
	}
	
	/// <summary>
	/// inputJump is raised for exactly one physics step. isJumping stays set until the motor is
	/// grounded again.
	/// </summary>
	void FixedUpdate () {
		if (isJump) {
			motor.inputJump = true;
			isJump = false;
			isJumping = true;

		} else {
			
			if (motor.grounded) {
				motor.inputJump = false;
				isJumping = false;
			} else {
				motor.inputJump = false;
			}
			
		}
	}
	
	void Update () {
		Vector3 directionVector = new Vector3(_deltaMove.x, 0, _deltaMove.y);
		if (directionVector != Vector3.zero) {
			// Get the length of the directon vector and then normalize it
			// Dividing by the length is cheaper than normalizing when we already have the length anyway
			float directionLength = directionVector.magnitude;
			directionVector = directionVector / directionLength;
			
			// Make sure the length is no bigger than 1
			directionLength = Mathf.Min(1, directionLength);
			
			// Make the input vector more sensitive towards the extremes and less sensitive in the middle
			// This makes it easier to control slow speeds when using analog sticks
			directionLength = directionLength * directionLength;
			
			// Multiply the normalized direction vector by the modified length
			directionVector = directionVector * directionLength;
		}
		
		// The stick vector is local, so rotating it by the body's yaw makes stick-forward follow
		// where the player faces.
		motor.inputMoveDirection = player.rotation * directionVector;
	}
}
