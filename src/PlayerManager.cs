/*
 * Singleton on the player object that caches its transform and CharacterMotor and starts health at
 * 100.
 */
using UnityEngine;
using LeopotamGroup.Common;

public sealed class PlayerManager : UnitySingleton<PlayerManager> {
	
	public CharacterMotor CharacterMotor { get; private set; }
	public Transform CachedTransform { get; private set; }
	
	public short health { get; private set; }
	
	protected override void Awake () {
		base.Awake();
		// Only the instance that Instance returns initialises its fields.
		if (this != PlayerManager.Instance) return;
		
		health = 100;
		
		CachedTransform = transform;
		CharacterMotor = GetComponent<CharacterMotor>();
	}
	
	public bool IsJumping() {
		return CharacterMotor.isJump;
	}
	
	public float GetCurrentSpeed() {
		return CharacterMotor.movement.velocity.magnitude;
	}
}
