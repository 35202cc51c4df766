using UnityEngine;

[AddComponentMenu("Character/FPS Input Controller")]
[RequireComponent(typeof (CharacterMotor))]
public class CharacterTouches : MonoBehaviour {

    public JoystickFloat Joystic;

    CharacterMotor motor;

    public Transform Head;
    public Transform Plechi;

    Vector3 directionVector; 

    public float MaxAngleX = 30f;
    public float MinAngleX = -30f;
    public Vector2 RotateSpeed = Vector2.one * 20f;
    /// <summary>
    /// Touch zone in screen pixels, origin bottom-left: x from 25% to 100% of width, y from 0 to
    /// 70% of height. On 1920x1080 that is x 480..1920, y 0..756. Set in Start, once the screen
    /// has its size.
    /// </summary>
    Rect _MoveJoyZone;

    public bool CanMove = true;

    public bool til = true;

    [System.Serializable]
    public class Tilt {
        public Vector3 calibrate;
        public float maxTilt = 50f;
        public float sensitivity = 0.1f;
        public float maxTiltTurnLean = 50f;
        public Vector3 euler = Vector3.zero;
        public Vector3 eulerPlayer = Vector3.zero;
    }

    public Tilt tilt = new Tilt();
    public float tiltTurnSpeed = 40f;


    void Start() {
        motor = GetComponent<CharacterMotor>();
        _MoveJoyZone = new Rect(Screen.width * 0.25f, 0f, Screen.width * 0.75f, Screen.height * 0.7f);

        if (Head == null) {
            Debug.LogError("HEAD not initialized");
        }
    }

    void Update() {

        if (CanMove) {
            // The joystick's y axis drives forward movement, so it maps to z here.
            directionVector = new Vector3(Joystic._VectorJoy.x, 0, Joystic._VectorJoy.y);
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

            // Every touch inside the zone turns the body, so two fingers there add their turns
            // together.
            foreach (Touch touch in Input.touches) {
                if (_MoveJoyZone.Contains(touch.position)) {
                    transform.Rotate(Vector3.up, touch.deltaPosition.x * RotateSpeed.x * Time.deltaTime);
                    Head.Rotate(Vector3.right, -touch.deltaPosition.y * RotateSpeed.y * Time.deltaTime, Space.Self);
                    Plechi.Rotate(Vector3.right, -touch.deltaPosition.y * RotateSpeed.y * Time.deltaTime, Space.Self);

                    Vector3 angles = Head.transform.localRotation.eulerAngles;
                    // eulerAngles gives 0..360, so 350 becomes -10 before the clamp; otherwise a
                    // slight upward look would snap to MaxAngleX.
                    if (angles.x > 180) {
                        angles.x = angles.x - 360;
                    }
                    angles.x = Mathf.Clamp(angles.x, MinAngleX, MaxAngleX);
                    Head.transform.localRotation = Quaternion.Euler(angles);
                    // Shoulders take the head's clamped angle so both stay in step within the
                    // limits.
                    Plechi.transform.localRotation = Quaternion.Euler(angles);
                }
            }

            if (til) {
                // Readings are relative to the calibrated rest pose; only the x component turns
                // the player.
                Vector3 accelerometer = Input.acceleration - tilt.calibrate;

                transform.Rotate(0, accelerometer[0] * tiltTurnSpeed * Time.deltaTime, 0);
            }            

        } else {
            directionVector = Vector3.zero;
        }

        // Local input is turned by the player's yaw into world space; it is zero while CanMove is
        // false.
        motor.inputMoveDirection = transform.rotation * directionVector;
    }

    void TiltCalibrate() {
        tilt.calibrate = Input.acceleration;
    }

    void TildSlider(float value) {
        // Slider value 0.5 gives 180.
        tiltTurnSpeed = value * 360f;
    }

    void RotateSpeed_X(float value) {
        // Slider value 0.5 gives 20, the default speed.
        RotateSpeed.x = value * 40f;
    }

    void RotateSpeed_Y(float value) {
        RotateSpeed.y = value * 40f;
    }

}
