/*
 * Disables a car's turn signal lights from Start and re-enables them when the behaviour is
 * destroyed. The null check covers destruction before Start assigned the car.
 */
using CyneRen.Gameplay.Actors;
using UnityEngine;

namespace CyneRen.Gameplay.Violations.SpawnTime 
{
  [RequireComponent(typeof(Car))]
  public class TurningWithoutSignalBehaviour : ViolationBehaviour
  {
    private Car car;


    public override Configuration.ViolationType ViolationType
    {
      get { return Configuration.ViolationType.TurningWithoutSignal; }
    }


    private void Start()
    {
      car = gameObject.GetComponent<Car>();
      car.TurnSignalLightsEnabled = false;
    }

    protected override void OnDestroy()
    {
      base.OnDestroy();
      if (car != null)
      {
        car.TurnSignalLightsEnabled = true;
      }
    }
  }
}
