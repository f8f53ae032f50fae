/*
 * Switches on the motor vehicle's exhaust smoke object while this violation behaviour is attached
 * and switches it off when the behaviour is destroyed; vehicles without a smoke object show
 * nothing.
 */
using UnityEngine;
using CyneRen.Gameplay.Actors;

namespace CyneRen.Gameplay.Violations.SpawnTime
{
  [RequireComponent(typeof(MotorVehicle))]
  public class ExhaustSmokeBehaviour : ViolationBehaviour
  {
    private MotorVehicle vehicle;


    public override Configuration.ViolationType ViolationType
    {
      get { return Configuration.ViolationType.ExhaustSmoke; }
    }


    private void Start()
    {
      vehicle = gameObject.GetComponent<MotorVehicle>();
      if (vehicle.ExhaustSmoke != null)
      {
        vehicle.ExhaustSmoke.SetActive(true);
      }
    }

    protected override void OnDestroy()
    {
      base.OnDestroy();

      // Only reached after Start has run, and only for a vehicle with a smoke object.
      if (vehicle != null && vehicle.ExhaustSmoke != null)
      {
        vehicle.ExhaustSmoke.SetActive(false);
      }
    }
  }
}
