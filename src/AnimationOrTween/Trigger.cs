using System;
using UnityEngine;

/// <summary>
/// Flags use to tell the tweening system when to enable/disable a UI element.
/// </summary>

namespace AnimationOrTween
{
	/// <summary>
	/// Events that can start a UI animation.
	/// </summary>
	public enum Trigger
	{
		OnClick,
		OnHover,
		OnPress,
		/// <summary>
		/// The True and False variants fire only on that state change.
		/// </summary>
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse,
	}
}
