// The two levels built in code, as Unity would load them from scene files: objects placed, inspector
// values set before Awake, blank placeholders for the art. The game's own scripts do the rest.
using System;
using System.Collections.Generic;
using System.Linq;
using GalnoLor;
using GalnoLor.QuestsLogic;
using UnityEngine;

static class Levels
{
	/// <summary>
	/// HudLayer 5 becomes the HUD cameras' event mask (1 &lt;&lt; 5 = 32) and is the one layer left
	/// out of the weapon's shotMask. TerrainLayer 8 goes on every terrain root and patch and is
	/// also handed to TerrainLODs as CollisionMask.
	/// </summary>
	public const int HudLayer = 5, TerrainLayer = 8;
	// HeightMapManager.GetPoint puts the ground of the flat map at height - 17.06697.
	public const float Ground = -17.06697f, TerrainDepth = 1f;
	/// <summary>
	/// Patch (i, j), with i 1..8 and j 1..16, has its corner at ((i - 1) * 87.5, Ground, (j - 1) *
	/// 87.5). For example, the patch named "16-8" starts at (612.5, Ground, 1312.5) and ends at the
	/// map's far corner (700, 1400).
	/// </summary>
	const float PatchSize = 87.5f; // 8 x 16 patches over x 0..700, z 0..1400
	/// <summary>
	/// The player, the minimap camera, the first lair and every prop are placed relative to this
	/// point, (350, Ground, 300).
	/// </summary>
	public static readonly Vector3 PlayerStart = new Vector3(350f, Ground, 300f);

	// Screen points of the HUD controls, named as PlayerControl's fields.
	public static readonly Dictionary<string, Vector2> Controls = new Dictionary<string, Vector2> {
		{ "Joystick", new Vector2(150, 150) }, { "JumpButton", new Vector2(1050, 100) },
		{ "AimButton", new Vector2(1180, 300) }, { "FireButton", new Vector2(1180, 150) },
		{ "CrunchButton", new Vector2(1180, 450) }, { "MouseLook", new Vector2(800, 500) },
	};

	// Started with `touches`: kordon takes CharacterTouches instead of PlayerControl.
	public static bool touches;
	/// <summary>
	/// Assigned only by TouchScheme. Program's send command checks it for null before sending
	/// anything.
	/// </summary>
	public static CharacterTouches characterTouches;

	// What the host reads back for `status`.
	public static MainMenu menu;
	/// <summary>
	/// Read back by Status: the selector's local position and the left gear's z rotation.
	/// </summary>
	public static Transform selector, gear;
	public static Transform[] menuItems, views;
	public static Renderer magnifier;
	public static PlayerManager player;
	public static Transform head, minimap, terrainOriginal, grass;
	public static WeaponScript weapon;
	public static WeaponController wc;
	public static Camera mainCamera, weaponCamera;
	public static Data data;
	public static QuestManager quests;
	public static SoundManager sounds;
	public static MobAnimator mobs;
	public static Lod lodProp;
	public static Impostor impostor;
	public static Renderer chaes;
	public static TransformKopir kopir;
	/// <summary>
	/// Collects the SoundManager's own source, any pooled Sound_N sources found, and each weapon
	/// source made by Source. Status lists the clips of those that are playing.
	/// </summary>
	public static List<AudioSource> sources = new List<AudioSource>();

	/// <summary>
	/// Builds the main menu as a scene file would: each component gets its fields while its root is
	/// inactive, and then the root is activated.
	/// </summary>
	public static void MainMenu()
	{
		HudCamera("Camera", Vector3.zero);
		// The root stays inactive until every MainMenu field is filled, so the component never
		// wakes with empty fields.
		GameObject root = Inactive("MainMenu");
		Transform panel = Child("Panel", root.transform, Vector3.zero);
		Transform grid = Child("Grid", panel, Vector3.zero);
		grid.gameObject.AddComponent<UIGrid>().cellHeight = 100f;
		// Makes five items, where item i sits at local y -100 * i (0, -100, ..., -400), the same
		// spacing as the grid's cellHeight. Program's menu command accepts indices 0..4 against
		// this array.
		menuItems = Enumerable.Range(0, 5).Select(i => Child(i.ToString(), grid, new Vector3(0f, -100f * i, 0f))).ToArray();
		selector = Child("Selector", panel, new Vector3(0f, 0f, -1f));
		// Program's menu command keeps running frames until this collider is enabled again.
		selector.gameObject.AddComponent<BoxCollider>().size = new Vector3(300f, 100f, 1f);
		// Status reports this renderer's material mainTextureOffset.y as the lens offset.
		magnifier = Draw(Child("Magnifier", selector, Vector3.zero), "magnify", new Texture2D(256, 1024));
		gear = Child("GearLeft", panel, new Vector3(-200f, 0f, 0f));
		menu = root.AddComponent<MainMenu>();
		menu.Selector = selector;
		menu.MagnifyRenderer = magnifier;
		menu.MenuItems = menuItems;
		// The gears sit at x -200 and +200. Only the left one is kept in gear for Status.
		menu.Gears = new[] { gear, Child("GearRight", panel, new Vector3(200f, 0f, 0f)) };
		// A straight line from (0, 0) to (1, 1): output equals input over the whole range.
		menu.SelectorAnimationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
		root.SetActive(true);

		GameObject viewsRoot = Inactive("Views");
		// Status names the first of these three views whose object is active, or "none".
		views = new[] { "MainMenu", "Credits", "Options" }.Select(n => Child(n, viewsRoot.transform, Vector3.zero)).ToArray();
		viewsRoot.AddComponent<ChangeMainMenuView>().Views = views;
		viewsRoot.SetActive(true);
	}

	/// <summary>
	/// Builds the kordon level. Objects are created in the order their Awake and Start calls need:
	/// player, sounds, data and quests, terrain, HUD, minimap, lairs, dogs, weather, props.
	/// </summary>
	public static void Kordon()
	{
		// Emptied first so that loading this level again does not keep the previous load's
		// sources.
		sources.Clear();
		// The player first: in a scene file every object exists before any Awake, and SoundManager.Awake
		// runs its updater up to the first yield, reading PlayerManager.Instance. Head (child 0) with the
		// main camera, weapon camera and weapon box.
		GameObject body = Inactive("Player");
		body.tag = "Player";
		body.transform.position = PlayerStart;
		body.AddComponent<CharacterMotor>();
		player = body.AddComponent<PlayerManager>();
		head = Child("Head", body.transform, new Vector3(0f, 1.7f, 0f));
		head.tag = "MainCamera";
		mainCamera = head.gameObject.AddComponent<Camera>();
		mainCamera.fieldOfView = 60f;
		weaponCamera = Child("WeaponCamera", head, Vector3.zero).gameObject.AddComponent<Camera>();
		weaponCamera.fieldOfView = 50f;
		Transform box = Child("WeaponBox", head, Vector3.zero);
		wc = box.gameObject.AddComponent<WeaponController>();
		wc.weaponBox = box;
		// The crosshair stays inactive until after the player is activated, so its wc and texture
		// are already set when it wakes.
		GameObject crosshairGo = Inactive("Crosshair");
		SmartCrosshair crosshair = crosshairGo.AddComponent<SmartCrosshair>();
		crosshair.wc = wc;
		crosshair.crosshairTexture = new Texture2D(4, 4);
		// Built while the body is still inactive, so every WeaponScript field is in place before
		// the player wakes.
		wc.weapons.Add(Weapon(box, crosshair));
		body.SetActive(true);
		crosshairGo.SetActive(true);

		// Sounds early: agents and quests queue orders from the start.
		string[] names = { "def", "bdog_attack", "bdog_hurt", "ambient", "bdog_die", "bdog_distant", "PDA_news",
			"PDA_objective", "bdog_idle", "bdog_eat", "bdog_groan", "bdog_panic", "attack_hit", "howl" };
		// Every name gets one one-second clip, and the main theme lasts 180 s (7,938,000 samples
		// at 44100 Hz). All are assigned inside the setter, before SoundManager's Awake.
		sounds = Active<SoundManager>("SoundManager", s => {
			s.soundClips = names.Select(n => new EventSound { name = n, clips = new[] { Sound(n, 1f) } }).ToArray();
			s.main_theme = Sound("main_theme", 180f);
		});
		sources.Add(sounds.GetComponent<AudioSource>());
		// Looks up Sound_0 through Sound_maxSourcesNum, both ends included. A name that finds no
		// object is skipped, so only sources that exist at this point are listed.
		for (int i = 0; i <= SoundManager.maxSourcesNum; i++)
		{
			GameObject pooled = GameObject.Find("Sound_" + i);
			if (pooled != null) sources.Add(pooled.GetComponent<AudioSource>());
		}

		data = Active<Data>("Data");
		Active<AgentParametersByType>("AgentParametersByType");
		quests = Active<QuestManager>("QuestManager");

		// Terrain before MobAnimator: its Start loads the height map the mobs wait for.
		Mesh patch = Box(new Vector3(0f, -TerrainDepth, 0f), new Vector3(PatchSize, 0f, PatchSize));
		// The two terrains are built identically and share this one mesh. Each gets a material of
		// its own.
		terrainOriginal = Terrain("terrain_original", patch);
		Transform terrainLod = Terrain("terrain_LOD", patch);
		TerrainLODs lods = Active<TerrainLODs>("TerrainLODs", t => {
			t.terrain_original = terrainOriginal.gameObject;
			t.terrain_LOD = terrainLod.gameObject;
			t.CollisionMask = TerrainLayer;
			t.grass_models = new[] { GrassModel("grass_a"), GrassModel("grass_b") };
			t.IsGrassVisible = true;
			// Status reports how many blades of the grass system stand on the ground and where
			// they are on average.
			t.GrassCount = 100;
		});
		// Status finds the Grass_System child under this transform.
		grass = lods.transform;

		// HUD: its own camera and layer, controls at fixed screen points, PlayerControl handling them.
		Camera hud = HudCamera("HUDCamera", new Vector3(-5000f, 0f, 0f));
		var controls = new Dictionary<string, Transform>();
		foreach (var pair in Controls)
		{
			Transform control = Child(pair.Key, hud.transform, Vector3.zero);
			// Layer 5 lets the HUD camera's event mask reach the control and keeps the weapon's
			// shots off it.
			control.gameObject.layer = HudLayer;
			// Each control sits 10 units along the ray through its screen point, so a touch at
			// that point lands on the control's collider. The box collider takes the thin 0.2 z
			// scale.
			control.position = hud.ScreenPointToRay(pair.Value).GetPoint(10f);
			control.localScale = new Vector3(1f, 1f, 0.2f);
			control.gameObject.AddComponent<BoxCollider>();
			controls[pair.Key] = control;
		}
		// Exactly one control scheme is built: touches picks CharacterTouches, otherwise
		// PlayerControl.
		if (touches) TouchScheme(body.transform, controls["Joystick"]);
		else
		{
			// The Stick child exists only in the PlayerControl scheme. TouchScheme builds its own
			// Joystick child instead.
			Child("Stick", controls["Joystick"], Vector3.zero).gameObject.layer = HudLayer;
			PlayerControl pc = Active<PlayerControl>("PlayerControl", p => {
				p.Joystick = controls["Joystick"];
				p.JumpButton = controls["JumpButton"];
				p.AimButton = controls["AimButton"];
				p.FireButton = controls["FireButton"];
				p.CrunchButton = controls["CrunchButton"];
				p.MouseLook = controls["MouseLook"];
				p.wc = wc;
			});
			// NGUI's UICamera sends a copy of every event to the generic event handler, so
			// PlayerControl sees all HUD touches.
			UICamera.genericEventHandler = pc.gameObject;
		}
		minimap = Active<HUDControl_Minimap>("MinimapCamera", m => {
			m.gameObject.AddComponent<Camera>().fieldOfView = 40f;
			// Placed 100 units above the player's start, looking through a 40-degree field of
			// view.
			m.transform.position = PlayerStart + new Vector3(0f, 100f, 0f);
		}).transform;

		// The map's locations: every child becomes one; with three, all three are dog lairs.
		Transform cordon = new GameObject("KordonOriginal").transform;
		// The first lair is 12 units ahead of the player, at (350, Ground, 312). The other two are
		// far off at (100, 1200) and (600, 1000), all within the terrain's area.
		Vector3[] lairs = { PlayerStart + new Vector3(0f, 0f, 12f), new Vector3(100f, Ground, 1200f), new Vector3(600f, Ground, 1000f) };
		for (int i = 0; i < lairs.Length; i++)
		{
			Transform cube = Child("Location_" + i, cordon, lairs[i]);
			cube.localScale = new Vector3(6f, 2f, 6f);
			Draw(cube, "location", null);
		}

		// Dogs: animations, then the drawer with its mesh and the three LOD prefabs.
		string[] anims = { "idle", "run", "walk", "attack", "hit", "eat", "sit", "jump", "turn", "die" };
		// Clip i matches Agent.anim i. The first three (idle, run, walk) loop and the rest play
		// once. die, at index 9, lasts 1.5 s; every other clip lasts 1 s.
		AnimationClip[] clips = anims.Select((n, i) => Clip("dog_" + n, i == 9 ? 1.5f : 1f, i < 3)).ToArray();
		Active<Animations>("Animations", a => {
			a.anims = clips;
			// Eighty animations, ten per anim times eight view sectors, each with one frame:
			// column k % 8 of eight and row k / 8 of ten. For k = 21 (walk, sector 5) that gives x
			// 0.625..0.75 and y 0.2..0.3, mirrored because 5 > 4.
			a.animations = Enumerable.Range(0, 80).Select(k => new Animations.AgentAnimation {
				sizeX = 1.2f, sizeY = 0.8f, fps = 12f, wid = 128f, invertFramesRect = k % 8 > 4,
				frames = new[] { new Animations.Frame { xMin = k % 8 / 8f, xMax = (k % 8 + 1) / 8f, yMin = k / 8 / 10f, yMax = (k / 8 + 1) / 10f } },
			}).ToArray();
		});
		mobs = Active<MobAnimator>("MobAnimator", m => {
			// The MeshFilter is added before anything else, and Status later reads the vertices of
			// its shared mesh.
			m.gameObject.AddComponent<MeshFilter>();
			Draw(m.transform, "dogs_atlas", new Texture2D(1024, 1024));
			// One prefab per LOD, 0 to 2, all sharing the same clips.
			m.mobPrefabs = Enumerable.Range(0, 3).Select(lod => Dog(lod, clips)).ToArray();
		});

		Active<WeatherDayNight>("WeatherDayNight");
		Props(body.transform);
	}

	// The other control scheme (started with `touches`): CharacterTouches on the player, walking by a
	// floating JoystickFloat on the Joystick control, with its Joystick child (collider) and Center below.
	static void TouchScheme(Transform body, Transform area)
	{
		JoystickFloat joy = area.gameObject.AddComponent<JoystickFloat>();
		joy.Float = true;
		Transform stick = Child("Joystick", area, Vector3.zero);
		// A sphere collider of radius 1 on the Joystick child, with Center created below it.
		stick.gameObject.AddComponent<SphereCollider>().radius = 1f;
		Child("Center", stick, Vector3.zero);
		characterTouches = body.gameObject.AddComponent<CharacterTouches>();
		characterTouches.Joystic = joy;
		characterTouches.Head = head;
		// Plechi is a new child 1.4 above the body's origin, under the Head at 1.7.
		characterTouches.Plechi = Child("Plechi", body, new Vector3(0f, 1.4f, 0f));
	}

	/// <summary>
	/// Builds the pistol under the weapon box, with its clips, sounds, poses, shell and impact
	/// object, and records it in weapon.
	/// </summary>
	static WeaponScript Weapon(Transform box, SmartCrosshair crosshair)
	{
		// The same vector places the gun and is given to the script as middlePos, so the gun
		// starts in its middle pose.
		var middle = new Vector3(0.2f, -0.2f, 0.5f);
		Transform gun = Child("PM", box, middle);
		Draw(Child("Model", gun, Vector3.zero), "pm", null);
		Renderer flash = Draw(Child("MuzzleFlash", gun, new Vector3(0f, 0.05f, 0.3f)), "muzzle_flash", null);
		// The muzzle flash starts hidden.
		flash.enabled = false;
		var ws = gun.gameObject.AddComponent<WeaponScript>();
		ws.root = gun.gameObject.AddComponent<Animation>();
		// Status asks the Animation whether each of these six clips is playing, by the names given
		// here. Only idle and run loop.
		ws.draw = Clip("draw", 0.5f, false);
		ws.reload = Clip("reload", 2f, false);
		ws.fire = Clip("fire", 0.3f, false);
		ws.idle = Clip("idle", 2f, true);
		ws.hide = Clip("hide", 0.5f, false);
		ws.run = Clip("run", 0.8f, true);
		// Source also adds each of these to sources, so Status lists them while they play.
		ws.drawSound = Source(gun, "pm_draw", 0.5f);
		ws.reloadSound = Source(gun, "pm_reload", 2f);
		ws.fireSound = Source(gun, "pm_fire", 0.4f);
		ws.emptySound = Source(gun, "pm_empty", 0.2f);
		ws.muzzleFlash = flash;
		ws.mainCamera = mainCamera;
		ws.weaponCamera = weaponCamera;
		ws.crosshair = crosshair;
		ws.middlePos = middle;
		ws.aimPos = new Vector3(0f, -0.15f, 0.4f);
		ws.aimRot = new Vector3(0f, 0f, 0f);
		ws.middleRot = new Vector3(0f, 0f, 0f);
		GameObject hull = new GameObject("Hull");
		hull.AddComponent<Rigidbody>();
		hull.MakePrefab();
		ws.emptyHull = hull.GetComponent<Rigidbody>();
		ws.hullPosition = Child("HullPosition", gun, new Vector3(0.05f, 0f, 0.1f));
		GameObject impact = new GameObject("WoodImpact");
		Draw(impact.transform, "bullet_hole", null);
		impact.MakePrefab();
		ws.woodImpact = impact;
		// Every layer except HUD layer 5, so shots pass through the HUD controls.
		ws.shotMask = ~(1 << HudLayer);
		ws.hitType = HitType.Wound;
		// Equal to the 0.3 s fire clip.
		ws.fireDelay = 0.3f;
		weapon = ws;
		return ws;
	}

	// A dog model for one LOD: an Animation with the clips by name, a renderer below, and head and spine
	// colliders tagged Agent tall enough for a level shot from the player's head.
	static GameObject Dog(int lod, AnimationClip[] clips)
	{
		var dog = new GameObject("Dog_LOD" + lod);
		Animation animation = dog.AddComponent<Animation>();
		// Each clip is registered under its own name, and the first (idle) becomes the default.
		foreach (AnimationClip clip in clips) animation.AddClip(clip, clip.name);
		animation.clip = clips[0];
		Draw(Child("Body", dog.transform, new Vector3(0f, 0.5f, 0f)), "dog_lod" + lod, null);
		AgentModel model = dog.AddComponent<AgentModel>();
		// The head box spans y 1.3..1.9 and the spine box spans y 0..2, so a level shot at the
		// player's 1.7 m head height crosses both.
		model.headCollider = AgentCollider(dog.transform, "Head", new Vector3(0f, 1.6f, 0.8f), new Vector3(0.6f, 0.6f, 0.6f));
		model.spineCollider = AgentCollider(dog.transform, "Spine", new Vector3(0f, 1f, 0f), new Vector3(1f, 2f, 1.6f));
		dog.MakePrefab();
		return dog;
	}

	static Collider AgentCollider(Transform dog, string name, Vector3 at, Vector3 size)
	{
		// The box is centred on a child placed at the given local point and carries the Agent tag.
		Transform t = Child(name, dog, at);
		t.tag = "Agent";
		var box = t.gameObject.AddComponent<BoxCollider>();
		box.size = size;
		return box;
	}

	// One prop each for Lod, LodObject + Impostor, Chaes and TransformKopir.
	static void Props(Transform body)
	{
		GameObject house = Inactive("House");
		// The house sits at (365, Ground, 330).
		house.transform.position = PlayerStart + new Vector3(15f, 0f, 30f);
		lodProp = house.AddComponent<Lod>();
		lodProp.models = new[] { "house_near", "house_mid", "house_far" }.Select(n => Draw(Child(n, house.transform, Vector3.zero), n, null).gameObject).ToArray();
		// Each distance pairs by index with a model: near, mid, far. Status reports the first
		// model that is active.
		lodProp.distances = new[] { 25f, 60f, 200f };
		house.SetActive(true);

		GameObject tree = Inactive("Tree");
		tree.transform.position = PlayerStart + new Vector3(40f, 0f, 0f);
		var lodObject = tree.AddComponent<LodObject>();
		lodObject.original = Draw(Child("original", tree.transform, Vector3.zero), "tree", null).transform;
		lodObject.lod = Draw(Child("lod", tree.transform, Vector3.zero), "tree_lod", null).transform;
		// A 1024 x 128 texture holds eight views 128 pixels wide, matching Impostor's default
		// billboards_count of 8, which shifts the offset by 1/8 per view.
		lodObject.billboard = Draw(Child("billboard", tree.transform, Vector3.zero), "tree_impostor", new Texture2D(1024, 128)).transform;
		impostor = lodObject.billboard.gameObject.AddComponent<Impostor>();
		tree.SetActive(true);

		// Status reads the _LerpCoeff of this renderer's material.
		chaes = Draw(Active<Chaes>("Lamp").transform, "lamp", null);
		chaes.transform.position = PlayerStart + new Vector3(5f, 3f, 10f);
		kopir = Active<TransformKopir>("PlayerMarker", k => k.target = body);
	}

	/// <summary>
	/// Builds 128 patches, 8 columns by 16 rows, each with a collider matching the patch mesh's
	/// bounds. Every patch in one terrain shares one material.
	/// </summary>
	static Transform Terrain(string name, Mesh patch)
	{
		var root = new GameObject(name);
		root.layer = TerrainLayer;
		Material material = new Material(name);
		for (int i = 1; i <= 8; i++)
			for (int j = 1; j <= 16; j++)
			{
				// Names take the form row-column (j-i). Status splits them on '-' to give rows
				// 1..16 and columns 1..8 for the active patches.
				Transform t = Child(j + "-" + i, root.transform, new Vector3((i - 1) * PatchSize, Ground, (j - 1) * PatchSize));
				t.gameObject.layer = TerrainLayer;
				t.gameObject.AddComponent<MeshFilter>().sharedMesh = patch;
				t.gameObject.AddComponent<MeshRenderer>().sharedMaterial = material;
				var box = t.gameObject.AddComponent<BoxCollider>();
				box.center = patch.bounds.center;
				box.size = patch.bounds.size;
			}
		return root.transform;
	}

	static MeshFilter GrassModel(string name)
	{
		var go = new GameObject(name);
		var filter = go.AddComponent<MeshFilter>();
		// A flat 1 by 1 mesh standing on its origin: x from -0.5 to 0.5, z from 0 to 1, height
		// zero.
		filter.sharedMesh = Box(new Vector3(-0.5f, 0f, 0f), new Vector3(0.5f, 0f, 1f));
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material(name);
		go.MakePrefab();
		return filter;
	}

	/// <summary>
	/// Used for both the menu's camera and the kordon HUD. The mask 1 &lt;&lt; 5 limits event
	/// receivers to objects on layer 5.
	/// </summary>
	static Camera HudCamera(string name, Vector3 position)
	{
		GameObject go = Inactive(name);
		go.layer = HudLayer;
		go.transform.position = position;
		Camera camera = go.AddComponent<Camera>();
		go.AddComponent<UICamera>().eventReceiverMask = 1 << HudLayer;
		go.SetActive(true);
		return camera;
	}

	// An object whose inspector values are set before its Awake, as a scene file loads it.
	static T Active<T>(string name, Action<T> set = null) where T : Component
	{
		GameObject go = Inactive(name);
		T c = go.AddComponent<T>();
		// The setter runs while the object is still inactive.
		if (set != null) set(c);
		go.SetActive(true);
		return c;
	}

	static GameObject Inactive(string name)
	{
		// Inactive from the start, so components added afterwards do not wake until
		// SetActive(true).
		var go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	static Transform Child(string name, Transform parent, Vector3 localPosition)
	{
		Transform t = new GameObject(name).transform;
		t.parent = parent;
		// Local rotation and scale are reset, so the child keeps its parent's frame, moved only by
		// the given offset.
		t.localPosition = localPosition;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		return t;
	}

	static Renderer Draw(Transform t, string material, Texture2D texture)
	{
		var r = t.gameObject.AddComponent<MeshRenderer>();
		// Each call makes a new material named after its argument. The texture may be null.
		r.sharedMaterial = new Material(material) { mainTexture = texture };
		return r;
	}

	// A blank mesh whose eight corners give it bounds.
	static Mesh Box(Vector3 min, Vector3 max)
	{
		var mesh = new Mesh();
		// Bit 0 of i chooses max.x, bit 1 max.y and bit 2 max.z. For example, i = 5 (binary 101)
		// gives (max.x, min.y, max.z).
		mesh.vertices = Enumerable.Range(0, 8).Select(i => new Vector3(
			(i & 1) == 0 ? min.x : max.x, (i & 2) == 0 ? min.y : max.y, (i & 4) == 0 ? min.z : max.z)).ToArray();
		return mesh;
	}

	static AnimationClip Clip(string name, float length, bool loop)
	{
		return new AnimationClip { name = name, length = length, wrapMode = loop ? WrapMode.Loop : WrapMode.Once };
	}

	static AudioClip Sound(string name, float seconds)
	{
		// A mono clip at 44100 Hz, with the sample count truncated: 0.4 s gives 17640 samples.
		return AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false, false);
	}

	static AudioSource Source(Transform t, string clip, float seconds)
	{
		var source = t.gameObject.AddComponent<AudioSource>();
		source.clip = Sound(clip, seconds);
		// Registered so Status can report it.
		sources.Add(source);
		return source;
	}
}
