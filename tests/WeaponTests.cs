/*
 * Weapon tests build a player rig with a head camera and a weapon camera. A WeaponController holds
 * one WeaponScript that has stub clips and sounds. There is also a crosshair and a PlayerControl
 * whose joystick and buttons are box colliders on a HUD layer that a UICamera hits. Each test
 * calls Rig first, which sets the static fields the tests then read; every call to Rig overwrites
 * them. Touches at the fixed screen points of the controls then drive firing, aiming, walking and
 * jumping between frames. The tests check bullets, clips, field of view, holes, hulls and
 * crosshair bars.
 */
using GalnoLor;
using UnityEngine;
using Xunit;

// The kordon player: head camera, WeaponBox with one weapon, crosshair, HUD controls hit by a UICamera.
public abstract class RigTest : SceneTest
{
	/// <summary>
	/// This is the layer of the HUD controls. The UICamera takes events only on this layer, and
	/// shots skip it.
	/// </summary>
	protected const int Hud = 5;
	/// <summary>
	/// Screen points of the controls. Control puts each collider where the HUD camera's ray through
	/// that point is 10 m out.
	/// </summary>
	protected static readonly Vector2 Joy = new Vector2(150, 150), JumpB = new Vector2(1150, 150), AimB = new Vector2(1150, 350),
		FireB = new Vector2(1150, 550), CrunchB = new Vector2(950, 100), Look = new Vector2(700, 600);
	protected static PlayerManager P;
	protected static WeaponController C;
	protected static WeaponScript W;
	protected static PlayerControl PC;
	protected static Camera Main, WCam, HudCam;

	protected static void Near(float e, float a, float tol = 0.1f) { Assert.InRange(a, e - tol, e + tol); }

	protected static Camera HudCamera()
	{
		HudCam = Add<Camera>("HUD", c => c.transform.position = new Vector3(0, 500, 0));
		HudCam.gameObject.AddComponent<UICamera>().eventReceiverMask = 1 << Hud;
		// Rig sets this to the new PlayerControl once that control exists.
		UICamera.genericEventHandler = null;
		return HudCam;
	}

	protected static Transform Control(string n, Vector2 at, Vector3 size)
	{
		var b = new GameObject(n).AddComponent<BoxCollider>();
		b.gameObject.layer = Hud;
		b.size = size;
		// Placing the collider on the camera's ray makes a touch at that screen point hit it.
		b.transform.position = HudCam.ScreenPointToRay(at).GetPoint(10);
		return b.transform;
	}

	static AnimationClip Clip(string n, float len, WrapMode m = WrapMode.Once) { return new AnimationClip { name = n, length = len, wrapMode = m }; }

	static AudioSource Sound(GameObject go, string n)
	{
		var s = go.AddComponent<AudioSource>();
		s.clip = AudioClip.Create(n, 22050, 1, 44100, false, false);
		return s;
	}

	static GameObject Prefab(string n)
	{
		var go = new GameObject(n);
		go.MakePrefab();
		return go;
	}

	protected static void Rig()
	{
		P = Player(Vector3.zero);
		// The low forward speed means walking barely moves the player.
		P.CharacterMotor.movement.maxForwardSpeed = 0.1f;
		// The first child of the player is used as the head with the main camera. The weapon
		// camera and WeaponBox hang from it.
		Transform head = P.transform.GetChild(0);
		Main = head.GetComponent<Camera>();
		WCam = Add<Camera>("WeaponCamera", c => c.fieldOfView = 50f, head);
		C = Add<WeaponController>("WeaponBox", c => c.weaponBox = c.transform, head);
		SmartCrosshair x = Add<SmartCrosshair>("Crosshair", s => s.wc = C);
		W = Add<WeaponScript>("PM", w => {
			GameObject go = w.gameObject;
			w.root = go.AddComponent<Animation>();
			// The tests wait on these lengths, such as the 0.5 s draw, the 0.3 s fire and the 2.2
			// s reload.
			w.draw = Clip("draw", 0.5f); w.reload = Clip("reload", 2.2f); w.fire = Clip("fire", 0.3f);
			w.idle = Clip("idle", 1f, WrapMode.Loop); w.hide = Clip("hide", 0.5f); w.run = Clip("run", 1f, WrapMode.Loop);
			w.drawSound = Sound(go, "draw"); w.reloadSound = Sound(go, "reload");
			w.fireSound = Sound(go, "fire"); w.emptySound = Sound(go, "empty");
			w.muzzleFlash = Add<MeshRenderer>("Flash", r => r.enabled = false, w.transform);
			w.mainCamera = Main; w.weaponCamera = WCam; w.crosshair = x;
			// Shots are expected to spawn copies of these prefabs named Hull(Clone) and
			// Hole(Clone).
			w.emptyHull = Prefab("Hull").AddComponent<Rigidbody>();
			w.hullPosition = w.transform;
			w.woodImpact = Prefab("Hole");
			// Shots can hit every layer except the HUD.
			w.shotMask = ~(1 << Hud);
			w.baseHitPower = 20;
			w.aimPos = new Vector3(0, -0.1f, 0.3f);
		}, C.transform);
		C.weapons.Add(W);
		HudCamera();
		PC = Add<PlayerControl>("Controls", p => {
			Vector3 one = Vector3.one;
			p.wc = C;
			p.Joystick = Control("Joystick", Joy, one);
			Transform stick = new GameObject("stick").transform;
			stick.parent = p.Joystick;
			stick.localPosition = Vector3.zero;
			p.JumpButton = Control("Jump", JumpB, one); p.AimButton = Control("Aim", AimB, one);
			p.FireButton = Control("Fire", FireB, one); p.CrunchButton = Control("Crunch", CrunchB, one);
			p.MouseLook = Control("MouseLook", Look, one);
		});
		// The touch events from the UICamera go to PlayerControl.
		UICamera.genericEventHandler = PC.gameObject;
	}

	protected static void Tap(Vector2 at, int finger)
	{
		// Began and Ended at the same point make a tap with no drag.
		Touch(at, TouchPhase.Began, default(Vector2), finger);
		Touch(at, TouchPhase.Ended, default(Vector2), finger);
	}

	// Presses the joystick and pushes the stick forward; the player keeps walking until release.
	protected static void Walk()
	{
		Touch(Joy, TouchPhase.Began);
		// A 50-pixel drag up from the joystick centre.
		Touch(Joy, TouchPhase.Moved, new Vector2(0, 50));
	}

	protected static BoxCollider Box(string n, Vector3 at, Vector3 size)
	{
		var b = new GameObject(n).AddComponent<BoxCollider>();
		b.transform.position = at;
		b.size = size;
		return b;
	}

	// Spread of the crosshair bars from the screen centre (the left bar's offset).
	protected static float Spread()
	{
		Assert.Equal(4, GUI.boxes.Count);
		// Returns the screen centre plus 10, minus the left bar's x. A left bar at width/2 - 42
		// gives 52, the resting spread checked later.
		return Screen.width / 2 + 10 - GUI.boxes[1].x;
	}
}

public class WeaponTests : RigTest
{
	[Fact]
	public void FireButton_HitsDogAndCreditsPlayer()
	{
		Rig();
		HeightMap();
		new GameObject("KordonOriginal");
		// The dog stands 10 m straight ahead. The box tagged Agent at y 1.7 in front of it is what
		// the shot hits.
		Agent dog = Data.Instance.CreateNewAgent(AgentTypes.DogNormal, new Vector3(0, 0, 10), null);
		dog.health = 10;
		Box(dog.id + "_SpineCollider", new Vector3(0, 1.7f, 10), new Vector3(2, 2, 1)).tag = "Agent";
		// Counts deaths of DogNormal agents toward a target of one. Disposed in finally.
		var kills = new QP_NumAgentsDead(new[] { (ushort)AgentTypes.DogNormal }, 1);
		try
		{
			// Waits out the 0.5 s draw clip before firing.
			Application.RunFor(0.5f);
			Tap(FireB);
			Assert.True(kills.IsTrue());
			Assert.Equal(0, dog.health);
			Assert.True(dog.dieing);
			// A hit on an agent leaves a hull but no hole.
			Assert.Null(GameObject.Find("Hole(Clone)"));
			Assert.NotNull(GameObject.Find("Hull(Clone)").GetComponent<Rigidbody>());
			Assert.True(W.muzzleFlash.enabled && W.fireSound.isPlaying && W.root.IsPlaying("fire"));
			Application.RunFor(0.1f);
			Assert.False(W.muzzleFlash.enabled);
			// One shot takes the clip down to 11, from the 12 it holds after a reload.
			Assert.Equal(11, W.bullets);
		}
		finally { kills.Dispose(); }
	}

	// An untagged hit gets a hole parented to it; the last bullet with no clips left clicks empty.
	[Fact]
	public void FireButton_WallGetsHoleAndEmptyGunClicks()
	{
		Rig();
		// One bullet and no reserve, so the second tap finds the gun empty.
		W.bullets = 1;
		W.clips = 0;
		BoxCollider wall = Box("Wall", new Vector3(0, 1.7f, 5), new Vector3(6, 6, 0.2f));
		Tap(FireB);
		Transform hole = GameObject.Find("Hole(Clone)").transform;
		Assert.Equal(wall.transform, hole.parent);
		// The near face of the wall is at z 4.9: 5 minus half of its 0.2 thickness. The hole faces
		// the shooter, with its up axis along -z.
		Near(4.9f, hole.position.z, 0.01f);
		Near(-1f, (hole.rotation * Vector3.up).z, 0.01f);
		Application.RunFor(1.5f);
		Assert.Equal(0, W.bullets);
		Assert.False(W.emptySound.isPlaying);
		Tap(FireB);
		Assert.True(W.emptySound.isPlaying);
		Assert.False(W.fireSound.isPlaying);
		// The empty click leaves no second hole.
		Assert.Equal(1, wall.transform.childCount);
	}

	// A shot waits out fireDelay, and no shot goes off while walking or jumping.
	[Fact]
	public void FireButton_HeldBackByFireDelayWalkingAndJumping()
	{
		Rig();
		Application.RunFrame();
		Tap(FireB);
		Application.RunFor(0.4f);
		Tap(FireB);
		Application.RunFor(0.6f);
		// Only one of the two taps 0.4 s apart fires, leaving 11.
		Assert.Equal(11, W.bullets);
		Walk();
		Application.RunFor(0.2f);
		// Fire is tapped with finger 1 while finger 0 still holds the joystick. Then the stick is
		// let go and jump is tapped. Neither tap fires.
		Tap(FireB, 1);
		Touch(Joy, TouchPhase.Ended);
		Tap(JumpB);
		Application.RunFor(0.1f);
		Tap(FireB);
		Application.RunFor(0.5f);
		Assert.Equal(11, W.bullets);
		Application.RunFor(1f);
		Tap(FireB);
		Application.RunFor(0.2f);
		// A second later a tap fires again, taking 11 down to 10.
		Assert.Equal(10, W.bullets);
	}

	[Fact]
	public void Reload_EmptyClipRefillsFromReserveThenPartialLastClip()
	{
		Rig();
		W.bullets = 1;
		// Clips acts as a count of reserve rounds here. Firing the last bullet starts a reload,
		// and 14 minus a full 12-round clip leaves 2.
		W.clips = 14;
		Tap(FireB);
		Application.RunFor(0.2f);
		Assert.Equal(0, W.bullets);
		Assert.Equal(2, W.clips);
		Assert.True(W.root.IsPlaying("reload") && W.reloadSound.isPlaying);
		Application.RunFor(0.8f);
		// A tap during the 2.2 s reload does not fire. Once the reload ends, the clip holds 12.
		Tap(FireB);
		Application.RunFor(1.5f);
		Assert.Equal(12, W.bullets);
		W.bullets = 1;
		Tap(FireB);
		Application.RunFor(2.6f);
		// Only the last 2 reserve rounds can be loaded, so this partial clip holds 2.
		Assert.Equal(2, W.bullets);
		Assert.Equal(0, W.clips);
	}

	[Fact]
	public void AimButton_ZoomsBothCamerasAndBackToTheirOwnFov()
	{
		Rig();
		Tap(AimB);
		Application.RunFor(0.5f);
		Assert.True(C.aimed && W.aimed);
		// Aiming narrows each camera by 10 degrees, main 60 to 50 and weapon 50 to 40, and moves
		// the weapon forward and down toward aimPos.
		Assert.Equal(50f, Main.fieldOfView);
		Assert.Equal(40f, WCam.fieldOfView);
		Vector3 aimedPose = W.transform.localPosition;
		Assert.True(aimedPose.z > 0.02f && aimedPose.y < 0f);
		Tap(AimB);
		Application.RunFor(0.5f);
		Assert.False(C.aimed || W.aimed);
		Assert.Equal(60f, Main.fieldOfView);
		// Letting go of aim returns each camera to its own starting value.
		Assert.Equal(50f, WCam.fieldOfView);
		Assert.True(W.transform.localPosition.z < aimedPose.z);
	}

	// Running ends the weapon's aim; the crosshair, which reads WeaponController.aimed, should come back.
	[Fact]
	public void Running_EndsAimAndBringsBackCrosshair()
	{
		Rig();
		Tap(AimB);
		Application.RunFor(0.5f);
		Walk();
		Application.RunFor(0.5f);
		Assert.False(W.aimed);
		Assert.Equal(60f, Main.fieldOfView);
		// Walking while aimed clears the weapon's aim and plays the run clip.
		Assert.True(W.root.IsPlaying("run"));
		Assert.Equal(4, GUI.boxes.Count);
	}

	[Fact]
	public void Crosshair_WidensAfterShotAndWhenMovingHiddenWhenAimedOrPaused()
	{
		Rig();
		Application.RunFor(2f);
		// Resting spread is about 52. After a shot it goes above 60, and 2 s later it is back.
		Near(52f, Spread());
		Tap(FireB);
		Application.RunFor(0.3f);
		Assert.True(Spread() > 60f);
		Application.RunFor(2f);
		Near(52f, Spread());
		Walk();
		Application.RunFor(1f);
		// Walking widens it to about 120.
		Near(120f, Spread());
		Touch(Joy, TouchPhase.Ended);
		Tap(AimB);
		// While aimed, no bars are drawn.
		Assert.Empty(GUI.boxes);
		Tap(AimB);
		Assert.Equal(4, GUI.boxes.Count);
		// A time scale of 0 hides the bars as well.
		Time.timeScale = 0f;
		Application.RunFrame();
		Assert.Empty(GUI.boxes);
	}
}
