/*
 * A pressed menu item becomes the target. A coroutine then slides the selector onto that item,
 * spins the gears by how far it moves, and scrolls the magnifier texture by the selector's height.
 * At the end it runs the item's action. Pressing the selector itself runs the current target's
 * action at once. Start selects item 0, which has no action.
 */
using System.Collections;

using UnityEngine;

public class MainMenu : MonoBehaviour {
	public Transform Selector;
	public float MoveTime = 1f;
	public Renderer MagnifyRenderer;
	public float MagnifyOffsetYStart = -0.617f;
	public float MagnifyOffsetYEnd = -0.928f;
	public Transform[] MenuItems;
	public Transform[] Gears;
	public float SelectorGearRotationSpeed = 150f;
	public AnimationCurve SelectorAnimationCurve;
	
	int _targetMenuItem;
	float _menuHeight;
	Material _magnifyMaterial;
	
	void Start () {
		// _menuHeight spans the first to the last item in grid cells; for example, 5 items with a
		// cell height of 40 give 160. It turns the selector's Y into a lerp fraction.
		_menuHeight = MenuItems[0].parent.GetComponent<UIGrid>().cellHeight * (MenuItems.Length - 1);
		_magnifyMaterial = MagnifyRenderer.material;
		OnMainMenuItemPressed (MenuItems[0].gameObject);
	}
	
	void OnMainMenuItemPressed (GameObject sender) {
		// The collider stays off while the selector moves, so it cannot be pressed mid-move; the
		// coroutine turns it back on when it finishes.
		Selector.collider.enabled = false;
		// Stopping by name works because the coroutine is also started by name, so a new press
		// restarts the move from wherever the selector is.
		StopCoroutine ("OnSelectorMove");
		// The sender's GameObject name must be the item's integer index; a name that is not a
		// number makes int.Parse throw.
		_targetMenuItem = int.Parse (sender.name);
		StartCoroutine ("OnSelectorMove");
	}
	
	void OnSelectorPressed () {
		SelectMainMenuItem (_targetMenuItem);
	}
	
	IEnumerator OnSelectorMove () {
		var targetPos = Selector.parent.InverseTransformPoint (MenuItems[_targetMenuItem].position);
		targetPos.z = Selector.localPosition.z;
		// The duration scales with distance: MoveTime 1 and a 200-unit gap give 1*200*0.005 = 1
		// second.
		var moveT = MoveTime * Mathf.Abs (targetPos.y - Selector.localPosition.y) * 0.005f;
		TweenPosition.Begin (Selector.gameObject, moveT, targetPos).animationCurve = SelectorAnimationCurve;
		var t = 0f;
		var texOffset = _magnifyMaterial.mainTextureOffset;
		var prevY = Selector.localPosition.y;
		// t is the normalized progress. If the selector is already on target, moveT is 0, t
		// becomes infinite and the loop runs once.
		while (t <= 1f) {
			var yDiff = Selector.localPosition.y - prevY;
			// The gears turn about Z by this frame's vertical movement, one way when the selector
			// rises and the other way when it falls.
			var rot = Quaternion.Euler (-Vector3.forward * yDiff * SelectorGearRotationSpeed * Time.deltaTime);
			foreach (var gear in Gears) {
				gear.localRotation *= rot;
			}
			prevY += yDiff;
			texOffset.y = Mathf.Lerp (MagnifyOffsetYStart,
			                          MagnifyOffsetYEnd,
			                          Mathf.Abs (Selector.localPosition.y / _menuHeight));
			_magnifyMaterial.mainTextureOffset = texOffset;
			t += Time.deltaTime / moveT;
			yield return null;
		}
		// The final offset comes from the target position rather than the tweened one, so it lands
		// on the target's value.
		texOffset.y = Mathf.Lerp (MagnifyOffsetYStart,MagnifyOffsetYEnd,Mathf.Abs (targetPos.y / _menuHeight));
		_magnifyMaterial.mainTextureOffset = texOffset;
		Selector.collider.enabled = true;
		SelectMainMenuItem (_targetMenuItem);
	}
	
	void SelectMainMenuItem (int menuItem) {
		// Cases 0 and 2 do nothing, 1 loads the kordon scene, 3 shows the Options view, and 4
		// quits.
		switch (menuItem) {
		case 0:
			break;
		case 1:
			Application.LoadLevel("kordon");
			break;
		case 2:
			break;
		case 3:
			ChangeMainMenuView.Instance.ChangeTo (ChangeMainMenuView.ViewType.Options);
			break;
		case 4:
			Application.Quit();
			break;
		default:
			break;
		}
	}
}
