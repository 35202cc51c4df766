/*
 * Singleton exposing one static LODParams instance whose two LOD defaults are 10 and 30.
 */
using UnityEngine;
using LeopotamGroup.Common;

public class GlobalParams : UnitySingleton < GlobalParams >{
	public class LODParams {
		public float LOD_Distance = 10f;
		public float LOD_Billboard = 30f;
	}
	
	public static readonly LODParams LODSettings = new LODParams ();
}
