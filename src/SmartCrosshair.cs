/*
 * Draws a four-bar crosshair with OnGUI. The gap between the bars grows and shrinks with the
 * player's speed from PlayerManager. The bars hide while the game is paused or while the weapon
 * controller reports aim. PlusSize and Reset switch the growth on and off from outside.
 */
using UnityEngine;

using LeopotamGroup.Common;

public class SmartCrosshair : MonoBehaviour {

	GUIStyle lineStyle; 
	bool crosshair = true;
	
	[HideInInspector]
	public Texture tx;
	public Texture2D crosshairTexture;
	public int crosshairRange = 200;
	public float minCrosshairRange = 52f;
	public float maxCrosshairRange = 100f;
	
	[HideInInspector]
	public float distance1; 
	
	bool reSize;
	public WeaponController wc;
	public float length1 = 52f;
	public float width1 = 10f;
	
	[HideInInspector]
	public bool show = true;
	
	void Start () 
	{
		crosshair = true;
		lineStyle = new GUIStyle();
		lineStyle.normal.background = crosshairTexture;
	}
	
	public void PlusSize()
	{
		reSize = true; 
	}
	
	public void Reset()
	{
		reSize = false;
	}
	
	void Update () 
	{
		float speed = PlayerManager.Instance.GetCurrentSpeed();

		if (Time.timeScale == 0) 
		{
			show = false;
		} 
		else 
		{
			// Pausing hides the crosshair; after unpausing it returns only if the weapon is not
			// aimed.
			if (!show && !wc.aimed)
			{
				show = true;
			}
		}

		if (speed == 0.05f || speed == -0.025f)
		{
			reSize = true; 
			// A lerp factor of 1 returns the end value, so this sets the limit to 80 at once.
			maxCrosshairRange = Mathf.Lerp(maxCrosshairRange, 80, 1);
		}

		if (speed == 0.1f)
		{
			reSize = true; 
			maxCrosshairRange = Mathf.Lerp(maxCrosshairRange, 120, 1);
		}

		if (speed == 0) 
		{
			reSize = true; 
			// When the player stands still, the limit eases back toward minCrosshairRange, closing
			// 5×deltaTime of the gap each frame.
			maxCrosshairRange = Mathf.Lerp(maxCrosshairRange, minCrosshairRange, Time.deltaTime * 5);
		}

		// Once set, reSize stays set until Reset runs. While it is set, length1 climbs 4.5 per
		// frame, and any value at or above the limit snaps to it, which pulls the bars in as the
		// limit falls.
		if (reSize) 
		{
			if (length1 < maxCrosshairRange)
				length1 += 4.5f;
			else 
			{
				length1 = maxCrosshairRange;
			}			
		}
		else if (speed == 0)
		{
			// This is reached only after Reset, with the player still: the gap shrinks 2.5 per
			// frame down to the minimum.
			if (length1 > minCrosshairRange)
				length1 -= 2.5f;
			else 
			{
				length1 = minCrosshairRange;
			}	
		}				
	}
	
	void OnGUI() 
	{
		if (!wc.aimed && show)
		{
			// distance1 adds to the gap; once it exceeds half the screen height, no bars are
			// drawn.
			if (distance1 <= (Screen.height/2) && crosshair)
			{
				// For example, with height 600, length1 52 and distance1 0, the top bar spans y
				// 258–283 and the bottom bar y 302–327; the side pair follows the same pattern on
				// X.
				GUI.Box(new Rect((Screen.width - width1)/ 2, (Screen.height - distance1)/ 2 - length1 + 10, 2, 25), tx, lineStyle);
				GUI.Box(new Rect((Screen.width - distance1)/ 2 - length1 + 10, (Screen.height - width1)/ 2, 25, 2), tx, lineStyle);
				
				GUI.Box(new Rect((Screen.width - width1)/ 2, (Screen.height + distance1)/ 2 + length1 - 50, 2, 25), tx, lineStyle);
				GUI.Box(new Rect((Screen.width + distance1)/ 2 + length1 - 49, (Screen.height - width1)/ 2, 25, 2), tx, lineStyle);
			}
		}
	}
}
