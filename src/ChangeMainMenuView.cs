/*
 * A singleton that shows exactly one of the Views transforms, chosen by the numeric value of a
 * ViewType, and hides all the others.
 */
using LeopotamGroup.Common;

using UnityEngine;

public class ChangeMainMenuView : UnitySingleton<ChangeMainMenuView> {
	public enum ViewType {
		MainMenu,
		Credits,
		Options
	}

	public Transform[] Views;

	void Start () {
		ChangeTo (ViewType.MainMenu);
	}
	
	public void ChangeTo (ViewType viewType) {
		var viewIdx = (int)viewType;
		// The order of ViewType must match the order of Views; if the index is past the array's
		// end, every view is hidden.
		for (int i = 0, iMax = Views.Length; i < iMax; i++) {
			Views[i].gameObject.SetActive (i == viewIdx);
		}
	}
	
	public void ChangeToMainMenu () {
		ChangeTo (ViewType.MainMenu);
	}
}
