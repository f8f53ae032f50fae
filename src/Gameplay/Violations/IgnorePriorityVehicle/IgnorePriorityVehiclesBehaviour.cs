/*
 * Watches a violating vehicle and remembers the path it holds at Awake. The behaviour removes
 * itself once the vehicle is on another path, and if it is destroyed while the vehicle is still on
 * that path, the whole vehicle is destroyed.
 */
using UnityEngine;

using CyneRen.Gameplay.Traffic;
using CyneRen.Configuration;

namespace CyneRen.Gameplay.Violations.IgnorePriorityVehicle
{
  public class IgnorePriorityVehiclesBehaviour : ViolationBehaviour
  {
    private NavigationPath breachPath;

    public override ViolationType ViolationType
    {
      get { return ViolationType.IgnoreEmergencyVehicles; }
    }

    protected override void Awake ()
    {
      base.Awake();

      breachPath = Navigator.CurrentPath;
    }

    protected override void Update ()
    {
      base.Update();

      // Destroy breach if paths have changed
      if(Navigator.CurrentPath != breachPath)
        Destroy(this);
    }

    protected override void OnDestroy ()
    {
      base.OnDestroy();

      // Actor got away without being caught
      if(Navigator.CurrentPath == breachPath)
        Destroy(gameObject);
    }
  }
}
