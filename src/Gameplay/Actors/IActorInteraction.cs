using System;

namespace CyneRen.Gameplay.Actors
{
    public interface IActorInteraction
    {
        event Action<Actor> ActorSelected;
    }
}
