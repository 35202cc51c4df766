// The start: a console host that plays Unity's part and no more. It registers the two levels, loads the
// main menu, runs frames, delivers touches and button presses read from standard input, and prints what
// the game did.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using GalnoLor;
using UnityEngine;

static class Program
{
	// Fingers held down by `hold`: control -> (finger id, position).
	static readonly Dictionary<string, KeyValuePair<int, Vector2>> held = new Dictionary<string, KeyValuePair<int, Vector2>>();
	/// <summary>
	/// Every tap, hold and drag takes the next id, and ids are never reused.
	/// </summary>
	static int nextFinger;

	static int Main(string[] args)
	{
		// Under the invariant culture, float.Parse accepts "0.5" whatever the machine's locale,
		// and printed numbers use dots.
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		// Only the first argument is checked, and only the exact word touches picks
		// CharacterTouches.
		Levels.touches = args.Length > 0 && args[0] == "touches";
		Application.RegisterLevel("mainmenu", Levels.MainMenu);
		Application.RegisterLevel("kordon", Levels.Kordon);
		Application.LoadLevel("mainmenu");
		Application.RunFrame(); // builds the level at the end of the frame
		Application.RunFrame(); // its Start calls
		string line;
		// Stops on a quit request from the game, at the end of input, or on the quit command.
		while (!Application.quitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			// Blank lines and lines starting with # are skipped without being echoed.
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			string[] a = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			// Breaking here, not returning, still resets the scene below.
			if (a[0] == "quit") break;
			// A bad number or an unknown control name raises FormatException, and too few words
			// raise IndexOutOfRangeException. Either one prints a message and the loop goes on.
			try
			{
				Run(a);
			}
			catch (FormatException)
			{
				Console.WriteLine("bad arguments: " + line);
			}
			catch (IndexOutOfRangeException)
			{
				Console.WriteLine("missing arguments: " + line);
			}
		}
		// As Unity does on quitting: the scene is destroyed (which ends MobAnimator's worker thread).
		Application.ResetScene();
		Console.WriteLine("bye");
		return 0;
	}

	/// <summary>
	/// Each command runs the frames it needs. tilt and status run none, and wait runs for the given
	/// number of seconds.
	/// </summary>
	static void Run(string[] a)
	{
		switch (a[0])
		{
		case "menu":
			// Parsed before the menu check, so a non-number reports bad arguments even outside the
			// menu.
			int item = int.Parse(a[1]);
			if (Levels.menu == null) Console.WriteLine("no main menu in this level");
			else if (item < 0 || item >= Levels.menuItems.Length) Console.WriteLine("no menu item " + item);
			else
			{
				// What NGUI's button sends; then the frames until the selector's move ends (it re-enables
				// its collider).
				Collider selector = Levels.selector.collider;
				Levels.menu.SendMessage("OnMainMenuItemPressed", Levels.menuItems[item].gameObject);
				float end = Time.time + 5f;
				do Application.RunFrame();
				while (Levels.menu != null && !selector.enabled && Time.time < end && !Application.quitRequested);
			}
			break;
		case "selector":
			if (Levels.menu == null) Console.WriteLine("no main menu in this level");
			else
			{
				Levels.menu.SendMessage("OnSelectorPressed");
				Application.RunFrame();
			}
			break;
		case "tap":
			// Began and then Ended, one frame each, with the same finger at the control's screen
			// point.
			Vector2 at = Point(a[1]);
			Touch(nextFinger, at, Vector2.zero, TouchPhase.Began);
			Touch(nextFinger++, at, Vector2.zero, TouchPhase.Ended);
			break;
		case "hold":
		case "drag":
			Vector2 from = Point(a[1]), delta = new Vector2(float.Parse(a[2]), float.Parse(a[3]));
			// Holding a control that is already held raises FormatException and is reported as bad
			// arguments.
			if (held.ContainsKey(a[1])) throw new FormatException();
			int finger = nextFinger++;
			// For example, "drag Joystick 40 0" gives Began at (150, 150), then Moved to (190,
			// 150) with delta (40, 0), then Ended there: three frames. A hold skips Ended and
			// keeps the finger at (190, 150).
			Touch(finger, from, Vector2.zero, TouchPhase.Began);
			Touch(finger, from + delta, delta, TouchPhase.Moved);
			if (a[0] == "drag") Touch(finger, from + delta, Vector2.zero, TouchPhase.Ended);
			else held[a[1]] = new KeyValuePair<int, Vector2>(finger, from + delta);
			break;
		case "release":
			KeyValuePair<int, Vector2> down;
			if (!held.TryGetValue(a[1], out down)) Console.WriteLine("no finger on " + a[1]);
			else
			{
				held.Remove(a[1]);
				// Ends at the position where the hold left the finger, with a zero delta.
				Touch(down.Key, down.Value, Vector2.zero, TouchPhase.Ended);
			}
			break;
		case "tilt":
			Input.SetAcceleration(new Vector3(float.Parse(a[1]), float.Parse(a[2]), float.Parse(a[3])));
			break;
		case "send":
			// What an options slider or button sends to CharacterTouches.
			if (Levels.characterTouches == null) Console.WriteLine("nothing to send it to: no CharacterTouches (start with `touches`)");
			else
			{
				// The float argument is optional. Without it, SendMessage gets null.
				Levels.characterTouches.SendMessage(a[1], a.Length > 2 ? (object)float.Parse(a[2]) : null);
				Application.RunFrame();
			}
			break;
		case "wait":
			Application.RunFor(float.Parse(a[1]));
			break;
		case "status":
			Status();
			break;
		default:
			Console.WriteLine("unknown command: " + a[0]);
			break;
		}
	}

	static Vector2 Point(string control)
	{
		Vector2 point;
		// An unknown control name raises FormatException, so the command is reported as bad
		// arguments.
		if (!Levels.Controls.TryGetValue(control, out point)) throw new FormatException();
		return point;
	}

	static void Touch(int finger, Vector2 position, Vector2 delta, TouchPhase phase)
	{
		// One touch per call, then one frame to deliver it.
		Input.SetTouches(new Touch(finger, position, delta, phase));
		Application.RunFrame();
	}

	// Degrees to turn right to face the point.
	static float Bearing(Transform body, Vector3 point)
	{
		Vector3 to = point - body.position, forward = body.forward;
		// Both angles are measured in the XZ plane from +z toward +x, then wrapped to -180..180.
		// For example, facing +z with the point at (-1, -1) gives -135, a turn of 135 degrees to
		// the left.
		float angle = Mathf.Atan2(to.x, to.z) - Mathf.Atan2(forward.x, forward.z);
		return Mathf.Repeat(angle * Mathf.Rad2Deg + 180f, 360f) - 180f;
	}

	static void Say(string format, params object[] args)
	{
		// Uses a two-space indent and invariant number formats.
		Console.WriteLine("  " + string.Format(CultureInfo.InvariantCulture, format, args));
	}

	/// <summary>
	/// Prints the level, then the menu when there is one. Without a player it stops there;
	/// otherwise it goes on to report the weapon, dogs, sounds, terrain and props.
	/// </summary>
	static void Status()
	{
		Say("level: {0}, t {1:F2} s", Application.loadedLevelName, Time.time);
		if (Levels.menu != null)
		{
			Transform view = Levels.views.FirstOrDefault(x => x.gameObject.activeSelf);
			Say("menu: selector {0}, gear {1:F1} deg, lens offset {2:F3}, view {3}", Levels.selector.localPosition,
				Levels.gear.localRotation.eulerAngles.z, Levels.magnifier.material.mainTextureOffset.y, view == null ? "none" : view.name);
		}
		if (Levels.player == null) return;

		Transform body = Levels.player.transform;
		// eulerAngles lies in 0..360, so values above 180 are shown as negative: 350 prints as
		// -10.
		float pitch = Levels.head.localRotation.eulerAngles.x;
		Say("player: at {0}, yaw {1:F1}, pitch {2:F1}, speed {3:F2}, jumping {4}", body.position,
			body.rotation.eulerAngles.y, pitch > 180f ? pitch - 360f : pitch, Levels.player.GetCurrentSpeed(), Levels.player.IsJumping());
		WeaponScript w = Levels.weapon;
		// Names of the weapon clips currently playing, in this fixed order.
		string playing = string.Join(",", new[] { "draw", "reload", "fire", "idle", "hide", "run" }.Where(w.root.IsPlaying));
		Say("weapon: bullets {0}, clips {1}, aimed {2}, anim {3}, fov main {4:F0} weapon {5:F0}, holes {6}", w.bullets, w.clips,
			Levels.wc.aimed, playing.Length == 0 ? "none" : playing, Levels.mainCamera.fieldOfView, Levels.weaponCamera.fieldOfView,
			Levels.terrainOriginal.Cast<Transform>().Sum(t => t.childCount));
		Say("crosshair: {0} boxes{1}", GUI.boxes.Count, GUI.boxes.Count == 0 ? "" : ", first " + GUI.boxes[0]);

		// A null agents array counts as empty, and null entries are dropped. Health of 0 or less
		// counts as killed, and those still flagged dieing count as dying.
		Agent[] agents = Levels.data.agents == null ? new Agent[0] : Levels.data.agents.Where(x => x != null).ToArray();
		// Only living dogs are considered for nearest.
		Agent nearest = agents.Where(x => x.health > 0).OrderBy(x => Vector3.Distance(x.GetPosition(), body.position)).FirstOrDefault();
		Say("dogs: {0} alive, {1} killed ({2} dying){3}", agents.Count(x => x.health > 0), agents.Count(x => x.health <= 0),
			agents.Count(x => x.health <= 0 && x.dieing), nearest == null ? "" : string.Format(CultureInfo.InvariantCulture,
			"; nearest #{0} at {1:F1} m, bearing {2:F0}, lod {3}, anim {4}, health {5}", nearest.id, Vector3.Distance(nearest.GetPosition(), body.position),
			Bearing(body, nearest.GetPosition()), nearest.lod, nearest.anim, nearest.health));
		if (Levels.data.locations != null)
			Say("lairs: {0}", string.Join(", ", Levels.data.locations.OfType<DogsLocation>()
				.Select(l => string.Format("#{0} {1} dogs", l.id, l.bitches.Count))));
		if (Levels.quests.quests != null)
			Say("quests: {0}", string.Join("; ", Levels.quests.quests.Select(q => q.name + " = " + q.state + string.Concat(
				q.doneConditions.OfType<QP_NumAgentsDead>().Select(d => " (" + d.curDead + "/" + d.objects.Last() + " killed)")))));

		string[] sounding = Levels.sources.Where(s => s != null && s.isPlaying).Select(s => s.clip.name).ToArray();
		Say("sounds: playing [{0}], queued {1}", string.Join(", ", sounding),
			Levels.sounds.soundsOrders == null ? 0 : Levels.sounds.soundsOrders.Count);

		int quads = 0;
		Mesh mesh = Levels.mobs.filter == null ? null : Levels.mobs.filter.sharedMesh;
		Vector3[] v = mesh == null ? new Vector3[0] : mesh.vertices;
		// Vertices are read in groups of four as quads, and a trailing group of fewer than four is
		// ignored. A quad whose four corners coincide is not counted as drawn.
		for (int i = 0; i + 3 < v.Length; i += 4)
			if (v[i] != v[i + 1] || v[i] != v[i + 2] || v[i] != v[i + 3]) quads++;
		Say("mobs: {0} quads drawn, {1} models drawn", quads, agents.Count(x => x.obj != null));

		Transform grass = Levels.grass.FindChild("Grass_System");
		Transform[] blades = grass == null ? new Transform[0] : grass.Cast<Transform>().ToArray();
		// Only active patches count. Each name "row-column" becomes two ints: row first, then
		// column.
		int[][] cells = Levels.terrainOriginal.Cast<Transform>().Where(t => t.gameObject.activeSelf)
			.Select(t => t.name.Split('-').Select(int.Parse).ToArray()).ToArray();
		Say("terrain: {0} detailed patches (rows {1}-{2}, columns {3}-{4}), {5}/{6} grass on the ground around ({7:F0}, {8:F0})",
			cells.Length, cells.Min(c => c[0]), cells.Max(c => c[0]), cells.Min(c => c[1]), cells.Max(c => c[1]),
			blades.Count(t => t.position.y > Levels.Ground - Levels.TerrainDepth + 0.01f), blades.Length,
			blades.Length == 0 ? 0f : blades.Average(t => t.position.x), blades.Length == 0 ? 0f : blades.Average(t => t.position.z));
		Say("ambient: {0}", RenderSettings.ambientLight);

		// The first active model of the house, or "none".
		GameObject model = Levels.lodProp.models.FirstOrDefault(m => m.activeSelf);
		Transform marker = Levels.kopir.transform;
		Say("props: lod {0}, impostor frame {1} (offset {2:F3}), chaes {3:F3}, kopir {4} yaw {5:F1}, minimap {6} yaw {7:F1}",
			model == null ? "none" : model.name, Levels.impostor.frame, Levels.impostor.renderer.material.mainTextureOffset.x,
			Levels.chaes.material.GetFloat("_LerpCoeff"), marker.position, marker.rotation.eulerAngles.y,
			Levels.minimap.position, Levels.minimap.rotation.eulerAngles.y);
	}
}
