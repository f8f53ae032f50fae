/*
 * Sounds a car's horn from Start until the behaviour is destroyed. The null check covers
 * destruction before Start assigned the car.
 */
using CyneRen.Gameplay.Actors;
using UnityEngine;

namespace CyneRen.Gameplay.Violations.SpawnTime
{
  [RequireComponent(typeof(Car))]
  public class IllegalHornBehaviour : ViolationBehaviour
  {
    private Car car;


    public override Configuration.ViolationType ViolationType
    {
      get { return Configuration.ViolationType.IllegalHorn; }
    }


    private void Start()
    {
      car = gameObject.GetComponent<Car>();
      car.StartHorn();
    }

    protected override void OnDestroy()
    {
      base.OnDestroy();
      if (car != null)
      {
        car.StopHorn();
      }
    }
  }
}
