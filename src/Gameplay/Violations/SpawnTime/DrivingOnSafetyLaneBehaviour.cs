/*
 * Adds no driving changes of its own; destroying this behaviour always destroys its game object as
 * well.
 */
using CyneRen.Configuration;
using UnityEngine;

namespace CyneRen.Gameplay.Violations.SpawnTime
{
  public class DrivingOnSafetyLaneBehaviour : ViolationBehaviour
  {
    public override ViolationType ViolationType
    {
      get { return ViolationType.DrivingOnHardShoulder; }
    }

    protected override void OnDestroy ()
    {
      base.OnDestroy();

      Destroy(gameObject);
    }
  }
}
