/*
 * At Awake, subscribes to every vehicle spawner in the scene. Each spawned actor with a
 * VehicleNavigator is watched, and when it stops for a red light the system tries to apply the
 * ignore-red breach to it.
 */
using UnityEngine;

using CyneRen.Gameplay.Actors;
using CyneRen.Gameplay.Traffic;
using CyneRen.Configuration;

namespace CyneRen.Gameplay.Violations.IgnoreRedVehicle
{
  public class IgnoreRedVehicleViolationSystem : ViolationSystem
  {
    private void Awake()
    {
      // Spawners created after this Awake are not subscribed.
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
        navigator.OnStoppedForRed += OnActorStoppedForRed;
      }
    }

    private void OnActorStoppedForRed(Navigator navigator)
    {
      Actor actor = navigator.GetComponent<Actor> ();

      if (actor != null)
      {
        TryApplyBreach (actor, ViolationType.IgnoreRedVehicle);
      }
    }
  }
}
