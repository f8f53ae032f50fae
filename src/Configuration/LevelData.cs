/*
 * Per-level settings stored as an asset: the city, the allowed violations, how many vehicles and
 * pedestrians ActorsSystem keeps alive, and the level's time values.
 */
using UnityEngine;

namespace CyneRen.Configuration
{
    public class LevelData : ScriptableObject
    {
        public int LevelNo;
        public string LocaleName;
        public CityData City;
        public ViolationData[] Violations;

        public int SafeTreshold;

        public int NumberOfVehicles;
        public int NumberOfPedestrians;

        public int InitialTime;
        public int BonusTime;
        public int PenaltyTime;

        public float InitialisationDuration;
    }
}
