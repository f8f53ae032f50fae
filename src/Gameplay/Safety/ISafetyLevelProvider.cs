namespace CyneRen.Gameplay.Safety
{
	public interface ISafetyLevelProvider
	{
		int CurrentSafety { get; }
		int MaxSafety { get; }
	}
}
