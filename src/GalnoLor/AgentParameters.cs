using UnityEngine;
namespace GalnoLor
{
	/// <summary>
	/// Per-type tuning data, shared by reference across all agents of one type, so editing a field
	/// affects all of them.
	/// </summary>
	public class AgentParameters
	{
		public float minSpeed;
		public float maxSpeed;
		public float searchSpeed;
		public float locationChooseInterval;

		public SpawnInventoryItem[] spawnItems;

		public byte weaponType;

		public byte detectorType;

		public float panicThreshold;

		public int rank;
		
		public float crashSpeedMin;
		public float crashSpeedMax;

		public float collisionDamageFactor;

		public float mass;

		//---------------------------------------------------------------------------------------------------velocity 


		//WALK MOVEMENT NORMAL (FWD)
		//x - max velocity, 
		//y - time to max velocity, 
		//z - time to min velocity from max, 
		//w - min/max velocity
		public Vector4 velocityWalkFwdNormal;
		
		//WALK MOVEMENT DAMAGED (FWD)
		//x - max velocity, 
		//y - time to max velocity, 
		//z - time to min velocity from max, 
		//w - min/max velocity
		public Vector4 velocityWalkFwdDamaged;
		
		//RUN MOVEMENT NORMAL (FWD)
		//x - max velocity, 
		//y - time to max velocity, 
		//z - time to min velocity from max, 
		//w - min/max velocity
		public Vector4 velocityRunFwdNormal;
		
		//RUN MOVEMENT DAMAGED (FWD)
		//x - max velocity, 
		//y - time to max velocity, 
		//z - time to min velocity from max, 
		//w - min/max velocity
		public Vector4 velocityRunFwdDamaged;
		
		//WALK MOVEMENT NORMAL (BWD)
		//x - max velocity, 
		//y - time to max velocity, 
		//z - time to min velocity from max, 
		//w - min/max velocity
		public Vector4 velocityWalkBwdNormal;
		
		//WALK MOVEMENT DAMAGED (BWD)
		//x - max velocity, 
		//y - time to max velocity, 
		//z - time to min velocity from max, 
		//w - min/max velocity
		public Vector4 velocityWalkBwdDamaged;
		
		//RUN MOVEMENT NORMAL (BWD)
		//x - max velocity, 
		//y - time to max velocity, 
		//z - time to min velocity from max, 
		//w - min/max velocity
		public Vector4 velocityRunBwdNormal;
		
		//RUN MOVEMENT DAMAGED (BWD)
		//x - max velocity, 
		//y - time to max velocity, 
		//z - time to min velocity from max, 
		//w - min/max velocity
		public Vector4 velocityRunBwdDamaged;

		//dragging velocity parameters
		//x - max velocity, 
		//y - time to max velocity, 
		//z - time to min velocity from max, 
		//w - min/max velocity
		public Vector4 velocityDrag;

		//stealing from pocket velocity parameters
		//x - max velocity, 
		//y - time to max velocity, 
		//z - time to min velocity from max, 
		//w - min/max velocity
		public Vector4 velocitySteal;

		public float accelCalm;
		public float accelAggressive;

		public float minAttackDist;
		public float maxAttackDist;

		public HitType hitType;

		//min allowed dist between agents
		public float asMinDist;

		//check distance step
		public float asStep;

		//jump factor
		public float jumpFactor;

		//jump delay
		public float jumpDelay;

		//min allowed distance to start jump down
		public float jumpMinDist;

		//allowed distance to jump directly
		public float jumpMaxDist;

		//max normal angle for jumping directly
		public float jumpMaxAngle;

		//min trace distance for FSM switching to jump state
		public float jumpTraceDist;
			
		/// <summary>
		/// Subtracted from satiety on every tick as coefficient times updatePeriod; example: 0.0001
		/// * 0.5 = 0.00005 per tick.
		/// </summary>
		public float hungerCoeff;
		
		/// <summary>
		/// Subtracted from radiation per tick, and the result is clamped at 0.
		/// </summary>
		public float radiationCoeff;
		
		public float satietyPowerCoeff;
		
		public float satietyHealthCoeff;
		
		public float satietyCriticalLvl;
		
		public float radiationHealthCoef;
		
		/// <summary>
		/// Added to morale per tick with no upper clamp.
		/// </summary>
		public float moraleCoeff;

		public float healthHitPart;
		
		public float powerHitPart;
		
		/// <summary>
		/// Added to psyHealth per tick, and the result is capped at 1.
		/// </summary>
		public float psyHealthCoeff;
		
		/// <summary>
		/// Agent.OnHit scales hit power by wound_immunity from this object, so it must not be null.
		/// </summary>
		public Immunities immunities;
		
		public float bleedingCoeff;
		
		public float woundIncarnationCoeff;
		
		public float minWoundSize;
		
		//sleep prerequisites
		public float sleepHealth;
		
		public float sleepPower;
		
		public float sleepSatiety;

		public float sleepRadiation;

		public float sleepPsyHealth;

		//food
		public float eatFreq;
		public float eatSlice;
		public float eatSliceWeight;
		public float satietyThreshold;

		/// <summary>
		/// OnHit takes away this amount times the health lost.
		/// </summary>
		public float moraleHitQuant;
		public float moraleAttackSuccessQuant;
		public float moraleTakeHeartSpeed;
		public float moraleDespondentSpeed;
		public float moraleStableSpeed;
		public float moraleDespondentThreashold;

		public string soundIdle;
		public string soundEat;
		/// <summary>
		/// Played with about a 50% chance when the agent comes close in LOD.
		/// </summary>
		public string soundAggressive;
		public string soundAttack;
		public string soundAttack_hit;
		public string soundTakeDamage;
		public string soundDie;
		public string soundBkgnd;
		public string soundThreaten;
		public string soundLanding;
		public string soundSteal;
		public string soundPanic;
		public string soundGrowling;
		public string soundDieInAnomaly;
		/// <summary>
		/// Played with about a 50% chance when the agent changes LOD but stays at 3 or above.
		/// </summary>
		public string soundDistantIdle;

		//idle
		public float idleSoundDelay;
		
		public float eatSoundDelay;
		
		public float attackSoundDelay;

		public float distantIdleSoundDelay;
		public float distantIdleSoundRange;

		public float soundThreshold;
		
		public float maxHearDist;
		
		public float eyeFov;
		
		public float eyeRange;
		
		public float minViewDistance;
		
		public float maxViewDistance;
		
		public float visibilityThreshold;
		
		public float alwaysVisibleDistance;
		
		public float timeQuant;
		
		public float decreaseValue;
		
		public float velocityFactor;
		
		public float luminocityFactor;
		
		public float transparencyThreshold;
		
		public float damagedThreshold;
		
		public float damage;
		
		public float criticalWoundThreshold;
		
		public float criticalWoundDecreaseQuant;
		
		public string criticalWoundAnimHead;
		
		public string criticalWoundBonesHead;
		
		public string criticalWoundAnimTorso;
		
		public string criticalWoundBonesTorso;
		
		public string criticalWoundAnimLegs;
		
		public string criticalWoundBonesLegs;
		
		public int dayTimeBegin;
		
		public int dayTimeEnd;
		
		public float minSatiety;
		
		public float maxSatiety;
		
		public LocationTypes locationType;
		
		public byte squadAttackAlgorithm;

		public AttackParams attackParams;
	}

	public class AttackParams
	{
		public AttackParamsStruct standAttack0;
		public AttackParamsStruct standAttack1;
		public AttackParamsStruct standAttack2;
		public AttackParamsStruct standAttack3;
	}

	public struct AttackParamsStruct
	{
		public float time;
		public float hitPower;
		public float impulse;
		public Vector3 impulseDir;
		public Vector4 fieldOfHitTest;
		public float testDist;

		public AttackParamsStruct(float time, float hitPower, float impulse, Vector3 impulseDir, Vector4 fieldOfHitTest, float testDist)
		{
			this.time = time;
			this.hitPower = hitPower;
			this.impulse = impulse;
			this.impulseDir = impulseDir;
			this.fieldOfHitTest = fieldOfHitTest;
			this.testDist = testDist;
		}
	}

	//Spawn items
	public struct SpawnInventoryItem
	{
		public InventoryItemName type;
		public float probability;
		
		public SpawnInventoryItem(InventoryItemName type, float probability)
		{
			this.type = type;
			this.probability = probability;
		}
	}
	
	public class AgentDamage
	{
		public Vector2 def;
		public Vector2 spine;
		public Vector2 neck;
		public Vector2 head;
		
	}
}
