using UnityEngine;

/// <summary>
/// Billboard showing view frame of the billboards_count views laid side by side in its material's
/// texture. LodObject sets frame by the angle it is seen from.
/// </summary>
public class Impostor : MonoBehaviour {
	public int billboards_count = 8;
	public int frame;
	
	// -1 so the first Update always sets the offset.
	int shownFrame = -1;
	
	void Update () {
		// A frame past the last wraps round to view 0.
		int view = frame % billboards_count;
		if (view == shownFrame)
			return;
		shownFrame = view;
		Vector2 offset = renderer.material.mainTextureOffset;
		offset.x = view / (float)billboards_count;
		renderer.material.mainTextureOffset = offset;
	}
}
