/*
 * Holds nine float immunity values, all defaulting to zero; subclasses such as the dog variants
 * set them in their constructors.
 */
namespace GalnoLor
{
	public class Immunities
	{
		public float burn_immunity     = 0.0f;
		public float strike_immunity   = 0.0f;
		public float shock_immunity    = 0.0f;
		public float wound_immunity    = 0.0f;
		public float radiation_immunity = 0.0f;
		public float telepatic_immunity = 0.0f;
		public float chemical_burn_immunity = 0.0f;
		public float explosion_immunity = 0.0f;
		public float fire_wound_immunity = 0.0f;
	}
}
