/*
 * Pairs a violation type with the bonus safety points awarded for catching it while it is the
 * current focus.
 */
using CyneRen.Configuration;
namespace CyneRen.Gameplay.Safety
{
	public struct SafetyFocus
	{

		public SafetyFocus (ViolationType violationType, int bonus)
		{
			ViolationType = violationType;
			Bonus = bonus;
		}

#region members
		public readonly ViolationType ViolationType;
		public readonly int Bonus;
#endregion
	}
}
