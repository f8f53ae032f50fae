using UnityEngine;

using CyneRen.Gameplay.Traffic;
using CyneRen.Configuration;
using CyneRen.Gameplay.Actors;

namespace CyneRen.Gameplay.Violations.IgnorePriorityVehicle
{
  /// <summary>
  /// Hooks every spawner present at Awake; spawners created later are not watched.
  /// </summary>
  public class IgnorePriorityVehiclesViolationSystem : ViolationSystem
  {
    private void Awake()
    {
      VehicleSpawner[] spawners = FindObjectsOfType<VehicleSpawner> ();

      foreach (VehicleSpawner spawner in spawners)
      {
        spawner.OnSpawnedActor += OnSpawnedActor;
      }
    }

    private void OnSpawnedActor(Actor actor)
    {
      VehicleNavigator navigator = actor.GetComponent<VehicleNavigator> ();

      if (navigator != null)
      {
        navigator.OnFollowingVehicle += OnVehicleFollowingVehicle;
      }
    }

    /// <summary>
    /// Fires whenever one vehicle follows another; only a priority-path vehicle closing on a
    /// regular one counts.
    /// </summary>
    private void OnVehicleFollowingVehicle(VehicleNavigator follower, VehicleNavigator followed)
    {
      // If a priority vehicle is following a regular vehicle and distance is close, assume violation
      if (follower.FollowOnlyPriorityPaths && !followed.FollowOnlyPriorityPaths 
        && follower.FollowingPointOfNavigator (followed) - follower.DistanceTraveledOnCurrentPath <= 2f)
      {
        // The behaviour must not already be there (not expecting more than one violation behav. per actor)
        if (followed.GetComponent<IgnorePriorityVehiclesBehaviour> () == null)
        {
          Actor followedActor = followed.GetComponent<Actor> ();
          if (followedActor != null)
          {
            TryApplyBreach (followedActor, ViolationType.IgnoreEmergencyVehicles);
          }
        }
      }
    }
  }
}
