/*
 * Runs traffic behaviour on the Level1 map: actor counts, path following, pedestrian crossings,
 * signal cycles, actor looks, spawner weights, path links, waiting rules and click selection.
 * Roads finds live components by type or by object name and sets violation and crossing
 * probabilities. Most tests call Load, then Roads.Breach(0) so that violations do not change the
 * traffic they watch, then drive the engine with RunUntil, Engine.Wait or Engine.Step while
 * asserting. Roads.Change registers a modified Level1 and so must come before Load, while Breach,
 * Crossing and SpawnTime look up live objects and so must come after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyneRen.Configuration;
using CyneRen.Example;
using CyneRen.Gameplay;
using CyneRen.Gameplay.Actors;
using CyneRen.Gameplay.Traffic;
using CyneRen.Gameplay.Violations;
using CyneRen.Gameplay.Violations.SpawnTime;
using SWS;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Signal = CyneRen.Gameplay.Traffic.Signal;

namespace CyneRen.Tests
{
    /// <summary>
    /// Handles on the host's Level1 road map shared by the traffic and violation tests.
    /// </summary>
    internal static class Roads
    {
        /// <summary>
        /// Only objects present when it is called are returned, so tests query again on each check
        /// because actors keep spawning and being destroyed.
        /// </summary>
        public static T[] All<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>();

        public static T Get<T>(string name) where T : Component => Program.Find(name).GetComponent<T>();

        /// <summary>
        /// Sets every violation system's probability and closes the zebra: a pedestrian pacing it
        /// holds up the eastbound lanes, as nothing lets vehicles pass a waiting pedestrian.
        /// </summary>
        public static void Breach(float probability)
        {
            foreach (ViolationSystem system in All<ViolationSystem>())
            {
                // A probability of 0 keeps every system from handing out violations, and 1 makes
                // each one fire whenever it can.
                system.BreachProbability = probability;
            }
            Crossing("Zebra", 0);
            Crossing("ZebraBack", 0);
        }

        public static void Crossing(string path, float probability)
        {
            // Every detector whose crossing path has this name gets the probability, so a path
            // watched by several detectors is set at all of them, and a name that matches nothing
            // changes nothing.
            foreach (RoadCrossDetector detector in All<RoadCrossDetector>().Where(d => d.CrossingPath.name == path))
            {
                detector.CrossingProbability = probability;
            }
        }

        /// <summary>Registers Level1 built by the host's layout, then changed before it awakes.</summary>
        public static void Change(Action change)
        {
            // The builder runs at the next Load of Level1, so a change made here shapes the level
            // the test then loads.
            SceneManager.RegisterScene("Level1", () =>
            {
                LevelLayout.Build();
                change();
            });
        }

        public static SpawnTimeViolationSystem SpawnTime(float probability, params SpawnTimeViolationSystem.SpawnTimeViolationType[] violations)
        {
            // Takes the first spawn-time system found; Level1 is used here as having one, and the
            // caller gets it back to inspect its detectors.
            SpawnTimeViolationSystem system = UnityEngine.Object.FindObjectOfType<SpawnTimeViolationSystem>();
            system.BreachProbability = probability;
            // The list replaces the allowed kinds, so passing one kind limits the system to that
            // kind only.
            system.Violations = violations;
            return system;
        }
    }

    public class TrafficTests : GameTest
    {
        [Fact]
        public void ActorsSystemKeepsTheLevelsTrafficAndReplacesAnActorDestroyedAtARoadEnd()
        {
            Load("Level1");
            Roads.Breach(0);
            LevelData level = Get<ConfigurationData>().Levels[1];
            // Counts live actors against the level's configured numbers on each call; both counts
            // must match exactly, not merely reach them.
            Func<bool> full = () => Roads.All<Vehicle>().Length == level.NumberOfVehicles && Roads.All<Pedestrian>().Length == level.NumberOfPedestrians;
            // The limit of 0.5 means the level must fill almost at once after loading.
            RunUntil(full, 0.5f);
            Assert.All(Roads.All<Vehicle>(), v => Assert.Same(Find("Vehicles").transform, v.transform.parent));
            Assert.All(Roads.All<Pedestrian>(), p => Assert.Same(Find("Pedestrians").transform, p.transform.parent));

            Vehicle first = Roads.All<Vehicle>()[0];
            // The position is kept from the previous check because a destroyed vehicle compares
            // equal to null and its transform can no longer be read.
            Vector3 last = first.transform.position;
            RunUntil(() =>
            {
                // While one vehicle leaves and another replaces it, the count must never go over
                // the configured number.
                Assert.True(Roads.All<Vehicle>().Length <= level.NumberOfVehicles);
                if (first == null)
                {
                    return true;
                }
                last = first.transform.position;
                return false;
            }, 40);

            // On this map the road ends lie beyond 75 on either side in x or beyond 55 in z, so a
            // vehicle destroyed anywhere else fails the test.
            Assert.True(Mathf.Abs(last.x) > 75 || last.z > 55, "destroyed at " + last);
            // Its replacement must bring the level back to full within 1.
            RunUntil(full, 1);
        }

        [Fact]
        public void VehicleDrivesAlongItsPathAndSwitchesToALinkedPathAtItsEnd()
        {
            Load("Level1");
            Roads.Breach(0);
            VehicleNavigator vehicle = Roads.All<VehicleNavigator>()[0];
            NavigationPath path = vehicle.CurrentPath;
            Vector3 end = path.Waypoints.Last().position;

            // Half a second after loading, the vehicle must already be moving along its first
            // path.
            Engine.Wait(0.5f);
            Assert.True(vehicle.CurrentSpeed > 0);
            RunUntil(() => vehicle.CurrentPath != path, 20);

            // The new path must be one of the old path's links, taken within 1 unit of the old
            // path's last waypoint, not part-way along.
            Assert.Contains(vehicle.CurrentPath, path.Links);
            Assert.True(Vector3.Distance(end, vehicle.transform.position) < 1, "switched at " + vehicle.transform.position);
            Vector3 switchedAt = vehicle.transform.position;
            Engine.Wait(0.5f);
            // The vehicle must keep moving after switching: more than 1 unit within half a second.
            Assert.True(Vector3.Distance(switchedAt, vehicle.transform.position) > 1);
        }

        [Fact]
        public void PedestrianWalksTheWalkwayAndCrossesAtTheSignalledCrossingOnlyOnGreen()
        {
            Load("Level1");
            Roads.Breach(0);
            // Switches off the reverse crossing so the pedestrian found below can only be using
            // the forward one.
            Roads.Crossing("SignalledCrossingBack", 0);
            NavigationPath crossing = Roads.Get<NavigationPath>("SignalledCrossing");
            SignalGroup group = crossing.ControllerSignalGroup;
            PedestrianNavigator pedestrian = null;
            RunUntil(() =>
            {
                // Crossing is offered only while the group shows red, so any pedestrian who
                // chooses to cross does so on red and must then wait for green.
                Roads.Crossing("SignalledCrossing", group.CurrentSignal == Signal.RED ? 1 : 0);
                // The assignment inside the condition keeps the pedestrian found, for the steps
                // below.
                return (pedestrian = Roads.All<PedestrianNavigator>().FirstOrDefault(p => p.CurrentPath == crossing)) != null;
            }, 60);

            bool waitedAtRed = false;
            RunUntil(() =>
            {
                // Passing z = -9.9 counts as having stepped onto the crossing.
                if (pedestrian.transform.position.z > -9.9f)
                {
                    return true;
                }
                // Remembers whether, at any check before stepping off, the pedestrian was checking
                // the road while the light was red.
                waitedAtRed |= pedestrian.CheckingRoadToCross && group.CurrentSignal == Signal.RED;
                return false;
            }, 30);

            Assert.True(waitedAtRed);
            // Whenever the pedestrian stepped off, the light had to be green.
            Assert.Equal(Signal.GREEN, group.CurrentSignal);
            RunUntil(() => pedestrian.CurrentPath.name == "WalkwayNorth", 15);
            Vector3 onWalkway = pedestrian.transform.position;
            Engine.Wait(1);
            // On WalkwayNorth, z stays at 6 to two decimal places while x changes, so the
            // pedestrian walks along the walkway and not back across the road.
            Assert.Equal(6, pedestrian.transform.position.z, 2);
            Assert.NotEqual(onWalkway.x, pedestrian.transform.position.x);
        }

        [Fact]
        public void SignalIntersectionCyclesGreenAmberRedAndHoldsStillInPauseMenuAndInspection()
        {
            Load("Level1");
            SignalGroup a = Roads.Get<SignalGroup>("SignalGroupA");
            SignalGroup b = Roads.Get<SignalGroup>("SignalGroupB");
            Signal vehicles = Roads.Get<Signal>("SignalNorth");
            Signal walkers = Roads.Get<Signal>("PedestrianSignalSouth");
            // Checks both groups at once, as each phase sets one group's state and the other's.
            Action<int, int> expect = (groupA, groupB) =>
            {
                Assert.Equal(groupA, a.CurrentSignal);
                Assert.Equal(groupB, b.CurrentSignal);
            };

            // Traced from load: group A is green at 4 s, amber at 9 s, then red with B green at 13
            // s, B amber at 17 s, and A green again at 19 s.
            Engine.Wait(4);
            expect(Signal.GREEN, Signal.RED);
            Engine.Wait(5);
            expect(Signal.AMBER, Signal.RED);
            Engine.Wait(4);
            expect(Signal.RED, Signal.GREEN);
            // While group B is green, this pedestrian signal shows its green lamp and not its red
            // one.
            Assert.True(walkers.GreenLight.activeSelf && !walkers.RedLight.activeSelf);
            Engine.Wait(4);
            expect(Signal.RED, Signal.AMBER);
            // During B's amber, the vehicle signal shows amber but the pedestrian signal already
            // shows red, with only its red lamp lit.
            Assert.Equal(Signal.AMBER, vehicles.CurrentSignal);
            Assert.Equal(Signal.RED, walkers.CurrentSignal);
            Assert.True(walkers.RedLight.activeSelf && !walkers.AmberLight.activeSelf && !walkers.GreenLight.activeSelf);
            Engine.Wait(2);
            expect(Signal.GREEN, Signal.RED);

            // Ten seconds paused would be enough to leave green if the cycle kept running, so an
            // unchanged state shows it is held.
            Click("PauseButton");
            Engine.Wait(10);
            expect(Signal.GREEN, Signal.RED);
            Click("ResumeButton");
            // Inspection mode also holds the cycle; pressing the same button again leaves it.
            Click("InspectionModeButton");
            Assert.Equal(GameplayState.Inspection, Get<IGameplayStateProvider>().State);
            Engine.Wait(10);
            expect(Signal.GREEN, Signal.RED);
            Click("InspectionModeButton");
            // Only time outside the pause and inspection counts, so 8 more seconds are enough to
            // bring A to amber.
            Engine.Wait(8);
            expect(Signal.AMBER, Signal.RED);
        }

        [Fact]
        public void ActorsDressAndPickABodyAndAHornBlowsAndStopsOnItsCycle()
        {
            Load("Level1");
            Roads.Breach(0);
            // Allowing only IllegalHorn, always given, makes a horn appear without other
            // violations interfering.
            Roads.SpawnTime(1, SpawnTimeViolationSystem.SpawnTimeViolationType.IllegalHorn);
            var vests = new HashSet<bool>();
            var meshes = new HashSet<string>();
            var walkers = new HashSet<string>();
            Horn horn = null;
            RunUntil(() =>
            {
                // Only riders already dressed are checked, as a motorcycle's rider may not have
                // any children yet.
                foreach (Motorcycle motorcycle in Roads.All<Motorcycle>().Where(m => m.Rider.transform.childCount > 0))
                {
                    string[] parts = motorcycle.Rider.GetComponentsInChildren<Transform>().Select(t => t.name).ToArray();
                    Assert.Contains("Helmet(Clone)", parts);
                    Assert.Contains(parts, part => part.StartsWith("RiderBody"));
                    // Whether the vest is present is stored as true or false, so a count of 2
                    // means riders were seen both with and without one.
                    vests.Add(parts.Contains("Vest(Clone)"));
                }
                foreach (VehicleBody body in Roads.All<VehicleBody>().Where(b => b.GetComponent<MeshFilter>().mesh != null))
                {
                    // The shown mesh must be one of the body's alternatives, and four distinct
                    // names must be seen before the loop stops.
                    Assert.Contains(body.GetComponent<MeshFilter>().mesh, body.BodyAlternatives);
                    meshes.Add(body.GetComponent<MeshFilter>().mesh.name);
                }
                foreach (PedestrianBody body in Roads.All<PedestrianBody>().Where(b => b.GetComponent<SkinnedMeshRenderer>().sharedMesh != null))
                {
                    Assert.Contains(body.GetComponent<SkinnedMeshRenderer>().sharedMesh, body.BodyAlternatives);
                    walkers.Add(body.GetComponent<SkinnedMeshRenderer>().sharedMesh.name);
                }
                horn = horn ?? Roads.All<Horn>().FirstOrDefault();
                // Stops once a horn exists, both vest states have been seen, at least four vehicle
                // meshes are in use and exactly two pedestrian meshes.
                return horn != null && vests.Count == 2 && meshes.Count >= 4 && walkers.Count == 2;
            }, 30);

            Image indicator = horn.HornIndicatorImage;
            var blows = new List<bool>();
            for (int frame = 0; frame < 400; frame++)
            {
                Engine.Step();
                // In every frame the horn's sound and its on-screen indicator must be on or off
                // together.
                Assert.Equal(indicator.gameObject.activeSelf, horn.GetComponent<AudioSource>().enabled);
                // Only changes are recorded, so for example on, off, on is three entries however
                // many frames each lasted.
                if (blows.Count == 0 || blows.Last() != indicator.gameObject.activeSelf)
                {
                    blows.Add(indicator.gameObject.activeSelf);
                }
            }
            // At least three entries over 400 frames means the horn both started and stopped at
            // least once within its cycle.
            Assert.True(blows.Count >= 3, "horn states: " + string.Join(",", blows));
        }

        [Fact]
        public void SpawnersAreWeightedAndCappedAndAWeightOfZeroIsNeverPicked()
        {
            // Registered before Load so that these weights are set before the spawners first pick.
            Roads.Change(() =>
            {
                Roads.Get<VehicleSpawner>("SpawnerWest").ProbabilityWeight = 0;
                Roads.Get<VehicleSpawner>("SpawnerEast2").ProbabilityWeight = 1;
                // Setting item 1 of SpawnerEast1 to weight 0 leaves only items that produce cars,
                // which the IsType check below relies on.
                Roads.Get<VehicleSpawner>("SpawnerEast1").SpawnItems[1].ProbabilityWeight = 0;
            });
            var spawned = new Dictionary<string, List<Actor>>();
            Load("Level1");
            foreach (VehicleSpawner spawner in Roads.All<VehicleSpawner>())
            {
                // Each spawner's list records every actor it spawns from here on; destroyed ones
                // stay in the list and compare equal to null.
                var actors = spawned[spawner.name] = new List<Actor>();
                spawner.OnSpawnedActor += actor => actors.Add(actor);
            }
            Roads.Breach(0);

            RunUntil(() =>
            {
                // Counting only live actors checks the per-spawner caps: at most 2 from North and
                // 1 each from Tram and Priority at once.
                Assert.True(spawned["SpawnerNorth"].Count(a => a != null) <= 2);
                Assert.True(spawned["SpawnerTram"].Count(a => a != null) <= 1);
                Assert.True(spawned["SpawnerPriority"].Count(a => a != null) <= 1);
                // More than 2 from North over the run shows the cap frees a slot when an actor is
                // destroyed.
                return spawned["SpawnerTram"].Count > 0 && spawned["SpawnerPriority"].Count > 0 && spawned["SpawnerNorth"].Count > 2;
            }, 60);

            // A spawner with weight 0 is never picked.
            Assert.Empty(spawned["SpawnerWest"]);
            Assert.All(spawned["SpawnerEast1"], actor => Assert.IsType<Car>(actor));
            // The message names the weights as 3 against 1; the test asks only for at least twice
            // as many, not exactly three times.
            Assert.True(spawned["SpawnerEast1"].Count >= 2 * spawned["SpawnerEast2"].Count,
                spawned["SpawnerEast1"].Count + " from weight 3, " + spawned["SpawnerEast2"].Count + " from weight 1");
        }

        [Fact]
        public void VehiclesFollowOnlyWeightedLinksSignalTheirTurnAndNextPathAcceptsOnlyALinkedPath()
        {
            Load("Level1");
            Roads.Breach(0);
            var driven = new HashSet<string>();
            bool signalledLeft = false;
            RunUntil(() =>
            {
                foreach (VehicleNavigator vehicle in Roads.All<VehicleNavigator>())
                {
                    driven.Add(vehicle.CurrentPath.name);
                    // Vehicles on TurnNorth must show the left turn signal at least once during
                    // the run.
                    signalledLeft |= vehicle.CurrentPath.name == "TurnNorth" && vehicle.GetComponent<Vehicle>().TurnSignal == Vehicle.TurnSignalLeft;
                }
                // Stops once all three of these linked paths have been driven.
                return driven.Contains("TurnNorth") && driven.Contains("East1-Junction") && driven.Contains("East2-Exit");
            }, 40);
            // With violations off, none of these paths may be entered; each of them is taken only
            // through a violation.
            Assert.Empty(driven.Intersect(new[] { "UTurn", "Parking", "Pavement", "WrongWay", "TurnNorthFromOuterLane" }));
            Assert.True(signalledLeft);

            VehicleNavigator navigator = null;
            // Waits for a vehicle with a choice of links, so that an accepted change to NextPath
            // can be told apart from its old value.
            RunUntil(() => (navigator = Roads.All<VehicleNavigator>().FirstOrDefault(v => v.CurrentPath.Links.Count > 1)) != null, 10);
            NavigationPath next = navigator.NextPath;
            // TramLine is not a link of the current path, so the assignment is ignored and the
            // previous choice stays.
            navigator.NextPath = Roads.Get<NavigationPath>("TramLine");
            Assert.Same(next, navigator.NextPath);
            NavigationPath other = navigator.CurrentPath.Links.First(link => link != next);
            // Any other link of the current path is accepted.
            navigator.NextPath = other;
            Assert.Same(other, navigator.NextPath);
        }

        [Fact]
        public void VehicleWaitsAtRedAndGoesOnGreen()
        {
            // A weight of 10 makes SpawnerNorth picked often, so a vehicle reaches North-1 soon.
            Roads.Change(() => Roads.Get<VehicleSpawner>("SpawnerNorth").ProbabilityWeight = 10);
            Load("Level1");
            Roads.Breach(0);
            SignalGroup group = Roads.Get<SignalGroup>("SignalGroupB");
            VehicleNavigator vehicle = null;
            // The first vehicle found standing still on North-1 is the one held at the signal.
            RunUntil(() => (vehicle = Roads.All<VehicleNavigator>().FirstOrDefault(v => v.CurrentPath.name == "North-1" && v.CurrentSpeed == 0)) != null, 10);
            Assert.Equal(Signal.RED, group.CurrentSignal);

            Vector3 stop = vehicle.transform.position;
            // Once it moves, the group must be green, and it then enters the junction path within
            // 5.
            RunUntil(() => vehicle.transform.position != stop, 20);
            Assert.Equal(Signal.GREEN, group.CurrentSignal);
            RunUntil(() => vehicle.CurrentPath.name == "North-Junction", 5);
        }

        [Fact]
        public void VehicleWaitsForRoomOnItsNextPathAndIsNotToldToStopForPedestriansWhereThereAreNone()
        {
            Load("Level1");
            Roads.Breach(0);
            NavigationPath next = Roads.Get<NavigationPath>("East2-3");
            VehicleNavigator blocker = Roads.All<VehicleNavigator>()[0];
            // The blocker is placed on East2-3 and kept still: its navigator is disabled and its
            // spline speed set to 0.
            blocker.SwitchPath(next);
            blocker.enabled = false;
            blocker.GetComponent<splineMove>().ChangeSpeed(0);

            var hooked = new HashSet<VehicleNavigator>();
            var told = new List<VehicleNavigator>();
            for (int frame = 0; frame < 500; frame++)
            {
                // Where catches only vehicles that HashSet.Add reports as new, so each vehicle,
                // including ones spawned later, subscribes exactly once.
                foreach (VehicleNavigator vehicle in Roads.All<VehicleNavigator>().Where(hooked.Add))
                {
                    vehicle.WillStopForPedestrian += navigator =>
                    {
                        told.Add(navigator);
                        // If the event ever fires, the vehicle is told to ignore the pedestrian;
                        // the test then fails on the Empty check.
                        navigator.IgnorePedestrian = true;
                    };
                }
                Engine.Step();
            }
            Assert.Empty(told);
            // The blocker is still the last occupier of East2-3 after 500 frames.
            Assert.Same(blocker, next.Occupiers.Last());
            // A vehicle held on East2-2 shows traffic waiting for room rather than driving onto
            // the occupied path.
            Assert.Contains(Roads.All<VehicleNavigator>(), v => v.CurrentPath.name == "East2-2" && v.CurrentSpeed == 0);
        }

        [Fact]
        public void TramIsNeverClickable()
        {
            // A weight of 10 makes a tram appear within the 1 allowed below.
            Roads.Change(() => Roads.Get<VehicleSpawner>("SpawnerTram").ProbabilityWeight = 10);
            Load("Level1");
            var selected = new List<Actor>();
            Get<IActorInteraction>().ActorSelected += selected.Add;
            RunUntil(() => Roads.All<Tram>().Length > 0, 1);

            Engine.Click(Roads.All<Tram>()[0].gameObject);
            Assert.Empty(selected);
            // Tram is a kind of Car, so trams are excluded to find an ordinary car.
            Car car = Roads.All<Car>().First(c => !(c is Tram));
            Engine.Click(car.gameObject);
            // Only the car was selected; the earlier click on the tram added nothing.
            Assert.Equal(new Actor[] { car }, selected);
        }
    }
}
