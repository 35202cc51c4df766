/*
 * Tests small scene behaviours, each on an object of its own: the day-night cycle tinting ambient
 * light and fog, two switchers that pick a model by distance to the player, a minimap and a
 * transform copier following their targets, and a lamp whose shader value changes in steps. Each
 * test sets fields before Awake through Add, then runs frames or seconds and reads the result.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PropTests : FxScene
{
	static void Colour(float r, float g)
	{
		Color c = RenderSettings.ambientLight;
		Assert.InRange(c.r, r - 0.01f, r + 0.01f);
		Assert.InRange(c.g, g - 0.01f, g + 0.01f);
		// Fog must equal the ambient colour exactly.
		Assert.Equal(c, RenderSettings.fogColor);
	}

	static void Shown(params GameObject[] s)
	{
		// The first object given must be the only active one.
		foreach (GameObject go in s) Assert.Equal(go == s[0], go.activeSelf);
	}

	[Fact]
	public void DayNight_AmbientAndFogFollowTheHour()
	{
		Add<WeatherDayNight>("Weather", w => { w.time_day_night = 24; w.start_hour = 3; });
		Application.RunFrame();
		Colour(0.2235f, 0.153f);
		Application.RunFor(0.5f);
		Colour(0.279f, 0.171f);
		Application.RunFor(7f);
		Colour(1f, 1f);
		Application.RunFor(13f);
		Colour(0.058f, 0.058f);
		Application.RunFor(4f);
		// 0.5 + 7 + 13 + 4 = 24.5 s, so this reading repeats the one at 0.5 s: the colours cycle
		// every 24 seconds.
		Colour(0.279f, 0.171f);
	}

	[Fact]
	public void Lod_ShowsModelByDistanceToPlayer()
	{
		PlayerManager p = Player(new Vector3(5, 0, 0));
		var m = new[] { new GameObject("near"), new GameObject("far") };
		Add<Lod>("Lod", l => { l.models = m; l.distances = new[] { 10f, 30f }; });
		Application.RunFrame();
		Shown(m[0], m[1]);
		p.transform.position = new Vector3(20, 0, 0);
		Application.RunFor(1.2f);
		// At 20 the far model replaces the near one.
		Shown(m[1], m[0]);
		p.transform.position = new Vector3(50, 0, 0);
		Application.RunFor(1.7f);
		// Beyond 30 both are hidden.
		Assert.False(m[0].activeSelf || m[1].activeSelf);
	}

	[Fact]
	public void LodObject_SwitchesByDistance_ImpostorShowsFrameByAngle()
	{
		PlayerManager p = Player(new Vector3(5, 0, 0));
		GameObject o = new GameObject("original"), l = new GameObject("lod");
		Impostor b = Add<Impostor>("billboard", i => i.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material("imp"));
		Add<LodObject>("Npc", x => { x.original = o.transform; x.lod = l.transform; x.billboard = b.transform; });
		Application.RunFrame();
		// On the first frame only the billboard shows; the distance switch takes effect within 1.1
		// s.
		Shown(b.gameObject, o, l);
		Application.RunFor(1.1f);
		Shown(o, l, b.gameObject);
		p.transform.position = new Vector3(20, 0, 0);
		Application.RunFor(1.1f);
		Shown(l, o, b.gameObject);
		p.transform.position = new Vector3(50, 0, 0);
		Application.RunFor(1.1f);
		Shown(b.gameObject, o, l);
		// The frame follows the side the player stands on: +x gives 6, -x 2, +z 4.
		Assert.Equal(6, b.frame);
		// The texture offset is frame / 8: 6 gives 0.75, 4 gives 0.5.
		Assert.Equal(0.75f, b.renderer.material.mainTextureOffset.x);
		p.transform.position = new Vector3(-50, 0, 0);
		Application.RunFor(1.1f);
		Assert.Equal(2, b.frame);
		p.transform.position = new Vector3(0, 0, 50);
		Application.RunFor(1.1f);
		Assert.Equal(4, b.frame);
		Assert.Equal(0.5f, b.renderer.material.mainTextureOffset.x);
	}

	[Fact]
	public void Minimap_AndKopir_FollowTheirTargets()
	{
		PlayerManager p = Player(new Vector3(10, 0, 20));
		p.transform.rotation = Quaternion.Euler(0, 30, 0);
		var map = Add<HUDControl_Minimap>("Minimap", x => x.transform.position = new Vector3(0, 50, 0));
		Transform t = new GameObject("Target").transform;
		t.localPosition = new Vector3(1, 2, 3);
		t.localRotation = Quaternion.Euler(10, 20, 30);
		var k = Add<TransformKopir>("Kopir", x => x.target = t);
		Application.RunFrame();
		// The minimap follows the player's x and z at its own height of 50, looks straight down,
		// and turns so that its up axis is the player's forward.
		Near(new Vector3(10, 50, 20), map.transform.localPosition);
		Near(p.transform.forward, map.transform.rotation * Vector3.up);
		Near(-Vector3.up, map.transform.forward);
		// The copier takes the target's local position and rotation.
		Near(t.localPosition, k.transform.localPosition);
		Near(t.forward, k.transform.forward);
		Near(t.rotation * Vector3.up, k.transform.rotation * Vector3.up);
		p.transform.position = new Vector3(-5, 0, 7);
		t.localPosition = new Vector3(4, 5, 6);
		Application.RunFrame();
		Near(new Vector3(-5, 50, 7), map.transform.localPosition);
		Near(t.localPosition, k.transform.localPosition);
	}

	[Fact]
	public void Chaes_ChangesLerpCoeffEveryFifteenFixedSteps()
	{
		var c = Add<Chaes>("Lamp", x => x.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material("lamp"));
		var changes = new List<int>();
		float old = 0f;
		for (int f = 1; f <= 100; f++)
		{
			Application.RunFrame();
			float v = c.renderer.material.GetFloat("_LerpCoeff");
			Assert.InRange(v, 0f, 2f);
			// The value stays 0 for frames 1 to 15, then changes every 15 frames.
			if (v != old) changes.Add(f);
			old = v;
		}
		Assert.Equal(new[] { 16, 31, 46, 61, 76, 91 }, changes);
	}
}
