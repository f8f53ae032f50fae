/*
 * Steers a vehicle onto a target path. Once the navigator is on that path, it switches on the
 * vehicle's breach effect and starts the base timeout, so the behaviour removes itself after
 * TemporaryBehaviourTimeoutDuration seconds. The applying system sets TargetPath right after
 * adding the component.
 */
using UnityEngine;
using CyneRen.Gameplay.Actors;
using CyneRen.Gameplay.Traffic;

namespace CyneRen.Gameplay.Violations.TurningFromOuterLane
{
  [RequireComponent(typeof(Vehicle))]
  public class TurningFromOuterLaneBehaviour : ViolationBehaviour
  {
    private Vehicle vehicle;


    private bool turnComplete;
    private NavigationPath targetPath;

    public override Configuration.ViolationType ViolationType
    {
      get { return Configuration.ViolationType.TurningFromOuterLane; }
    }


    protected override void Awake()
    {
      base.Awake();

      vehicle = GetComponent<Vehicle>();
      turnComplete = false;
    }


    public NavigationPath TargetPath 
    {
      get {
        return targetPath;
      }

      set {
        targetPath = value;
        // Setting the target also queues it as the navigator's next path, which is what makes the
        // vehicle turn.
        Navigator.NextPath = targetPath;
      }
    }


    protected override void Update()
    {
      base.Update();

      // turnComplete makes the effect and the timeout start only once, on the first frame the
      // vehicle is on the target path.
      if (!turnComplete && Navigator.CurrentPath == TargetPath)
      {
        turnComplete = true;
        vehicle.ToggleBreachEffect(true);
        TimeoutDuration = TemporaryBehaviourTimeoutDuration;
      }
    }

    protected override void OnDestroy()
    {
      base.OnDestroy();
      vehicle.ToggleBreachEffect(false);
    }
  }
}
