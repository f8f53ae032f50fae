using System;
using CyneRen.Configuration;
using CyneRen.Gameplay.Actors;
namespace CyneRen.Gameplay.Inspection
{
	public interface IInspectionResolver
	{
		event Action<InspectionResult> OnInspection;
		void Inspect (Actor actor, ViolationType violationType);
	}
}
