/*
 * Makes a vehicle tailgate by halving its following distance and driving 1.5 times faster while
 * the behaviour is attached.
 */
using CyneRen.Gameplay.Traffic;
using UnityEngine;

namespace CyneRen.Gameplay.Violations.SpawnTime
{
  [RequireComponent(typeof(VehicleNavigator))]
  public class FollowingDistanceViolationBehaviour : ViolationBehaviour
  {
    private VehicleNavigator vehicleNavigator;


    public override Configuration.ViolationType ViolationType
    {
      get { return Configuration.ViolationType.FollowingTooClosely; }
    }


    protected override void Awake()
    {
      base.Awake();

      vehicleNavigator = GetComponent<VehicleNavigator>();
      vehicleNavigator.FollowingDistanceMultiplier = 0.5f;
      vehicleNavigator.SpeedMultiplier = 1.5f;
    }

    protected override void OnDestroy()
    {
      base.OnDestroy();

      // Both multipliers are reset to 1 rather than to their earlier values, so any other
      // multiplier set on this navigator is lost.
      vehicleNavigator.SpeedMultiplier = 1.0f;
      vehicleNavigator.FollowingDistanceMultiplier = 1.0f;
    }
  }
}
