/*
 * Steers a car onto an assigned parking path. Once it stands still on that path, it switches off
 * its lights and turn signal and removes any exhaust smoke. If the behaviour is destroyed after
 * parking, the car is destroyed too.
 */
using UnityEngine;

using CyneRen.Configuration;
using CyneRen.Gameplay.Actors;
using CyneRen.Gameplay.Traffic;

using CyneRen.Gameplay.Violations.SpawnTime;

namespace CyneRen.Gameplay.Violations.IllegalParking
{
  [RequireComponent(typeof(VehicleNavigator))]
  [RequireComponent(typeof(Car))]
  public class IllegalParkingBehaviour : ViolationBehaviour
  {
    private NavigationPath parkingPath;

    private VehicleNavigator vehicleNavigator;
    private Car car;
    private bool parked;

    public override ViolationType ViolationType
    {
      get { return ViolationType.IllegalParking; }
    }

    protected override void Awake()
    {
      base.Awake();

      vehicleNavigator = GetComponent<VehicleNavigator>();
      car = GetComponent<Car>();
      parked = false;
    }

    /// <summary>
    /// Setting the path also queues it as the navigator's next path, so it must be set after Awake
    /// has fetched vehicleNavigator.
    /// </summary>
    public NavigationPath ParkingPath
    {
      get
      {
        return parkingPath;
      }

      set
      {
        parkingPath = value;

        vehicleNavigator.NextPath = parkingPath;
      }
    }

    protected override void Update()
    {
      base.Update();

      // The car counts as parked only when it is on the parking path and its speed is exactly
      // zero; parked makes this run once.
      if (!parked && vehicleNavigator.CurrentPath == ParkingPath && vehicleNavigator.CurrentSpeed == 0f)
      {
        parked = true;

        car.HeadlightsOn = false;
        car.BrakeLightsOn = false;
        car.TurnSignal = Vehicle.TurnSignalNone;

        ExhaustSmokeBehaviour smokeBehaviour = GetComponent<ExhaustSmokeBehaviour> ();

        if (smokeBehaviour != null)
        {
          Destroy (smokeBehaviour);
        }
      }
    }

    protected override void OnDestroy ()
    {
      base.OnDestroy();

      if(parked)
        Destroy(gameObject);
    }
  }
}
