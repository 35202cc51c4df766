using UnityEngine;

/// <summary>
/// These enums aren't strictly necessary, but they are used by animation-supporting components like UIButton, UIToggle, and UIPopupList.
/// </summary>

namespace AnimationOrTween
{
	/// <summary>
	/// The kind of action to take when the animation trigger is activated.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// Reverse plays backwards and Forward plays forwards; Toggle is zero and flips direction.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	/// <summary>
	/// Whether to disable an object after the OnDisable animation finishes playing.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// Values match Direction, so the disable can follow the direction just played.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}

	/// <summary>
	/// Whether to enable the object before playing the animation.
	/// </summary>

	public enum EnableCondition
	{
		/// <summary>
		/// Zero means the object is left as it is.
		/// </summary>
		DoNothing = 0,
		EnableThenPlay = 1,
	}
}
