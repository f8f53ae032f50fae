/*
 * Keeps the current level's vehicle and pedestrian counts at the targets its LevelData sets.
 * Spawner mediators register spawners here, and each spawner is added once per unit of its
 * ProbabilityWeight so the random pick favours heavier ones. A coroutine started in the
 * constructor spawns at most one vehicle and one pedestrian per frame while the counts are below
 * target. Each spawned actor is tracked until its destroy event, and its clicks are re-raised as
 * ActorSelected.
 */
using CyneRen.Configuration;
using strange.extensions.context.api;
using System.Collections;
using System.Collections.Generic;
using CyneRen.GameState;
using UnityEngine;
using System;

namespace CyneRen.Gameplay.Actors
{
    public class ActorsSystem : IActorPopulationManager, IActorInteraction
    {
        private readonly LevelData levelData;

        private readonly List<VehicleSpawner> vehicleSpawners;
        private readonly List<Vehicle> vehicles;

        private readonly List<PedestrianSpawner> pedestrianSpawners;
        private readonly List<Pedestrian> pedestrians;

        private readonly GameObject vehiclesContainer;
        private readonly GameObject pedestriansContainer;

        public event Action<Actor> ActorSelected;

        public ActorsSystem(ConfigurationData configurationData, IGameStateManager gameStateManager, IRoutineRunner routineRunner)
        {
            // The Levels indexer throws if no asset was loaded for the selected level number.
            levelData = configurationData.Levels[gameStateManager.SelectedLevel.LevelNo];

            vehicleSpawners = new List<VehicleSpawner>();
            vehicles = new List<Vehicle>();
            pedestrianSpawners = new List<PedestrianSpawner>();
            pedestrians = new List<Pedestrian>();

            // The containers are looked up by name once, and spawned actors are parented under
            // them.
            vehiclesContainer = GameObject.Find("Vehicles");
            pedestriansContainer = GameObject.Find("Pedestrians");

            // The loop starts running at construction, so a spawner registered later is used from
            // the next frame on.
            routineRunner.StartCoroutine(MaintainPopulation());
        }

        public void RegisterVehicleSpawner(VehicleSpawner vehicleSpawner)
        {
            if (vehicleSpawner != null)
            {
                // A weight of 0 or less adds nothing, so that spawner is never picked.
                for (int i = vehicleSpawner.ProbabilityWeight; i > 0; i--)
                {
                    vehicleSpawners.Add(vehicleSpawner);
                }
            }
        }

        public void UnregisterVehicleSpawner(VehicleSpawner vehicleSpawner)
        {
            // Removes every weighted copy of the spawner at once.
            vehicleSpawners.RemoveAll(spawner => spawner == vehicleSpawner);
        }

        public void RegisterPedestrianSpawner(PedestrianSpawner pedestrianSpawner)
        {
            if (pedestrianSpawner != null)
            {
                for (int i = pedestrianSpawner.ProbabilityWeight; i > 0; i--)
                {
                    pedestrianSpawners.Add(pedestrianSpawner);
                }
            }
        }

        public void UnregisterPedestrianSpawner(PedestrianSpawner pedestrianSpawner)
        {
            pedestrianSpawners.RemoveAll(spawner => spawner == pedestrianSpawner);
        }

        private IEnumerator MaintainPopulation()
        {
            while (true)
            {
                // Spawn vehicle, if count is less than the expected value
                if (vehicles.Count < levelData.NumberOfVehicles && vehicleSpawners.Count > 0)
                {
                    // One random pick per frame. If that spawner is at its own cap, Spawn returns
                    // null and this frame adds nothing, so the population refills gradually.
                    SpawnActor(vehicleSpawners[UnityEngine.Random.Range(0, vehicleSpawners.Count)], vehiclesContainer);
                }

                // Spawn pedestrian, if count is less than expected
                if (pedestrians.Count < levelData.NumberOfPedestrians && pedestrianSpawners.Count > 0)
                {
                    SpawnActor(pedestrianSpawners[UnityEngine.Random.Range(0, pedestrianSpawners.Count)], pedestriansContainer);
                }

                // Yielding null resumes on the next frame, so the endless loop never blocks.
                yield return null;
            }
        }

        private void SpawnActor(ActorSpawner spawner, GameObject container)
        {
            if (spawner != null)
            {
                Actor spawned = spawner.Spawn(container);
                if (spawned != null)
                {
                    // Any spawned actor that is not a Vehicle is counted as a Pedestrian.
                    if (spawned is Vehicle)
                    {
                        vehicles.Add(spawned as Vehicle);
                    }
                    else
                    {
                        pedestrians.Add(spawned as Pedestrian);
                    }

                    spawned.OnClicked += OnActorClicked;
                    // This handler runs alongside the spawner's own OnWillBeDestroyed handler, and
                    // both remove the actor from their own lists.
                    spawned.OnWillBeDestroyed += OnActorWillBeDestroyed;
                }
            }
        }

        private void OnActorClicked(Actor actor)
        {
            if(ActorSelected != null)
            {
                ActorSelected(actor);
            }
        }

        private void OnActorWillBeDestroyed(Actor actor)
        {
            // Detaching both handlers stops the destroyed actor's events from keeping references
            // to this system.
            actor.OnClicked -= OnActorClicked;
            actor.OnWillBeDestroyed -= OnActorWillBeDestroyed;

            if (actor is Vehicle)
            {
                vehicles.Remove(actor as Vehicle);
            }
            else
            {
                pedestrians.Remove(actor as Pedestrian);
            }
        }
    }
}
