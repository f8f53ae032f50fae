/*
 * Makes an actor move 1.5 times faster whenever it is the only occupier of its current path. It
 * drops back to normal speed when others share the path or when the behaviour is removed.
 */
using CyneRen.Gameplay.Traffic;
using UnityEngine;

namespace CyneRen.Gameplay.Violations.SpawnTime
{
  [RequireComponent(typeof(Navigator))]
  public class SpeedLimitViolationBehaviour : ViolationBehaviour
  {
    public override Configuration.ViolationType ViolationType
    {
      get { return Configuration.ViolationType.SpeedLimitViolation; }
    }

    protected override void Update()
    {
      base.Update();

      // This is re-evaluated every frame, so the speed-up switches on and off as other actors join
      // or leave the path.
      Navigator.SpeedMultiplier = Navigator.CurrentPath.Occupiers.Count == 1 ? 1.5f : 1.0f;
    }

    protected override void OnDestroy()
    {
      base.OnDestroy();

      Navigator.SpeedMultiplier = 1.0f;
    }
  }
}
