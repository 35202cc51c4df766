using UnityEngine;

public class JoystickFloat : MonoBehaviour {
    /*Joystick prefab under main camera*/
    public Transform joystick;
    public Transform center;

    public bool isRotation; /*is object rotation?*/

    /*Just calculated radius of joystick*/
    private float joystickRadius;

    /*Plane where we undertake input of player*/
    private Plane plane;

    /*Frame count when Update function be called*/
    private int cntFrame;

    /*Frame count when center of joystick be dragging*/
    private int cntFramePressed;

    /*Just flag to check dragging or not */
    private bool isPressed;

    /*Just a cached variable, to keep it be in the scene*/
    private Transform mTrans;

    public bool Float;
    public Vector3 _VectorJoy;

    public Vector3 _CenterPosition;

    // Previous position (only need 2-dimensional)
    private Vector3 prevPos = Vector3.zero;

    void Awake() {
        mTrans = transform;
    }

    // Use this for initialization
    void Start() {
        /*Create a new plane for touch system*/
        plane = new Plane(transform.forward, transform.position);

        /*Check variables is valid*/
        if (joystick == null) {
            joystick = transform.FindChild("Joystick");
            if (joystick == null) {
                Debug.LogWarning("Child object Joystick is not found.");
            }
        }
        if (joystick != null && center == null) {
            center = joystick.FindChild("Center");
            if (center == null) {
                Debug.LogWarning("Child object Center is not found.");
            }
        }

        if (joystick != null) {
            /*Calculate radius of joystick*/
            joystickRadius = ((SphereCollider)joystick.collider).radius;
            /*Make sure joystick is turn off when player not touch joystick*/
            joystick.collider.enabled = false;

            if (Float) {
                joystick.gameObject.SetActive(false);
            }
        }
        /*Reset center of joystick*/
        center.localPosition = Vector3.zero;

        if (Float) {
            joystick.gameObject.SetActive(false);
        }

        isPressed = false;
    }

    // Update is called once per frame
    void Update() {
        ++cntFrame;

        // update position vars
        _CenterPosition = center.localPosition;
        // Center is kept within joystickRadius, so each axis stays in -1..1. With radius 50 and
        // center (25, 0, 0) this gives (0.5, 0, 0).
        _VectorJoy = _CenterPosition / joystickRadius;
    }

    // LateUpdate is called after all Update functions have been called
    void LateUpdate() {
        if (isPressed && (cntFramePressed < cntFrame)) {
            cntFramePressed = cntFrame;
        }
    }

    void OnPress(bool pressed) {
        /*Just check the joystick is visible*/
        if (joystick != null) {
            // First press only: a floating joystick jumps under the finger, so input starts from
            // zero wherever the touch lands.
            if (pressed && !isPressed) {
                prevPos = Vector3.zero;
                if (Float) {
                    /*Re-calculate position of joystick to input point*/
                    /*
                     * This action make center of joystick to be origin point
                     * Input point will appear under center of joystick 
                     * (no need this function if plane have model under)
                    */
                    CalcPositionJoystick();
                    joystick.gameObject.SetActive(true);
                }
                /*Reset position of center*/
                center.localPosition = Vector3.zero;
                isPressed = true;
            } else if (pressed && isPressed) {
                CalcPositionCenter();
            } else {
                // On release the center returns to the origin, so the next Update reports zero
                // input.
                center.localPosition = Vector3.zero;
                if (Float) {
                    joystick.gameObject.SetActive(false);
                }
                isPressed = false;
            }
        }
    }

    /*
     * Only work if isPressed true
    */
    void OnDrag(Vector2 delta) {
        prevPos = delta;
        if (center != null) {
            /*Follow with input*/
            CalcPositionCenter();
        }
    }

    /*
     * Just functions caculate position by using plane collider system
    */
    void CalcPositionJoystick() {
        // If the ray misses the input plane, the joystick keeps its current position.
        Ray ray = UICamera.currentCamera.ScreenPointToRay(UICamera.lastTouchPosition);
        float dis = 0;
        /*Initialize original vector*/
        Vector3 v3Pos = joystick.position;
        if (plane.Raycast(ray, out dis)) {
            v3Pos = ray.GetPoint(dis);
        }
        /*Re-calculate new postion*/
        joystick.localPosition = mTrans.InverseTransformPoint(v3Pos);
    }

    void CalcPositionCenter() {
        Ray ray = UICamera.currentCamera.ScreenPointToRay(UICamera.lastTouchPosition);
        float dis = 0;
        Vector3 v3Pos = center.position;
        if (plane.Raycast(ray, out dis)) {
            v3Pos = ray.GetPoint(dis);
        }

        // The center offset is measured in the joystick's space so it can be compared with its
        // radius.
        v3Pos = joystick.InverseTransformPoint(v3Pos);

        /*Clamp position, just not a center point be out of joystick*/
        if (v3Pos.magnitude > joystickRadius) {
            // An offset of (60, 80) with radius 50 becomes (30, 40): same direction, on the rim.
            v3Pos = v3Pos.normalized * joystickRadius;
        }
        center.localPosition = v3Pos;
    }
}
