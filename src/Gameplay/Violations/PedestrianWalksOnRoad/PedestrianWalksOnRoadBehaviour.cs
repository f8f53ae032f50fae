/*
 * Sends a pedestrian across a vehicle path and then back to a pavement path. The behaviour removes
 * itself once the pedestrian is on the return path, and if it is destroyed while the pedestrian is
 * still on the vehicle path, the pedestrian is destroyed.
 */
using UnityEngine;

using CyneRen.Gameplay.Traffic;
using CyneRen.Gameplay.Actors;
using CyneRen.Configuration;

namespace CyneRen.Gameplay.Violations.PedestrianWalksOnRoad
{
  [RequireComponent(typeof(PedestrianNavigator))]
  public class PedestrianWalksOnRoadBehaviour : ViolationBehaviour
  {
    private PedestrianNavigator pedestrianNavigator;

    private NavigationPath targetVehiclePath;

    public override ViolationType ViolationType
    {
      get { return ViolationType.PedestrianWalksOnRoad; }
    }

    public NavigationPath TargetVehiclePath
    {
      get
      { 
        return targetVehiclePath;
      }

      set
      {
        // The system assigns ReturnToPavementPath after this setter, so that later value is the
        // one left in PathAcross.
        targetVehiclePath = value;

        pedestrianNavigator.CrossRoad(targetVehiclePath);
        pedestrianNavigator.PathAcross = ReturnToPavementPath;
      }
    }

    /// <summary>
    /// Holds no field of its own; it reads and writes the navigator's PathAcross directly.
    /// </summary>
    public NavigationPath ReturnToPavementPath
    {
      get
      {
        return pedestrianNavigator.PathAcross;
      }

      set
      {
        pedestrianNavigator.PathAcross = value;
      }
    }

    protected override void Awake ()
    {
      base.Awake();

      pedestrianNavigator = GetComponent<PedestrianNavigator>();
    }

    protected override void Update ()
    {
      base.Update ();

      // Destroy behaviour after crossing the road and returns to pavement
      if(Navigator.CurrentPath == ReturnToPavementPath)
        Destroy(this);
    }

    protected override void OnDestroy ()
    {
      base.OnDestroy ();

      // Actor got away without being caught, destroy it!
      if(Navigator.CurrentPath == TargetVehiclePath)
        Destroy(gameObject);
    }
  }
}
