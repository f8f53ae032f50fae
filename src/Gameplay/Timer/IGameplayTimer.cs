using System;
namespace CyneRen.Gameplay.Timer
{
	public interface IGameplayTimer
	{
		float InitialTime{ get; }
		float RemainingTime{ get; }
		event Action<float> OnTimeAdjusted;
	}
}
