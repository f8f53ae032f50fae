namespace CyneRen.Gameplay.Safety
{
	public interface ISafetyFocusProvider
	{
		SafetyFocus CurrentSafetyFocus { get; }
	}
}
