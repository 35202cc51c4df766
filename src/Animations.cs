using UnityEngine;

/// <summary>
/// Dog animations: clips of the near 3D models and sprite-sheet animations of the far billboards.
/// MobAnimator reads them through instance.
/// </summary>
public class Animations : MonoBehaviour {
	public static Animations instance;
	
	// Clips of the near models, indexed by Agent.anim (0..9).
	public AnimationClip[] anims;
	// Billboard animations, indexed by Agent.animationInt = anim * 8 + view sector (0..7).
	public AgentAnimation[] animations;
	
	/// <summary>
	/// A frame's rect in the sheet, in texture units (0..1).
	/// </summary>
	[System.Serializable]
	public class Frame {
		public float xMin, xMax, yMin, yMax;
	}
	
	/// <summary>
	/// sizeX scales the quad's width and sizeY its height. fps and wid (the frame width in pixels)
	/// reach the shader through the vertex colour; invertFramesRect mirrors the frames.
	/// </summary>
	[System.Serializable]
	public class AgentAnimation {
		public float sizeX = 1f, sizeY = 1f;
		public float fps;
		public float wid;
		public bool invertFramesRect;
		public Frame[] frames;
	}
	
	void Awake () {
		instance = this;
	}
}
