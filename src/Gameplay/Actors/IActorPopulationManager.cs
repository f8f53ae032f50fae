namespace CyneRen.Gameplay.Actors
{
    public interface IActorPopulationManager
    {
        void RegisterVehicleSpawner(VehicleSpawner vehicleSpawner);
        void UnregisterVehicleSpawner(VehicleSpawner vehicleSpawner);
        void RegisterPedestrianSpawner(PedestrianSpawner pedestrianSpawner);
        void UnregisterPedestrianSpawner(PedestrianSpawner pedestrianSpawner);
    }
}
