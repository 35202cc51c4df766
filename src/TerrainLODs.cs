/*
 * Loads a grass mask and height-map data from streaming assets. Terrain patches found as named
 * children fill a grid; simplified patches show by default, and full detail is switched on only in
 * the 3×3 block of cells round the player. A pool of grass blades is kept in a square round the
 * player: each blade is dropped by a downward ray onto the ground where the mask allows grass, or
 * parked at the area's bottom otherwise. Blades left too far behind wrap to the far side. Start's
 * endless loop alternates the terrain and grass updates across frames.
 */
using System.Collections;
using System.IO;
using LeopotamGroup.Common;

using UnityEngine;

public class TerrainLODs : MonoBehaviour {
	/// <summary>
	/// These are the grid sizes; CreateLODs looks for children named "j-i", with j from 1 to
	/// HeightInPatches and i from 1 to WidthInPatches.
	/// </summary>
	public int WidthInPatches = 8;
	public int HeightInPatches = 16;
	public GameObject terrain_original;
	public GameObject terrain_LOD;
	/// <summary>
	/// This holds a layer index, not a mask; GrassUpdate shifts 1 by it to build the raycast mask.
	/// </summary>
	public int CollisionMask;
	/// <summary>
	/// The -9999 start differs from any real cell, so the first TerrainUpdate always switches
	/// patches.
	/// </summary>
	int _playerCellX = -9999, _playerCellY = -9999;
	GameObject[, ] _originalPatches;
	GameObject[, ] _lodPatches;
	/// <summary>
	/// The union of all full-detail patch bounds. It maps world positions to cells and mask pixels,
	/// and its top and bottom give the ray start height and the height for hidden grass.
	/// </summary>
	Bounds _area;
	
	public int GrassCount = 500;
	public int GrassRadius = 30;
	public bool IsGrassVisible;
	public MeshFilter[] grass_models;
	public string MaskFile = "kordon";
	private GameObject _grassesGO;
	private byte[] _grassMaskData;
	/// <summary>
	/// Zero means the grass has not yet been laid out round the player.
	/// </summary>
	private Vector3 _savedPosition = Vector3.zero;
 
	/// <summary>
	/// Deactivating touches only the root, which hides its children. Activating also switches every
	/// descendant on, so children that were turned off before come back.
	/// </summary>
	static void SetGOActiveWithChilds (GameObject go, bool isActive) {
		go.SetActive (isActive);
		if (isActive) {
			foreach (Transform child in go.transform) {
				SetGOActiveWithChilds (child.gameObject, isActive);
			}
		}
	}
	
	/// <summary>
	/// Sets every descendant's layer; when first is true, the root keeps its own layer.
	/// </summary>
	static void SetGOLayerChilds (GameObject go, int new_layer, bool first) {
		if (!first) {
			go.layer = new_layer;
		}
		foreach (Transform child in go.transform) {
			SetGOLayerChilds (child.gameObject, new_layer, false);
		}
	}
	
	IEnumerator Start () {
		if (!string.IsNullOrEmpty (MaskFile)) {
			var grassMaskFile = string.Format ("{0}/Maps/Grasses/{1}.bytes",
			                                   Application.streamingAssetsPath, MaskFile);
			// A path with a scheme, which streamingAssetsPath has on some platforms, must be
			// fetched with WWW; other paths are read from disk.
			if (grassMaskFile.IndexOf ("://") != -1) {
				using (var www = new WWW (grassMaskFile)) {
					yield return www;
					// If the WWW request fails, the mask stays null and GrassUpdate never places
					// grass.
					if (string.IsNullOrEmpty (www.error)) {
						_grassMaskData = www.bytes;
					}
				}
			} else {
				_grassMaskData = File.ReadAllBytes (grassMaskFile);
			}
		}
		HeightMapManager.Instance.Clear ();
		if (!string.IsNullOrEmpty (MaskFile)) {
			var grassMaskFile = string.Format ("{0}/Maps/Grasses/{1}.bytes",
			                                   Application.streamingAssetsPath, MaskFile);
			if (grassMaskFile.IndexOf ("://") != -1) {
				using (var www = new WWW (grassMaskFile)) {
					yield return www;
					if (string.IsNullOrEmpty (www.error)) {
						_grassMaskData = www.bytes;
					}
				}
			} else {
				_grassMaskData = File.ReadAllBytes (grassMaskFile);
			}
			
			
			var hmMaskFile = HeightMapManager.Instance.GetMapFilePath (MaskFile);
			byte[] data = null;
			if (hmMaskFile.IndexOf ("://") != -1) {
				using (var www = new WWW (hmMaskFile)) {
					yield return www;
					data = www.bytes;
				}
			} else {
				data = File.ReadAllBytes (hmMaskFile);
			}
			HeightMapManager.Instance.LoadData (data);
		}
		Random.seed = (int)Time.realtimeSinceStartup;
		CreateLODs ();
		CreateGrassPool ();
		// The terrain and grass updates each run once every two frames, taking turns.
		while (true) {
			TerrainUpdate ();
			yield return null;
			GrassUpdate ();
			yield return null;
		}
	}

	void CreateLODs () {
		_playerCellX = -9999;
		_playerCellY = -9999;
		_originalPatches = new GameObject[WidthInPatches, HeightInPatches];
		_lodPatches = new GameObject[WidthInPatches, HeightInPatches];
		for (var i = 1; i <= WidthInPatches; i++) {
			for (var j = 1; j <= HeightInPatches; j++) {
				// The name is row-column; for example, i=2 and j=5 give "5-2", stored at index [1,
				// 4].
				var patchName = string.Empty + j + "-" + i;
				var originalTerrain = terrain_original.transform.FindChild (patchName);
				var simplifiedTerrain = terrain_LOD.transform.FindChild (patchName);
				if (originalTerrain != null && simplifiedTerrain != null) {
					_originalPatches[i - 1, j - 1] = originalTerrain.gameObject;
					_lodPatches[i - 1, j - 1] = simplifiedTerrain.gameObject;
					// The first patch starts the area, so it need not hold the world origin.
					if (_area.size == Vector3.zero) {
						_area = originalTerrain.GetComponent<MeshRenderer> ().bounds;
					} else {
						_area.Encapsulate (originalTerrain.GetComponent<MeshRenderer> ().bounds);
					}
					// Every patch starts simplified; TerrainUpdate turns full detail on near the
					// player.
					SetGOActiveWithChilds (originalTerrain.gameObject, false);
					SetGOActiveWithChilds (simplifiedTerrain.gameObject, true);
					SetGOLayerChilds (originalTerrain.gameObject, 0, true);
				} else {
					// A missing pair leaves null in both arrays, and SwitchPatch skips that cell.
					Debug.Log ("NOT A PATCH: " + patchName);
				}
			}
		}
	}
	
	void CreateGrassPool () {
		_grassesGO = new GameObject("Grass_System");
		_grassesGO.transform.parent = transform;
		_grassesGO.transform.localPosition = Vector3.zero;
		_grassesGO.transform.localRotation = Quaternion.identity;
		_grassesGO.transform.localScale = Vector3.one;

		var q = Quaternion.Euler(270, 0, 0);
		for (var i = 0; i < GrassCount; i++) {
			Vector2 pos;
			do {
				// Points drawn in a circle of radius 1.5×GrassRadius are redrawn until they fall
				// in the square of half-side GrassRadius. The circle covers the square, since the
				// corners lie at about 1.41×radius, so blades spread evenly over the square.
				pos = Random.insideUnitCircle * GrassRadius * 1.5f;
			} while (Mathf.Abs(pos.x) > GrassRadius || Mathf.Abs(pos.y) > GrassRadius);
			// X and Y share one 1–3 scale and Z gets its own; the 270° turn about X points the
			// mesh's Z upward.
			var scale = new Vector2 (Random.Range(1f, 3f), Random.Range(1f, 3f));
			var grassGO = new GameObject(i.ToString());
			grassGO.transform.parent = _grassesGO.transform;
			grassGO.transform.localPosition = new Vector3(pos.x, 0, pos.y);
			grassGO.transform.localRotation = q;
			grassGO.transform.localScale = new Vector3(scale.x, scale.x, scale.y);
			var mf = grassGO.AddComponent<MeshFilter>();
			var mr = grassGO.AddComponent<MeshRenderer>();
			// grass_models must hold at least one entry with a renderer.
			var n = Random.Range(0, grass_models.Length);
			mf.sharedMesh = grass_models[n].sharedMesh;
			mr.sharedMaterial = grass_models[n].renderer.sharedMaterial;
		}
	}

	void SwitchPatch (int x, int y, bool enable) {
		// Coordinates are 1-based; cells off the grid, including the -9999 start cell's
		// neighbours, and cells missing a patch are ignored.
		if (x < 1 || x > WidthInPatches || y < 1 || y > HeightInPatches || _originalPatches[x - 1, y - 1] == null) {
			return;
		}
		SetGOActiveWithChilds (_originalPatches[x - 1, y - 1], enable);
		SetGOActiveWithChilds (_lodPatches[x - 1, y - 1], !enable);
	}

	void TerrainUpdate () {
		var playerPos = PlayerManager.Instance.CachedTransform.position;
		// For example, an area 800 wide starting at x=-400 with 8 patches has cells 100 wide, and
		// x=-150 falls in column 1+floor(250/100) = 3.
		var cellWidth = _area.size.x / WidthInPatches;
		var cellHeight = _area.size.z / HeightInPatches;
		var currentX = 1 + Mathf.FloorToInt ((playerPos.x - _area.min.x) / cellWidth);
		var currentY = 1 + Mathf.FloorToInt ((playerPos.z - _area.min.z) / cellHeight);
		// The old 3×3 block goes to simplified first and the new block to full detail second, so
		// cells shared by both blocks end up enabled.
		if (_playerCellX != currentX || _playerCellY != currentY) {
			SwitchPatch (_playerCellX - 1, _playerCellY - 1, false);
			SwitchPatch (_playerCellX, _playerCellY - 1, false);
			SwitchPatch (_playerCellX + 1, _playerCellY - 1, false);
			SwitchPatch (_playerCellX - 1, _playerCellY, false);
			SwitchPatch (_playerCellX, _playerCellY, false);
			SwitchPatch (_playerCellX + 1, _playerCellY, false);
			SwitchPatch (_playerCellX - 1, _playerCellY + 1, false);
			SwitchPatch (_playerCellX, _playerCellY + 1, false);
			SwitchPatch (_playerCellX + 1, _playerCellY + 1, false);
			SwitchPatch (currentX - 1, currentY - 1, true);
			SwitchPatch (currentX, currentY - 1, true);
			SwitchPatch (currentX + 1, currentY - 1, true);
			SwitchPatch (currentX - 1, currentY, true);
			SwitchPatch (currentX, currentY, true);
			SwitchPatch (currentX + 1, currentY, true);
			SwitchPatch (currentX - 1, currentY + 1, true);
			SwitchPatch (currentX, currentY + 1, true);
			SwitchPatch (currentX + 1, currentY + 1, true);
			_playerCellX = currentX;
			_playerCellY = currentY;
		}
	}
	
	void GrassUpdate () {
		var playerPos = PlayerManager.Instance.CachedTransform.position;
		var collisionMask = 1 << CollisionMask;
		if (IsGrassVisible && _grassMaskData != null) {
			RaycastHit hit;
			if (_savedPosition == Vector3.zero) {
				// The first layout drops each blade's offset from the player, starting at the top
				// of the area, straight down.
				_savedPosition = new Vector3(playerPos.x, _area.max.y, playerPos.z);
				foreach (Transform child in _grassesGO.transform) {
					var worldPos = _savedPosition + child.localPosition;
					if (Physics.Raycast(worldPos, -Vector3.up, out hit, 1000, collisionMask)) {
						// The mask is 1024×1024 bytes, one per pixel, with Z flipped, so a point
						// at the area's minimum z reads row 1023. A byte over 200 marks grass; any
						// other value, or a missed ray, parks the blade at the area's bottom.
						var imgX = Mathf.Clamp ((int)(1023f * (worldPos.x - _area.min.x) / _area.size.x),
						                        0, 1023);
						var imgY = 1023 - Mathf.Clamp ((int)(1023f * (worldPos.z - _area.min.z) / _area.size.z),
						                               0, 1023);
						var result = _grassMaskData[imgX + imgY * 1024];
						child.localPosition = new Vector3(worldPos.x,
						                                  result > 200 ? (worldPos.y - hit.distance) : _area.min.y,
						                                  worldPos.z);
					} else {
						child.localPosition = new Vector3(worldPos.x,
						                                  _area.min.y,
						                                  worldPos.z);
					}
				}
			} else {
				var diff = playerPos - _savedPosition;
				// The blades are laid out again only after the player moves more than one unit in
				// X or Z since the last layout.
				if (Mathf.Abs (diff.x) > 1 || Mathf.Abs (diff.z) > 1) {
					var currentPos = playerPos;
					Vector2 vPos = new Vector3 (0, 0);
					Vector3 vLPos = new Vector3 (0, 0, 0);
					var wrapDistance = GrassRadius * 2;
					foreach (Transform child in _grassesGO.transform) {
						vPos.Set (Mathf.Abs (currentPos.x - child.position.x),
						          Mathf.Abs (currentPos.z - child.position.z));
						
						// A blade beyond GrassRadius on an axis jumps 2×GrassRadius along the
						// direction of movement on that axis, or on both axes if it is out on
						// both. For example, with radius 30 and movement in +x, a blade 31 behind
						// the player lands 29 ahead.
						if (vPos.x > GrassRadius || vPos.y > GrassRadius) {
							if (Mathf.Abs (vPos.x) < GrassRadius) {
								vLPos.Set (child.localPosition.x,
								           _area.max.y,
								           child.localPosition.z + wrapDistance * Mathf.Sign (diff.z));
							} else if (Mathf.Abs (vPos.y) < GrassRadius) {
								vLPos.Set (child.localPosition.x + wrapDistance * Mathf.Sign (diff.x),
								           _area.max.y,
								           child.localPosition.z);
							} else {
								vLPos.Set (child.localPosition.x + wrapDistance * Mathf.Sign (diff.x),
								           _area.max.y,
								           child.localPosition.z + wrapDistance * Mathf.Sign (diff.z));
							}
							if (Physics.Raycast(vLPos, -Vector3.up, out hit, 1000, collisionMask)) {
								var imgX = Mathf.Clamp ((int)(1023f * (vLPos.x - _area.min.x) / _area.size.x),
								                        0, 1023);
								var imgY = 1023 - Mathf.Clamp ((int)(1023f * (vLPos.z - _area.min.z) / _area.size.z),
								                               0, 1023);
								var result = _grassMaskData[imgX + imgY * 1024];
								child.localPosition = new Vector3(vLPos.x,
								                                  result > 200 ? (vLPos.y - hit.distance) : _area.min.y,
								                                  vLPos.z);
							} else {
								child.localPosition = new Vector3(vLPos.x,
								                                  _area.min.y,
								                                  vLPos.z);
							}
						}
					}
					// The new anchor is the player's position at the height of the area's top, so
					// the next check measures from here.
					_savedPosition = new Vector3 (playerPos.x, _area.max.y, playerPos.z);
				}
			}
		} else if (_savedPosition != Vector3.zero) {
			// Hidden grass or no mask resets the layout so it is rebuilt round the player when
			// shown again; the blades, laid out in world coordinates, go back to offsets from it.
			foreach (Transform child in _grassesGO.transform) {
				child.localPosition = new Vector3(child.localPosition.x - _savedPosition.x, 0, child.localPosition.z - _savedPosition.z);
			}
			_savedPosition = Vector3.zero;
		}
	}
}
