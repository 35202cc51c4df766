// Stand-in for the NGUI plug-in's UIGrid: only the row spacing the main menu reads.
using UnityEngine;

public class UIGrid : MonoBehaviour {
	public float cellHeight = 200f;
}
