namespace CyneRen.Configuration
{
    /// <summary>
    /// Every violation the game knows. SpawnTimeViolationType casts its values to this enum, so the
    /// numbers are fixed: 1 to 21 in alphabetical order.
    /// </summary>
    public enum ViolationType
    {
        BrakeLightFault = 1,
        DangerousLaneChanging = 2,
        DrivingOnHardShoulder = 3,
        DrunkDriver = 4,
        ExhaustSmoke = 5,
        FollowingTooClosely = 6,
        HeadlightFault = 7,
        IgnoreEmergencyVehicles = 8,
        IgnoreRedVehicle = 9,
        IllegalHorn = 10,
        IllegalParking = 11,
        IllegalUTurn = 12,
        LoudMusic = 13,
        MotorcycleOnPavement = 14,
        MotorcycleWrongDirection = 15,
        NoHelmetRider = 16,
        PedestrianNotUsingFootbridge = 17,
        PedestrianWalksOnRoad = 18,
        SpeedLimitViolation = 19,
        TurningFromOuterLane = 20,
        TurningWithoutSignal = 21
    }
}
