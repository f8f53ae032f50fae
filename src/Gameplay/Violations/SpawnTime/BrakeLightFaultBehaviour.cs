/*
 * Breaks the car's brake light in Start and repairs it when the behaviour is destroyed.
 */
using UnityEngine;
using CyneRen.Configuration;
using CyneRen.Gameplay.Actors;

namespace CyneRen.Gameplay.Violations.SpawnTime
{
  [RequireComponent(typeof(Car))]
  public class BrakeLightFaultBehaviour : ViolationBehaviour
  {
    private Car car;

    public override ViolationType ViolationType
    {
      get { return ViolationType.BrakeLightFault; }
    }
      
    private void Start()
    {
      car = gameObject.GetComponent<Car> ();
      car.BreakBrakeLight ();
    }

    protected override void OnDestroy()
    {
      base.OnDestroy();

      // car is set only in Start, so it is still null if the behaviour is destroyed before Start
      // has run.
      if(car != null)
      {
        car.FixBrakeLight();
      }
    }
  }
}
