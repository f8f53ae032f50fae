/*
 * Makes a vehicle ignore red lights and remembers the path that is next at Awake. When the vehicle
 * first reaches that path, it shows the breach effect and switches the timeout to the temporary
 * duration. Removing the behaviour turns the effect off.
 */
using UnityEngine;

using CyneRen.Gameplay.Actors;
using CyneRen.Gameplay.Traffic;
using CyneRen.Configuration;

namespace CyneRen.Gameplay.Violations.IgnoreRedVehicle
{
  [RequireComponent(typeof(Vehicle))]
  public class IgnoreRedVehicleBehaviour : ViolationBehaviour
  {
    private Vehicle vehicle;
    private NavigationPath blockedPath;
    private bool passedRed;

    public override ViolationType ViolationType
    {
      get { return ViolationType.IgnoreRedVehicle; }
    }

    protected override void Awake()
    {
      base.Awake ();

      vehicle = GetComponent<Vehicle> ();
      blockedPath = Navigator.NextPath;
      passedRed = false;

      // Ignore red lights in general
      Navigator.IgnoreRed = true;
    }

    protected override void Update()
    {
      base.Update ();

      // passedRed makes this block run once, so the timeout is not reset on every frame the
      // vehicle stays on the path.
      if(!passedRed && Navigator.CurrentPath == blockedPath)
      {
        passedRed = true;
        vehicle.ToggleBreachEffect (true);
        TimeoutDuration = TemporaryBehaviourTimeoutDuration;
      }
    }

    protected override void OnDestroy ()
    {
      base.OnDestroy ();
      vehicle.ToggleBreachEffect (false);
    }
  }
}
