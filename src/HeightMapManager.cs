/*
 * Singleton that reads a heightmap from raw bytes and returns terrain heights by bilinear
 * interpolation between samples. The bytes hold four little-endian 16-bit header values (width,
 * length, scale, elevation) followed by width×length samples.
 */
using UnityEngine;

public sealed class HeightMapManager {
	public static readonly HeightMapManager Instance = new HeightMapManager();

	public bool IsLoaded{get; private set;}

	const int HeaderDataLength = 4; // 4 in shorts

	public const float InvNormalizer = 1.5259488e-05f;
	byte[] _data;
	int _width, _length, _scale, _elevation;

	HeightMapManager() {
		Clear();
	}

	public void Clear() {
		IsLoaded = false;
		_data = null;
	}

	public string GetMapFilePath(string mapName) {
		return string.Format("{0}/Maps/Heights/{1}.bytes", Application.streamingAssetsPath, mapName);
	}

	
	public void LoadData(byte[] data) {
		Clear();

		_data = data;

		_width = GetData(-HeaderDataLength);
		_length = GetData(-HeaderDataLength + 1);
		_scale = GetData(-HeaderDataLength + 2);
		_elevation = GetData(-HeaderDataLength + 3);

		IsLoaded = true;
	}
	
	public Vector3 GetPoint(Vector3 pos) {
		pos.y = GetHeight(pos);
		return pos - new Vector3(0.03067017f, 17.06697f, 0.001220703f); // true magic number
	}
	
	public float GetHeight(Vector3 pos) {
		int i = Mathf.FloorToInt(pos.x/_scale);
		int j = Mathf.FloorToInt(pos.z/_scale);

		// Outside the grid, or on its last row or column where no i+1 or j+1 sample exists, the
		// height is -1.
		if (i < 0 || i >= _width-1 || j < 0 || j >= _length-1)
			return -1.0f;

		// Example: scale 4 and x 10 give i 2 and fx 0.5, halfway between samples 2 and 3.
		float fx = pos.x%_scale/_scale;
		float fz = pos.z%_scale/_scale;
		
		long v = (long)_width*j + i;
		
		float a1 = Mathf.Lerp(GetData(v), GetData(v+1), fx);
		v += _width;
		float a2 = Mathf.Lerp(GetData(v), GetData(v+1), fx);
		
		float normalizedHeight = Mathf.Lerp(a1, a2, fz); 

		return normalizedHeight*InvNormalizer*_elevation;
	}

	ushort GetData(long offset) {
		// Offset counts shorts after the header: GetData(-4) reads bytes 0 and 1 (width), and
		// GetData(0) reads bytes 8 and 9.
		offset += HeaderDataLength;
		offset <<= 1;

		return (ushort)(_data[offset] + (_data[offset+1] << 8));
	}
}
