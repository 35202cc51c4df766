/*
 * Tests for SoundManager run frames of a scene and check its twenty pooled sound sources by the
 * name of the clip each one plays. Queued AudioOrder entries should play on free sources, wait
 * while every source is busy, and be dropped once they expire. Ambient sounds are checked for
 * volume, height and timing, and the main theme should loop on the manager's own AudioSource.
 * FxScene holds the Playing and Near helpers, which TerrainTests also uses.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public abstract class FxScene : SceneTest
{
	// The pooled sources now playing the clip.
	protected static List<AudioSource> Playing(string clip)
	{
		// Finds the sources by the names Sound_0 to Sound_19. Fewer than twenty in the scene would
		// make GetComponent throw on a null object.
		return Enumerable.Range(0, 20).Select(i => GameObject.Find("Sound_" + i).GetComponent<AudioSource>())
			.Where(s => s.isPlaying && s.clip.name == clip).ToList();
	}

	protected static void Near(Vector3 a, Vector3 b, float d = 1e-3f)
	{
		// The tolerance limits the length of the whole offset between the two vectors, not each
		// axis on its own.
		Assert.True((a - b).magnitude < d, a + " vs " + b);
	}
}

public class SoundTests : FxScene
{
	static void Order(SoundManager s, string name, float at, float max)
	{
		s.soundsOrders.Add(new AudioOrder(name, at, max, Vector3.zero));
	}

	[Fact]
	public void QueuedOrders_PlayOnFreeSources_UnknownNameFallsBackToZero()
	{
		Player(Vector3.zero);
		SoundManager s = Sounds();
		s.soundsOrders.Add(new AudioOrder("bdog_hurt", 0.5f, 0f, 2f, new Vector3(1, 2, 3)));
		Order(s, "no_such_sound", 0f, 2f);
		Application.RunFrame();
		AudioSource a = Playing("bdog_hurt").Single();
		Near(new Vector3(1, 2, 3), a.transform.position);
		Assert.Equal(0.5f, a.volume);
		// An unknown name does not drop the order. It plays the clip named def.
		Assert.Single(Playing("def"));
		Assert.Equal(0, s.soundsOrders.Count);
	}

	[Fact]
	public void BusySources_HeadOrderWaits_ExpiredOrdersDropped()
	{
		Player(Vector3.zero);
		SoundManager s = Sounds();
		// This order started three seconds ago, so it has already expired and must never play.
		Order(s, "bdog_eat", -3f, 2f);
		// Twenty long orders fill every pooled source, so the idle and groan orders behind them
		// have to wait.
		for (int i = 0; i < 20; i++) Order(s, "bdog_die", 0f, 2f);
		Order(s, "bdog_idle", 0f, 0.5f);
		Order(s, "bdog_groan", 0f, 2f);
		bool idle = false, eat = false;
		for (int f = 0; f < 60; f++)
		{
			Application.RunFrame();
			idle |= Playing("bdog_idle").Count > 0;
			eat |= Playing("bdog_eat").Count > 0;
			if (f < 49) Assert.Equal(20, Playing("bdog_die").Count);
		}
		// The half-second limit on the idle order runs out while it waits. Groan lasts longer than
		// the wait and plays once.
		Assert.False(idle);
		Assert.False(eat);
		Assert.Single(Playing("bdog_groan"));
		Assert.Equal(0, s.soundsOrders.Count);
	}

	[Fact]
	public void Ambient_PlaysEveryMinToMaxSecondsAbovePlayer()
	{
		Player(new Vector3(5, 0, 5));
		SoundManager s = Sounds();
		// A clip of 4410 samples at 44100 Hz lasts 0.1 s. Each ambient play ends quickly, so every
		// new start shows up as a fresh rising edge.
		s.soundClips[3].clips[0] = AudioClip.Create("ambient", 4410, 1, 44100, false, false);
		var starts = new List<float>();
		bool was = false;
		while (Time.realtimeSinceStartup < 8f)
		{
			Application.RunFrame();
			List<AudioSource> a = Playing("ambient");
			if (a.Count > 0 && !was)
			{
				starts.Add(Time.realtimeSinceStartup);
				Assert.Equal(0.3f, a[0].volume);
				Assert.Equal(10f, a[0].transform.position.y);
				Assert.InRange(a[0].transform.position.x, -5f, 14f);
			}
			was = a.Count > 0;
		}
		// In 8 s with a 1 to 2 s gap between plays, 4 to 8 starts fit. The 2.03 bound leaves room
		// for frame timing.
		Assert.InRange(starts.Count, 4, 8);
		Assert.InRange(starts[0], 0.99f, 2.03f);
		for (int i = 1; i < starts.Count; i++) Assert.InRange(starts[i] - starts[i - 1], 0.99f, 2.03f);
	}

	[Fact]
	public void MainTheme_LoopsOnItsOwnSource()
	{
		AudioClip theme = AudioClip.Create("theme", 44100, 1, 44100, false, false);
		SoundManager s = Add<SoundManager>("SoundManager", m => m.main_theme = theme);
		Application.RunFor(3f);
		AudioSource a = s.GetComponent<AudioSource>();
		Assert.Same(theme, a.clip);
		Assert.True(a.isPlaying);
		// No pooled source plays the theme.
		Assert.Empty(Playing("theme"));
	}
}
