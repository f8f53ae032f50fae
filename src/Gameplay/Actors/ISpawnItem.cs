namespace CyneRen.Gameplay.Actors
{
    public interface ISpawnItem
    {
        Actor GetPrefab();
        int GetProbabilityWeight();
    }
}
