namespace CyneRen.Gameplay
{
    /// <summary>
    /// The states a level passes through, held by IGameplayStateProvider.
    /// </summary>
    public enum GameplayState
    {
        Initialisation,
        ObserveTraffic,
        Inspection,
        DisplayInspectionResult,
        DisplayLandmarkInfo,
        DisplayGameplayResult,
        LevelComplete,
        EndOfGameplay,
        PauseMenu,
        Tutorial,
        Parking
    }
}
