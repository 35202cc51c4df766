/*
 * Defines the dog agents and their three variants, plus parameter subclasses that override a few
 * dog defaults. Every variant constructor runs the Dog constructor first. That constructor sets
 * the Dog type and health and fetches or registers DogParameters under the Dog type; the variant
 * then sets its own type and repeats the lookup-or-create for its own parameters class. Whichever
 * agent of a type is built first creates the parameters instance that all later agents of that
 * type share.
 */
using System;
using UnityEngine;
using LeopotamGroup.Common;
namespace GalnoLor
{
	public class Dog : Agent
	{
		public Dog(uint _id, Vector3 _position, Location _location) : base(_id, _position, _location)
		{
			type = AgentTypes.Dog;
			isHuman = false;
			health = 100;
			maxHealth = 100;

			// The shared instance is created only when the registry has no entry yet.
			if (AgentParametersByType.Instance.GotParameters(type))
			{
				parameters = AgentParametersByType.Instance.GetParameters(type);
			}
			else
			{
				parameters = new DogParameters();
				AgentParametersByType.Instance.AddParameters(type, parameters);
			}
		}
	}

	[Serializable]
	public sealed class DogWeakParameters : DogParameters
	{
		/// <summary>
		/// The base constructor runs first, so the assignments here replace the DogParameters
		/// values, including the immunity and attack objects it created.
		/// </summary>
		public DogWeakParameters() : base()
		{
			panicThreshold = 0.2f;
			
			rank = 0; //0 - 401 (401 - 801), 801 - 1201 - min,max ranks
			
			immunities = new DogImmunitiesWeak();
			
			attackParams = new DogAttackParamsWeak();
			
			// Narrows sight compared with the dog defaults: eyeFov 110 to 100, eyeRange 30 to 20,
			// and timeQuant 0.001 to 0.003.
			eyeFov = 100.0f;
			eyeRange = 20.0f;

			timeQuant = 0.003f;
		}
	}
	public sealed class DogWeak : Dog
	{
		public DogWeak(uint _id, Vector3 _position, Location _location) : base(_id, _position, _location)
		{
			// The base Dog constructor has already assigned Dog parameters and may have registered
			// them; these lines replace them with the weak variant's entry.
			type = AgentTypes.DogWeak;
			isHuman = false;
			health = 100;
			maxHealth = 100;

			if (AgentParametersByType.Instance.GotParameters(type))
			{
				parameters = AgentParametersByType.Instance.GetParameters(type);
			}
			else
			{
				parameters = new DogWeakParameters();
				AgentParametersByType.Instance.AddParameters(type, parameters);
			}
		}
	}

	[Serializable]
	public sealed class DogNormalParameters : DogParameters
	{
		public DogNormalParameters() : base()
		{
			panicThreshold = 0.2f;
			
			rank = 401; //0 - 401 (401 - 801), 801 - 1201 - min,max ranks
			
			// Sets the same immunity class that DogParameters already assigns, and swaps in the
			// normal attack set.
			immunities = new DogImmunitiesNormal();

			attackParams = new DogAttackParamsNormal();
		}
	}
	public sealed class DogNormal : Dog
	{
		public DogNormal(uint _id, Vector3 _position, Location _location) : base(_id, _position, _location)
		{
			type = AgentTypes.DogNormal;
			isHuman = false;
			health = 100;
			maxHealth = 100;
			if (AgentParametersByType.Instance.GotParameters(type))
			{
				parameters = AgentParametersByType.Instance.GetParameters(type);
			}
			else
			{
				parameters = new DogNormalParameters();
				AgentParametersByType.Instance.AddParameters(type, parameters);
			}
		}
	}

	[Serializable]
	public sealed class DogStrongParameters : DogParameters
	{
		public DogStrongParameters() : base()
		{
			panicThreshold = 0.2f;
			
			rank = 801; //0 - 401 (401 - 801), 801 - 1201 - min,max ranks
			
			// The strong variant keeps the base sight values and changes only rank, immunities and
			// attacks.
			immunities = new DogImmunitiesStrong();
			
			attackParams = new DogAttackParamsStrong();
		}
	}
	public sealed class DogStrong : Dog
	{
		public DogStrong(uint _id, Vector3 _position, Location _location) : base(_id, _position, _location)
		{
			type = AgentTypes.DogStrong;
			isHuman = false;
			health = 100;
			maxHealth = 100;
			if (AgentParametersByType.Instance.GotParameters(type))
			{
				parameters = AgentParametersByType.Instance.GetParameters(type);
			}
			else
			{
				parameters = new DogStrongParameters();
				AgentParametersByType.Instance.AddParameters(type, parameters);
			}
		}
	}
}
