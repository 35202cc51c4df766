// Test helpers: every test starts from an empty scene and clock, and builds what it needs.
using System;
using System.IO;
using GalnoLor;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class SceneTest : IDisposable
{
	protected SceneTest()
	{
		Application.ResetScene();
		Screen.SetResolution(1280, 720, true);
	}

	public void Dispose()
	{
		Application.ResetScene();
	}

	// An object whose inspector values are set before its Awake, as Unity loads a scene.
	protected static T Add<T>(string name, Action<T> set = null, Transform parent = null) where T : Component
	{
		var go = new GameObject(name);
		go.SetActive(false);
		if (parent != null) go.transform.parent = parent;
		T c = go.AddComponent<T>();
		if (set != null) set(c);
		go.SetActive(true);
		return c;
	}

	// The player (tag Player, CharacterMotor, PlayerManager) with its head as child 0 carrying the main camera.
	protected static PlayerManager Player(Vector3 position)
	{
		PlayerManager player = Add<PlayerManager>("Player", p => {
			p.tag = "Player";
			p.transform.position = position;
			p.gameObject.AddComponent<CharacterMotor>();
		});
		Camera cam = Add<Camera>("Head", c => c.tag = "MainCamera", player.transform);
		cam.transform.localPosition = new Vector3(0f, 1.7f, 0f);
		return player;
	}

	// SoundManager with clip groups named as the game asks: 0 the fallback, 3 the ambient, 13 the howl.
	protected static SoundManager Sounds()
	{
		string[] names = { "def", "bdog_attack", "bdog_hurt", "ambient", "bdog_die", "bdog_distant", "PDA_news",
			"PDA_objective", "bdog_idle", "bdog_eat", "bdog_groan", "bdog_panic", "attack_hit", "howl" };
		return Add<SoundManager>("SoundManager", s => {
			s.soundClips = new EventSound[names.Length];
			for (int i = 0; i < names.Length; i++)
				s.soundClips[i] = new EventSound { name = names[i], clips = new[] { AudioClip.Create(names[i], 44100, 1, 44100, false, false) } };
		});
	}

	// The flat height map of the kordon level, as TerrainLODs loads it.
	protected static void HeightMap()
	{
		HeightMapManager.Instance.LoadData(File.ReadAllBytes(HeightMapManager.Instance.GetMapFilePath("kordon")));
	}

	// One frame with a touch of the given phase at a screen point.
	protected static void Touch(Vector2 point, TouchPhase phase, Vector2 delta = default(Vector2), int finger = 0)
	{
		Input.SetTouches(new Touch(finger, point, delta, phase));
		Application.RunFrame();
	}

	protected static void Tap(Vector2 point)
	{
		Touch(point, TouchPhase.Began);
		Touch(point, TouchPhase.Ended);
	}
}
