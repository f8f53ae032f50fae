/*
 * Keeps the vehicle changing lanes for as long as this behaviour exists. It switches the
 * navigator's flag on in Awake and off again in OnDestroy.
 */
using CyneRen.Gameplay.Traffic;
using CyneRen.Configuration;
using UnityEngine;

namespace CyneRen.Gameplay.Violations.SpawnTime
{
  [RequireComponent(typeof(VehicleNavigator))]
  public class DangerousLaneChangingBehaviour : ViolationBehaviour
  {
    private VehicleNavigator vehicleNavigator;

    public override ViolationType ViolationType
    {
      get { return ViolationType.DangerousLaneChanging; }
    }

    protected override void Awake ()
    {
      base.Awake();

      vehicleNavigator = GetComponent<VehicleNavigator>();
      vehicleNavigator.KeepChangingLanes = true;
    }

    protected override void OnDestroy ()
    {
      base.OnDestroy();

      vehicleNavigator.KeepChangingLanes = false;
    }
  }
}
