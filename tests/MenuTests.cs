/*
 * Builds a main menu as a loaded scene would, with five items a grid cell apart, a selector, three
 * views, a gear and a magnifier, and drives it with the messages its buttons send. A press sends
 * the selector toward the item, turning the gear with its collider switched off on the way; on
 * arrival the item's action runs: item 3 shows view 2, item 4 quits, item 1 loads the kordon
 * level.
 */
using UnityEngine;
using Xunit;

public class MenuTests : SceneTest
{
	// Items "0".."4" a UIGrid cell (200) apart, the selector beside them, three views, a gear and a magnifier.
	static MainMenu Menu()
	{
		Transform root = new GameObject("UI Root").transform;
		UIGrid grid = Add<UIGrid>("Grid", null, root);
		var items = new Transform[5];
		for (int i = 0; i < 5; i++)
		{
			items[i] = new GameObject(i.ToString()).transform;
			items[i].parent = grid.transform;
			items[i].localPosition = new Vector3(0, -200 * i, 0);
		}
		var views = new Transform[3];
		for (int i = 0; i < 3; i++) views[i] = new GameObject("View" + i).transform;
		Add<ChangeMainMenuView>("Views", v => v.Views = views);
		var lens = new GameObject("Magnifier").AddComponent<MeshRenderer>();
		lens.sharedMaterial = new Material("lens");
		var selector = new GameObject("Selector").AddComponent<BoxCollider>();
		selector.transform.parent = root;
		MainMenu m = Add<MainMenu>("MainMenu", s => {
			s.Selector = selector.transform;
			s.MenuItems = items;
			s.Gears = new[] { new GameObject("Gear").transform };
			s.MagnifyRenderer = lens;
			s.SelectorAnimationCurve = new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1));
		});
		// One frame lets the menu start and show view 0.
		Application.RunFrame();
		return m;
	}

	static bool Shown(int view) { return ChangeMainMenuView.Instance.Views[view].gameObject.activeSelf; }

	static void Press(MainMenu m, int item) { m.SendMessage("OnMainMenuItemPressed", m.MenuItems[item].gameObject); }

	[Fact]
	public void MainMenu_ItemPress_TweensSelectorTurnsGearsAndOpensOptions()
	{
		MainMenu m = Menu();
		Assert.True(Shown(0));
		Press(m, 3);
		Assert.False(m.Selector.collider.enabled);
		Application.RunFor(1f);
		// One second in, the selector is near -200, a third of the way to item 3 at -600.
		Assert.InRange(m.Selector.localPosition.y, -205f, -195f);
		Assert.InRange(m.Gears[0].localRotation.eulerAngles.z, 1f, 359f);
		Assert.False(Shown(2));
		Application.RunFor(2.2f);
		Assert.Equal(-600f, m.Selector.localPosition.y);
		Assert.True(m.Selector.collider.enabled);
		Assert.InRange(m.MagnifyRenderer.material.mainTextureOffset.y, -0.851f, -0.849f);
		Assert.True(Shown(2) && !Shown(0) && !Shown(1));
	}

	// The selector selects the current item; a press while moving replaces the pending one; 4 quits; 1 loads kordon.
	[Fact]
	public void MainMenu_SelectorSelects_FourQuits_OneLoadsKordon()
	{
		Application.RegisterLevel("kordon", () => new GameObject("Kordon"));
		MainMenu m = Menu();
		Press(m, 3);
		Application.RunFor(1f);
		// A second press while the selector is moving replaces item 3, so it ends on 4 and view 2
		// never opens.
		Press(m, 4);
		Application.RunFor(3.2f);
		Assert.True(Application.quitRequested);
		Assert.False(Shown(2));
		Application.quitRequested = false;
		// The selector's own press acts on the item it rests on, 4, and quits again.
		m.SendMessage("OnSelectorPressed");
		Assert.True(Application.quitRequested);
		Application.quitRequested = false;
		Press(m, 1);
		Application.RunFor(3.2f);
		Assert.Equal("kordon", Application.loadedLevelName);
		// Loading the level destroys the menu, which Unity's == reports as null.
		Assert.True(m == null);
		Assert.NotNull(GameObject.Find("Kordon"));
	}
}
