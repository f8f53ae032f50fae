using System;
using CyneRen.Gameplay.Landmarks;

namespace CyneRen.Gameplay
{
    public interface IGameplayStateProvider
    {
        event Action<GameplayState> StateChanged;
        GameplayState State { get; set; }
        GameplayState PreviousState { get; }
        LandmarkPin ActiveLandmarkPin { get; set; }
        void SwitchStateTemporary(GameplayState temporaryState, GameplayState finalState, float duration);
    }
}
