/*
 * Breaks a car's headlight for the length of the violation if the headlights are on at Start, and
 * repairs it on destroy.
 */
using CyneRen.Gameplay.Actors;
using UnityEngine;

namespace CyneRen.Gameplay.Violations.SpawnTime 
{
  [RequireComponent(typeof(Car))]
  public class HeadlightFaultBehaviour : ViolationBehaviour
  {
    private Car car;


    public override Configuration.ViolationType ViolationType
    {
      get { return Configuration.ViolationType.HeadlightFault; }
    }


    private void Start()
    {
      car = gameObject.GetComponent<Car>();
      if (car.HeadlightsOn)
      {
        car.BreakHeadlight();
      }
      else 
      {
        // With the headlights off, the behaviour removes itself at once; car is already set, so
        // OnDestroy still calls FixHeadlight.
        Destroy(this);
      }
    }

    protected override void OnDestroy()
    {
      base.OnDestroy();
      if (car != null)
      {
        car.FixHeadlight();
      }
    }
  }
}
