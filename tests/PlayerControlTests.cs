/*
 * Checks how touches, tilt and the jump button move the player: walking along the facing, turning
 * the body, pitching head and shoulders within limits, then jumping and landing. Two setups are
 * used: Rig from RigTest, and Walker, which adds a floating joystick and CharacterTouches to a
 * plain player. Each touch is fed for one frame, then time runs and position, yaw or local pitch
 * in degrees is read.
 */
using UnityEngine;
using Xunit;

public class PlayerControlTests : RigTest
{
	/// <summary>
	/// Euler angles read back in [0, 360), so a turn below zero shows near 360.
	/// </summary>
	static float Yaw() { return P.transform.rotation.eulerAngles.y; }

	[Fact]
	public void Joystick_DragMovesPlayerWhereItFaces()
	{
		Rig();
		// At 90 degrees of yaw, forward is +x.
		P.transform.rotation = Quaternion.Euler(0, 90, 0);
		Walk();
		Transform stick = PC.Joystick.GetChild(0);
		Near(70f, stick.localPosition.y);
		Touch(Joy, TouchPhase.Moved, new Vector2(0, 30));
		Near(70f, stick.localPosition.y);
		Application.RunFor(1f);
		Vector3 p = P.transform.position;
		// A forward drag moves the player along +x only.
		Assert.True(p.x > 0.09f && Mathf.Abs(p.z) < 0.001f);
		Touch(Joy, TouchPhase.Ended);
		Application.RunFor(0.5f);
		// Release returns the stick to its centre and stops the player.
		Assert.Equal(Vector3.zero, stick.localPosition);
		Assert.Equal(0f, P.GetCurrentSpeed());
	}

	[Fact]
	public void MouseLook_TurnsBodyAndClampsHeadPitch()
	{
		Rig();
		Transform head = P.transform.GetChild(0);
		Touch(Look, TouchPhase.Began);
		for (int i = 0; i < 4; i++) Touch(Look, TouchPhase.Moved, new Vector2(20, -100));
		// Four drags of 20 pixels turn the body 16 degrees, 0.2 per pixel, while the downward
		// drags stop the head at 54.
		Near(16f, Yaw());
		Near(54f, head.localRotation.eulerAngles.x);
		for (int i = 0; i < 8; i++) Touch(Look, TouchPhase.Moved, new Vector2(0, 100));
		// The upward drags stop it at 306, that is -54, and leave yaw alone.
		Near(306f, head.localRotation.eulerAngles.x);
		Near(16f, Yaw());
	}

	[Fact]
	public void JumpButton_JumpsAndLands()
	{
		Rig();
		Tap(JumpB);
		Application.RunFor(0.1f);
		Assert.True(PC.isJumping && P.IsJumping());
		// Airborne 0.1 s after the tap; within another second it is back at y 0.
		Assert.True(P.transform.position.y > 0.3f);
		Application.RunFor(1f);
		Assert.False(PC.isJumping || P.IsJumping());
		Assert.Equal(0f, P.transform.position.y);
	}

	// Player with CharacterTouches and a floating JoystickFloat at the left of the screen.
	static CharacterTouches Walker(out JoystickFloat joy)
	{
		// P is set here, since Walker builds its own player and does not call Rig.
		P = Player(Vector3.zero);
		HudCamera();
		joy = Add<JoystickFloat>("JoyArea", j => {
			j.Float = true;
			// The joystick area sits 10 units out on the HUD camera's ray through screen point
			// (150, 360).
			j.transform.position = HudCam.ScreenPointToRay(new Vector2(150, 360)).GetPoint(10);
			j.gameObject.AddComponent<BoxCollider>().size = new Vector3(4, 12, 0.01f);
			j.gameObject.layer = Hud;
			var s = new GameObject("Joystick").AddComponent<SphereCollider>();
			s.radius = 1f;
			s.transform.parent = j.transform;
			new GameObject("Center").transform.parent = s.transform;
		});
		Transform plechi = new GameObject("Plechi").transform;
		plechi.parent = P.transform;
		var ct = P.gameObject.AddComponent<CharacterTouches>();
		ct.Joystic = joy;
		ct.Head = P.transform.GetChild(0);
		ct.Plechi = plechi;
		return ct;
	}

	[Fact]
	public void FloatingJoystick_AppearsUnderFingerAndDragMovesPlayer()
	{
		JoystickFloat joy;
		Walker(out joy);
		Application.RunFrame();
		Assert.False(joy.joystick.gameObject.activeSelf);
		Touch(new Vector2(150, 200), TouchPhase.Began);
		Assert.True(joy.joystick.gameObject.activeSelf);
		Ray ray = HudCam.ScreenPointToRay(new Vector2(150, 200));
		// The joystick appears on the HUD camera's ray through the touch point: its offset from
		// the ray origin is parallel to the ray.
		Near(0f, Vector3.Cross(ray.direction, joy.joystick.position - ray.origin).magnitude, 0.01f);
		Vector3 start = joy.joystick.position;
		Touch(new Vector2(180, 200), TouchPhase.Moved, new Vector2(30, 0));
		// A 30-pixel drag moves the centre only part of the way toward the radius of 1.
		Assert.True(joy.center.localPosition.x > 0.2f && joy.center.localPosition.x < 1f);
		Application.RunFor(1f);
		Assert.True(P.transform.position.x > 0.2f && Mathf.Abs(P.transform.position.z) < 0.01f);
		// The base stays where the finger first landed while the player walks.
		Assert.Equal(start, joy.joystick.position);
		Touch(new Vector2(300, 200), TouchPhase.Moved, new Vector2(120, 0));
		// A drag far past the radius clamps the joystick vector to length 1.
		Near(1f, joy._VectorJoy.magnitude, 0.01f);
		Touch(new Vector2(300, 200), TouchPhase.Ended);
		Application.RunFor(0.2f);
		Assert.False(joy.joystick.gameObject.activeSelf);
		Assert.Equal(Vector3.zero, joy._VectorJoy);
		Assert.Equal(0f, P.GetCurrentSpeed());
	}

	// Touches in the zone (right 3/4, lower 70%) turn the body and pitch head and shoulders within limits.
	[Fact]
	public void TouchZone_TurnsBodyAndClampsHeadAndShoulders()
	{
		JoystickFloat joy;
		CharacterTouches ct = Walker(out joy);
		for (int i = 0; i < 3; i++) Touch(new Vector2(800, 300), TouchPhase.Moved, new Vector2(25, -40));
		// Three drags of (25, -40) bring yaw, head and shoulders to 30 degrees.
		Near(30f, Yaw());
		Near(30f, ct.Head.localRotation.eulerAngles.x);
		Near(30f, ct.Plechi.localRotation.eulerAngles.x);
		// One touch left of the zone and one above it change nothing.
		Touch(new Vector2(100, 300), TouchPhase.Moved, new Vector2(25, 40));
		Touch(new Vector2(800, 600), TouchPhase.Moved, new Vector2(25, 40));
		Near(30f, Yaw());
		Touch(new Vector2(800, 300), TouchPhase.Moved, new Vector2(0, 200));
		// The 200-pixel drag back stops head and shoulders at 330, that is -30.
		Near(330f, ct.Head.localRotation.eulerAngles.x);
		Near(330f, ct.Plechi.localRotation.eulerAngles.x);
	}

	[Fact]
	public void Tilt_TurnsByCalibratedAccelerationAtSliderSpeeds()
	{
		JoystickFloat joy;
		CharacterTouches ct = Walker(out joy);
		// The screen takes its size after the scene is built; the touch zone follows it.
		Screen.SetResolution(1920, 1080, true);
		Input.SetAcceleration(new Vector3(0.5f, 0.3f, -0.8f));
		Application.RunFor(1f);
		// A held tilt turns the player 20 degrees in a second.
		Near(20f, Yaw(), 0.2f);
		ct.SendMessage("TiltCalibrate");
		Application.RunFor(1f);
		// Calibrating takes the current tilt as rest, so the same tilt turns no further.
		Near(20f, Yaw(), 0.2f);
		ct.SendMessage("TildSlider", 0.5f);
		Input.SetAcceleration(new Vector3(0.6f, 0.3f, -0.8f));
		Application.RunFor(1f);
		// With the slider at 0.5, tilting 0.1 further on x adds 18 degrees in a second.
		Near(38f, Yaw(), 0.3f);
		ct.SendMessage("TiltCalibrate");
		ct.SendMessage("RotateSpeed_X", 0.25f);
		ct.SendMessage("RotateSpeed_Y", 0.125f);
		// x 1900 is past the 1280-pixel width the scene was built with; at the lowered speeds a
		// 10-pixel drag gives 2 degrees of yaw and 1 of pitch.
		Touch(new Vector2(1900, 300), TouchPhase.Moved, new Vector2(10, -10));
		Near(40f, Yaw(), 0.3f);
		Near(1f, ct.Head.localRotation.eulerAngles.x);
	}
}
