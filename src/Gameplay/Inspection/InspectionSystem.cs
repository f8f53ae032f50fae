/*
 * Resolves a player's inspection of an actor. If the actor has the chosen violation, the violation
 * is removed and the score manager rewards the catch. Either way, an InspectionResult with the
 * outcome is raised through OnInspection. A null actor is ignored, and nothing is raised for it.
 */
using System;
using CyneRen.Gameplay.Actors;
using CyneRen.Configuration;
using CyneRen.Score;
namespace CyneRen.Gameplay.Inspection
{
	public class InspectionSystem: IInspectionResolver
	{
		public InspectionSystem (IScoreManager scoreManager)
		{
			this.scoreManager = scoreManager;
		}

		public event Action<InspectionResult> OnInspection;
		public void Inspect (Actor actor, ViolationType violationType)
		{
			if (actor != null) {
				var successful = actor.HasViolation (violationType);
				if (successful) {
					actor.RemoveViolation (violationType);
					scoreManager.RewardViolationCatch ();
				}
				if (OnInspection != null) {
					OnInspection (new InspectionResult (violationType, successful));
				}
			}
		}

#region private
		private readonly IScoreManager scoreManager;
#endregion
	}
}
