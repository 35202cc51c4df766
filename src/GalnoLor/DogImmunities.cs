/*
 * Three Immunities subclasses for the normal, weak and strong dog, each overwriting all nine
 * inherited fields in its constructor.
 */
namespace GalnoLor
{
	public sealed class DogImmunitiesNormal : Immunities
	{
		public DogImmunitiesNormal()
		{
			burn_immunity     = 1.0f;
			strike_immunity   = 1.0f;
			shock_immunity    = 1.0f;
			// Only wound and fire wound differ between the three variants: weak 0.7 and 0.8,
			// normal 0.5 and 0.5, strong 0.3 and 0.35; the other seven fields are identical in all
			// three.
			wound_immunity    = 0.5f;
			radiation_immunity = 0.0f;
			telepatic_immunity = 1.0f;
			chemical_burn_immunity = 1.0f;
			explosion_immunity = 0.55f;
			fire_wound_immunity = 0.50f;
		}
	}


	public sealed class DogImmunitiesWeak : Immunities
	{
		public DogImmunitiesWeak()
		{
			burn_immunity     = 1.0f;
			strike_immunity   = 1.0f;
			shock_immunity    = 1.0f;
			wound_immunity    = 0.7f;
			radiation_immunity = 0.0f;
			telepatic_immunity = 1.0f;
			chemical_burn_immunity = 1.0f;
			explosion_immunity = 0.55f;
			fire_wound_immunity = 0.8f;
		}
	}


	public sealed class DogImmunitiesStrong : Immunities
	{
		public DogImmunitiesStrong()
		{
			burn_immunity     = 1.0f;
			strike_immunity   = 1.0f;
			shock_immunity    = 1.0f;
			wound_immunity    = 0.3f;
			radiation_immunity = 0.0f;
			telepatic_immunity = 1.0f;
			chemical_burn_immunity = 1.0f;
			explosion_immunity = 0.55f;
			fire_wound_immunity = 0.35f;
		}
	}
}
