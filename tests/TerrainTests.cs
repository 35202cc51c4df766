/*
 * Tests for the terrain build an 8 by 16 grid of patches, each one under both a detailed root and
 * an LOD root, with one ground collider per patch. They then run frames with the player at chosen
 * positions. They check that only the patches in the 3 by 3 block around the player show their
 * detailed version. They check that a pool of 100 grass blades stays within reach of the player
 * and sits on the ground only where the grass mask allows. They also check that HeightMapManager
 * gives bilinear heights from a small built map and -1 off the map. HeightMapManager is one shared
 * instance, so each test calls Clear or LoadData before relying on it.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class TerrainTests : FxScene
{
	// 8x16 patches of 87.5 m, y -2..2, ground colliders at y 0 on layer 8, covering x 0..700, z 0..1400.
	static TerrainLODs Terrain()
	{
		// All patches share one mesh. Its bounds cover one 87.5 m patch from its corner and run 4
		// m tall, centred at y 0.
		var mesh = new Mesh { bounds = new Bounds(new Vector3(43.75f, 0, 43.75f), new Vector3(87.5f, 4, 87.5f)) };
		var roots = new[] { new GameObject("terrain_original"), new GameObject("terrain_LOD") };
		foreach (GameObject root in roots)
			for (int i = 1; i <= 8; i++)
				for (int j = 1; j <= 16; j++)
				{
					// A patch is named j-i, with j counting along z and i along x. For example,
					// 9-5 covers x 350..437.5 and z 700..787.5.
					var go = new GameObject(j + "-" + i);
					go.layer = 8;
					go.transform.parent = root.transform;
					go.transform.position = new Vector3(87.5f * (i - 1), 0, 87.5f * (j - 1));
					go.AddComponent<MeshFilter>().sharedMesh = mesh;
					go.AddComponent<MeshRenderer>();
					BoxCollider b = go.AddComponent<BoxCollider>();
					// The top face of the collider sits at y 0, the height where grass blades are
					// expected to land.
					b.center = new Vector3(43.75f, -0.5f, 43.75f);
					b.size = new Vector3(87.5f, 1, 87.5f);
				}
		MeshFilter grass = Add<MeshFilter>("GrassModel", g => g.gameObject.AddComponent<MeshRenderer>());
		return Add<TerrainLODs>("TerrainLODs", t => {
			t.terrain_original = roots[0];
			t.terrain_LOD = roots[1];
			t.CollisionMask = 8;
			t.GrassCount = 100;
			t.IsGrassVisible = true;
			t.grass_models = new[] { grass };
		});
	}

	static void Detailed(TerrainLODs t, int x, int y)
	{
		for (int i = 1; i <= 8; i++)
			for (int j = 1; j <= 16; j++)
			{
				Transform o = t.terrain_original.transform.FindChild(j + "-" + i), l = t.terrain_LOD.transform.FindChild(j + "-" + i);
				// A cell with no LOD patch is not checked.
				if (l == null) continue;
				// A patch is detailed when it lies within one cell of (x, y) on both axes. This
				// gives a 3x3 block, cut short at the grid edge.
				bool near = System.Math.Abs(i - x) <= 1 && System.Math.Abs(j - y) <= 1;
				Assert.Equal(near, o.gameObject.activeSelf);
				Assert.Equal(!near, l.gameObject.activeSelf);
			}
	}

	// Blades within GrassRadius of the player; no grass west of x 350 (mask), so those lie at the area's min y.
	static int Blades(Transform pool, float px)
	{
		int bare = 0;
		foreach (Transform b in pool)
		{
			Vector3 v = b.position;
			// With the player at z 720, the 30 m reach gives z 690..750.
			Assert.InRange(v.x, px - 30.01f, px + 30.01f);
			Assert.InRange(v.z, 689.99f, 750.01f);
			// Blades between x 350 and 350.7 are not checked for height. The return value counts
			// the bare ones.
			if (v.x < 350f) { Assert.Equal(-2f, v.y, 3); bare++; }
			if (v.x > 350.7f) Assert.Equal(0f, v.y, 3);
		}
		return bare;
	}

	static byte[] Map(params int[] v)
	{
		// Each value is stored as two bytes, low byte first. Any bits above 16 are lost.
		var b = new byte[v.Length * 2];
		for (int i = 0; i < v.Length; i++)
		{
			b[2 * i] = (byte)v[i];
			b[2 * i + 1] = (byte)(v[i] >> 8);
		}
		return b;
	}

	[Fact]
	public void Patches_DetailedInThreeByThreeCellsRoundPlayer_HeightMapLoaded()
	{
		HeightMapManager h = HeightMapManager.Instance;
		h.Clear();
		PlayerManager p = Player(new Vector3(360, 0, 720));
		TerrainLODs t = Terrain();
		// Cell 15-1 has no LOD patch, so it is skipped.
		t.terrain_LOD.transform.FindChild("15-1").name = "none";
		Application.RunFrame();
		Assert.True(h.IsLoaded);
		Assert.Equal(0f, h.GetHeight(new Vector3(350, 0, 700)));
		// x 750 lies past the 700 m the patches cover.
		Assert.Equal(-1f, h.GetHeight(new Vector3(750, 0, 700)));
		// The player at (360, 720) stands in patch 9-5: i is 5 because x is in 350..437.5, and j
		// is 9 because z is in 700..787.5.
		Detailed(t, 5, 9);
		// The point (10, 1390) lies in corner patch 16-1, so the block is cut at two edges.
		p.transform.position = new Vector3(10, 0, 1390);
		Application.RunFor(0.1f);
		Detailed(t, 1, 16);
	}

	[Fact]
	public void Grass_OnGroundWhereMaskSays_WrapsAheadAsPlayerMoves()
	{
		PlayerManager p = Player(new Vector3(360, 0, 720));
		TerrainLODs t = Terrain();
		Application.RunFrame();
		// Reads the private grass mask by reflection and zeroes the first 512 of every 1024 bytes.
		// The checks below then expect everything west of x 350 to be bare.
		var mask = (byte[])typeof(TerrainLODs).GetField("_grassMaskData", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(t);
		for (int k = 0; k < mask.Length; k++) if (k % 1024 < 512) mask[k] = 0;
		Application.RunFrame();
		Transform pool = t.transform.FindChild("Grass_System");
		Assert.Equal(100, pool.childCount);
		// From x 360 the blades span x 330..390, so some of them fall in the bare part west of
		// 350.
		Assert.InRange(Blades(pool, 360), 10, 90);
		p.transform.position = new Vector3(385, 0, 720);
		Application.RunFor(0.1f);
		// From x 385 the reach starts at 355, so once the pool wraps ahead no blade is left on
		// bare ground.
		Assert.Equal(0, Blades(pool, 385));
		t.IsGrassVisible = false;
		Application.RunFor(0.1f);
		p.transform.position = new Vector3(340, 0, 720);
		// After grass is hidden, the player moves and grass is shown again, the pool must gather
		// around the new position at 340.
		t.IsGrassVisible = true;
		Application.RunFor(0.1f);
		Assert.InRange(Blades(pool, 340), 10, 90);
	}

	[Fact]
	public void HeightMap_BilinearHeights_PointOffset_MinusOneOffMap()
	{
		HeightMapManager h = HeightMapManager.Instance;
		// The assertions read the nine samples as a 3x3 grid 10 m apart, where 65535 is height
		// 100. At (5, 5) the corner samples 0, 65535, 65535 and 65535 give 0, 100, 100 and 100,
		// which average to 75.
		h.LoadData(Map(3, 3, 10, 100, 0, 65535, 0, 65535, 65535, 65535, 0, 0, 0));
		Assert.True(h.IsLoaded);
		Assert.Equal(0f, h.GetHeight(new Vector3(0, 0, 0)), 1);
		Assert.Equal(100f, h.GetHeight(new Vector3(10, 0, 0)), 1);
		Assert.Equal(50f, h.GetHeight(new Vector3(5, 0, 0)), 1);
		Assert.Equal(75f, h.GetHeight(new Vector3(5, 0, 5)), 1);
		Assert.Equal(50f, h.GetHeight(new Vector3(12.5f, 0, 15)), 1);
		Near(new Vector3(4.9693f, 57.933f, 4.9988f), h.GetPoint(new Vector3(5, 0, 5)), 0.01f);
		// Points beyond 20 m, the far edge of the grid, and points at -15 on either axis both read
		// as -1.
		foreach (Vector3 v in new[] { new Vector3(20, 0, 5), new Vector3(5, 0, 20), new Vector3(-15, 0, 5), new Vector3(5, 0, -15) })
			Assert.Equal(-1f, h.GetHeight(v));
		h.Clear();
		Assert.False(h.IsLoaded);
	}

	[Fact]
	public void HeightMap_JustWestOrSouthOfMap_IsOffMap()
	{
		HeightMapManager h = HeightMapManager.Instance;
		// Every sample is at full height, so -5 on one axis must read as off the map rather than
		// be clamped to the edge.
		h.LoadData(Map(3, 3, 10, 100, 65535, 65535, 65535, 65535, 65535, 65535, 65535, 65535, 65535));
		Assert.Equal(-1f, h.GetHeight(new Vector3(-5, 0, 5)));
		Assert.Equal(-1f, h.GetHeight(new Vector3(5, 0, -5)));
	}
}
