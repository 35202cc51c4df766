using UnityEngine;
using Xunit;
[assembly: CollectionBehavior(DisableTestParallelization = true)]
public class Smoke {
	[Fact] public void Runs() {
		Application.ResetScene();
		var go = new GameObject("x");
		go.AddComponent<WeatherDayNight>();
		Application.RunFor(1);
		Assert.NotEqual(default(Color), RenderSettings.ambientLight);
		Assert.True(System.IO.File.Exists(Application.streamingAssetsPath + "/Maps/Heights/kordon.bytes"));
	}
}
