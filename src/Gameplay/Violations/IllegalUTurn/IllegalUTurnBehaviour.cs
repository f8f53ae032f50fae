/*
 * Sends a vehicle onto an assigned target path. When the vehicle first reaches it, the breach
 * effect turns on and the timeout switches to the temporary duration. The effect turns off again
 * when the behaviour is removed.
 */
using UnityEngine;

using CyneRen.Gameplay.Actors;
using CyneRen.Gameplay.Traffic;
using CyneRen.Configuration;

namespace CyneRen.Gameplay.Violations.IllegalUTurn
{
  [RequireComponent(typeof(Vehicle))]
  public class IllegalUTurnBehaviour : ViolationBehaviour
  {
    private Vehicle vehicle;
    private bool turnStarted;

    private NavigationPath targetPath;

    public override ViolationType ViolationType
    {
      get { return ViolationType.IllegalUTurn; }
    }

    protected override void Awake()
    {
      base.Awake ();

      vehicle = GetComponent<Vehicle> ();
      turnStarted = false;
    }

    /// <summary>
    /// The setter queues the path as the navigator's next path, so the turn only starts once this
    /// is assigned.
    /// </summary>
    public NavigationPath TargetPath
    {
      get
      { 
        return targetPath;
      }

      set
      {
        targetPath = value;
        Navigator.NextPath = targetPath;
      }
    }

    protected override void Update()
    {
      base.Update();

      if(!turnStarted && Navigator.CurrentPath == TargetPath)
      {
        turnStarted = true;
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
