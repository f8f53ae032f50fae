/*
 * Checks how violation systems hand out violations on Level1 and what each violation does to an
 * actor: spawn-time kinds given as vehicles pass detectors, route and pedestrian violations
 * sending actors onto their paths, red-light and ambulance-ignoring behaviour, and the rules that
 * an actor holds at most one violation and only one horn or loud music plays. Next restricts the
 * spawn-time system to one kind and returns the first actor to get it; Busy turns off every other
 * system and adds traffic. Removal tests then check that every effect is undone. Next, Busy and
 * Roads lookups all need Load to have run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyneRen.Configuration;
using CyneRen.Gameplay.Actors;
using CyneRen.Gameplay.Traffic;
using CyneRen.Gameplay.Violations;
using CyneRen.Gameplay.Violations.IgnorePriorityVehicle;
using CyneRen.Gameplay.Violations.IgnoreRedVehicle;
using CyneRen.Gameplay.Violations.IllegalParking;
using CyneRen.Gameplay.Violations.IllegalUTurn;
using CyneRen.Gameplay.Violations.MotorcycleOnPavement;
using CyneRen.Gameplay.Violations.MotorcycleWrongDirection;
using CyneRen.Gameplay.Violations.PedestrianNotUsingFootbridge;
using CyneRen.Gameplay.Violations.PedestrianWalksOnRoad;
using CyneRen.Gameplay.Violations.SpawnTime;
using CyneRen.Gameplay.Violations.TurningFromOuterLane;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Kind = CyneRen.Gameplay.Violations.SpawnTime.SpawnTimeViolationSystem.SpawnTimeViolationType;
using Signal = CyneRen.Gameplay.Traffic.Signal;

namespace CyneRen.Tests
{
    public class ViolationTests : GameTest
    {
        /// <summary>
        /// Lets the spawn-time system give only this kind, and returns the first vehicle to get it
        /// once its behaviour has started.
        /// </summary>
        private static T Next<T>(Kind kind) where T : ViolationBehaviour
        {
            // Calling Next again replaces the allowed kind, so successive calls in one test each
            // wait for the new kind only.
            SpawnTimeViolationSystem system = Roads.SpawnTime(1, kind);
            T behaviour = null;
            RunUntil(() => (behaviour = FindView<T>()) != null, 20);
            Vector3 at = behaviour.transform.position;
            // The vehicle must be within 3 units of one of the system's detectors, showing it
            // received the violation while passing one.
            Assert.Contains(system.GetComponentsInChildren<ActorDetector>(), d => Vector3.Distance(d.transform.position, at) < 3);
            Engine.Step();
            return behaviour;
        }

        /// <summary>
        /// No violations but the test's own, and more traffic, so vehicles keep passing the detectors.
        /// </summary>
        private static void Busy()
        {
            Roads.Breach(0);
            // Raising the level's vehicle count to 30 keeps enough vehicles passing the detectors
            // for each Next call to find one soon.
            Get<ConfigurationData>().Levels[1].NumberOfVehicles = 30;
        }

        private static bool Helmeted(Motorcycle motorcycle)
        {
            // Passing true includes inactive children, so a hidden helmet is still found; Single
            // also requires the rider to have exactly one.
            return motorcycle.Rider.GetComponentsInChildren<Transform>(true).Single(t => t.name == "Helmet(Clone)").gameObject.activeSelf;
        }

        [Fact]
        public void SpawnTimeViolationsReachVehiclesPassingTheDetectorsAndShow()
        {
            Load("Level1");
            Busy();

            Car brakes = Next<BrakeLightFaultBehaviour>(Kind.BrakeLightFault).GetComponent<Car>();
            // Exactly one brake light is switched off by the fault.
            Assert.Single(brakes.BrakeLights, light => !light.activeSelf);
            Car music = Next<LoudMusicBehaviour>(Kind.LoudMusic).GetComponent<Car>();
            Assert.True(music.LoudMusic.activeSelf);
            Motorcycle rider = Next<NoHelmetRiderBehaviour>(Kind.NoHelmetRider).GetComponent<Motorcycle>();
            Assert.False(Helmeted(rider));
            MotorVehicle smoker = Next<ExhaustSmokeBehaviour>(Kind.ExhaustSmoke).GetComponent<MotorVehicle>();
            Assert.True(smoker.ExhaustSmoke.activeSelf);
            Car signals = Next<TurningWithoutSignalBehaviour>(Kind.TurningWithoutSignal).GetComponent<Car>();
            Assert.False(signals.TurnSignalLightsEnabled);
            VehicleNavigator weaver = Next<DangerousLaneChangingBehaviour>(Kind.DangerousLaneChanging).GetComponent<VehicleNavigator>();
            Assert.True(weaver.KeepChangingLanes);
            // Dangerous lane changing also sets the vehicle's next path to a lane-change path.
            Assert.True(weaver.NextPath.IsLaneChangePath);
        }

        [Fact]
        public void RouteViolationsSendAPassingVehicleOntoTheirPath()
        {
            Load("Level1");
            Roads.Breach(0);
            // Maps each route violation's behaviour type to the path that behaviour must send its
            // vehicle onto.
            var paths = new Dictionary<Type, string>
            {
                { typeof(IllegalParkingBehaviour), "Parking" },
                { typeof(IllegalUTurnBehaviour), "UTurn" },
                { typeof(TurningFromOuterLaneBehaviour), "TurnNorthFromOuterLane" },
                { typeof(MotorcycleOnPavementBehaviour), "Pavement" },
                { typeof(MotorcycleWrongDirectionBehaviour), "WrongWay" },
            };
            // Each system's object is named after it with Violations appended.
            foreach (string system in new[] { "IllegalParking", "IllegalUTurn", "TurningFromOuterLane", "MotorcycleOnPavement", "MotorcycleWrongDirection" })
            {
                Roads.Get<ViolationSystem>(system + "Violations").BreachProbability = 1;
            }

            var taken = new HashSet<string>();
            RunUntil(() =>
            {
                foreach (ViolationBehaviour behaviour in Roads.All<ViolationBehaviour>())
                {
                    string path;
                    // Behaviours of other types are skipped; a path is recorded once its vehicle
                    // is actually on it, not merely assigned.
                    if (paths.TryGetValue(behaviour.GetType(), out path) && behaviour.GetComponent<Navigator>().CurrentPath.name == path)
                    {
                        taken.Add(path);
                    }
                }
                // Succeeds only when all five paths have been taken at least once.
                return taken.Count == paths.Count;
            }, 120);
        }

        [Fact]
        public void PedestrianViolationsSendAPedestrianOverTheIllegalCrossingAndAlongTheRoad()
        {
            Load("Level1");
            Roads.Breach(0);
            Roads.Get<PedestrianNotUsingFootbridgeViolationSystem>("PedestrianNotUsingFootbridgeViolations").BreachProbability = 1;
            Roads.Get<PedestrianWalksOnRoadViolationSystem>("PedestrianWalksOnRoadViolations").BreachProbability = 1;

            PedestrianNotUsingFootbridgeBehaviour crosser = null;
            PedestrianWalksOnRoadBehaviour walker = null;
            RunUntil(() => (crosser = FindView<PedestrianNotUsingFootbridgeBehaviour>()) != null && (walker = FindView<PedestrianWalksOnRoadBehaviour>()) != null, 60);
            PedestrianNavigator crossing = crosser.GetComponent<PedestrianNavigator>();
            PedestrianNavigator walking = walker.GetComponent<PedestrianNavigator>();
            Assert.Equal("IllegalCrossing", crossing.CurrentPath.name);
            Assert.Equal("RoadWalk", walking.CurrentPath.name);
            // The road walker is on RoadWalk and will cross over to WalkwaySouth.
            Assert.Equal("WalkwaySouth", walking.PathAcross.name);

            // Both must make progress in z before the behaviours are expected to end.
            RunUntil(() => crossing.transform.position.z > -2 && walking.transform.position.z > -7, 15);
            // The behaviours are destroyed when their violation ends; the pedestrians stay and
            // finish on the walkways.
            RunUntil(() => crosser == null && walker == null, 30);
            Assert.Equal("WalkwayNorth", crossing.CurrentPath.name);
            Assert.Equal("WalkwaySouth", walking.CurrentPath.name);
        }

        [Fact]
        public void VehicleStoppingAtRedMayIgnoreItAndProceedAgainstRed()
        {
            Load("Level1");
            Roads.Breach(0);
            FindView<IgnoreRedVehicleViolationSystem>().BreachProbability = 1;

            IgnoreRedVehicleBehaviour behaviour = null;
            RunUntil(() => (behaviour = FindView<IgnoreRedVehicleBehaviour>()) != null, 30);
            VehicleNavigator navigator = behaviour.GetComponent<VehicleNavigator>();
            NavigationPath blocked = navigator.NextPath;
            // The vehicle is given the violation while the signal on its blocked next path is not
            // green.
            Assert.NotEqual(Signal.GREEN, blocked.ControllerSignalGroup.CurrentSignal);

            RunUntil(() => navigator.CurrentPath == blocked, 5);
            // The vehicle enters the blocked path while the signal is still red.
            Assert.Equal(Signal.RED, blocked.ControllerSignalGroup.CurrentSignal);
            Engine.Step();
            // One step later the vehicle's breach effect is shown.
            Assert.True(navigator.GetComponent<Vehicle>().BreachEffect.activeSelf);
        }

        [Fact]
        public void RegularVehicleAnAmbulanceClosesOnIgnoresIt()
        {
            // With the priority spawner at weight 0, no ambulance appears until the test spawns
            // one.
            Roads.Change(() => Roads.Get<VehicleSpawner>("SpawnerPriority").ProbabilityWeight = 0);
            Load("Level1");
            Roads.Breach(0);
            FindView<IgnorePriorityVehiclesViolationSystem>().BreachProbability = 1;
            // Three seconds of traffic gives vehicles on the road for the ambulance to catch up
            // with.
            Engine.Wait(3);
            Roads.Get<VehicleSpawner>("SpawnerPriority").Spawn(Find("Vehicles"));

            IgnorePriorityVehiclesBehaviour behaviour = null;
            RunUntil(() => (behaviour = FindView<IgnorePriorityVehiclesBehaviour>()) != null, 20);
            VehicleNavigator ignoring = behaviour.GetComponent<VehicleNavigator>();
            Assert.False(ignoring.FollowOnlyPriorityPaths);
            // The ambulance is the only navigator following priority paths only.
            VehicleNavigator ambulance = Roads.All<VehicleNavigator>().Single(v => v.FollowOnlyPriorityPaths);
            Assert.Same(ignoring.CurrentPath, ambulance.CurrentPath);
            // Both are on the same path with the ambulance behind, having travelled less of it.
            Assert.True(ambulance.DistanceTraveledOnCurrentPath < ignoring.DistanceTraveledOnCurrentPath);

            NavigationPath path = ignoring.CurrentPath;
            RunUntil(() => behaviour == null, 20);
            // When the behaviour ends, the vehicle still exists and has moved off the path it
            // shared with the ambulance.
            Assert.True(ignoring != null && ignoring.CurrentPath != path);
        }

        [Fact]
        public void AViolationGoesOnlyToAnActorWithoutOneAndOfAKindItCanCommit()
        {
            Load("Level1");
            // Every system fires whenever it can, so any rule against double or unfit violations
            // is put to the test.
            Roads.Breach(1);
            var seen = new HashSet<ViolationType>();
            for (int frame = 0; frame < 2000; frame++)
            {
                Engine.Step();
                foreach (Actor actor in Roads.All<Actor>())
                {
                    ViolationBehaviour[] behaviours = actor.GetComponents<ViolationBehaviour>();
                    // No actor may ever carry more than one violation behaviour.
                    Assert.True(behaviours.Length <= 1, actor.name + " has " + string.Join(", ", behaviours.Select(b => b.ViolationType)));
                    foreach (ViolationBehaviour behaviour in behaviours)
                    {
                        // The violation must be one the actor lists as applicable to itself.
                        Assert.Contains(behaviour.ViolationType, actor.GetApplicableViolations());
                        seen.Add(behaviour.ViolationType);
                    }
                }
            }
            // At least 10 distinct kinds over 2000 frames shows that many systems hand out
            // violations, not just one.
            Assert.True(seen.Count >= 10, string.Join(", ", seen));
        }

        [Fact]
        public void OnlyOneHornOrLoudMusicAtATime()
        {
            Load("Level1");
            Busy();
            // Only the two noisy kinds are allowed, both given every time.
            Roads.SpawnTime(1, Kind.IllegalHorn, Kind.LoudMusic);
            Func<ViolationBehaviour[]> noisy = () => Roads.All<ViolationBehaviour>().Where(b => b is IllegalHornBehaviour || b is LoudMusicBehaviour).ToArray();
            RunUntil(() => noisy().Length == 1, 10);
            Car first = noisy()[0].GetComponent<Car>();

            RunUntil(() =>
            {
                Assert.Single(noisy());
                // More than 4 cars pass this region while exactly one noisy behaviour stays
                // active, so no second car was given one.
                return Roads.All<Car>().Count(car => car.transform.position.x > -60 && car.transform.position.z > -6) > 4;
            }, 20);

            first.RemoveViolation(noisy()[0].ViolationType);
            Engine.Step();
            // Removing the violation turns off both the horn and the music object.
            Assert.False(first.Horn.activeSelf || first.LoudMusic.activeSelf);
            RunUntil(() => noisy().Length == 1, 10);
            // Once the first car's noise is removed, another car gets the next one.
            Assert.NotSame(first, noisy()[0].GetComponent<Car>());
        }

        [Fact]
        public void RemovingAViolationUndoesItsEffect()
        {
            Load("Level1");
            Busy();
            Car brakes = Next<BrakeLightFaultBehaviour>(Kind.BrakeLightFault).GetComponent<Car>();
            Car horn = Next<IllegalHornBehaviour>(Kind.IllegalHorn).GetComponent<Car>();
            Motorcycle rider = Next<NoHelmetRiderBehaviour>(Kind.NoHelmetRider).GetComponent<Motorcycle>();
            MotorVehicle smoker = Next<ExhaustSmokeBehaviour>(Kind.ExhaustSmoke).GetComponent<MotorVehicle>();
            Car signals = Next<TurningWithoutSignalBehaviour>(Kind.TurningWithoutSignal).GetComponent<Car>();
            VehicleNavigator weaver = Next<DangerousLaneChangingBehaviour>(Kind.DangerousLaneChanging).GetComponent<VehicleNavigator>();
            VehicleNavigator follower = Next<FollowingDistanceViolationBehaviour>(Kind.FollowingDistance).GetComponent<VehicleNavigator>();
            // Following too closely halves the following distance multiplier, and removal brings
            // it back to 1.
            Assert.Equal(0.5f, follower.FollowingDistanceMultiplier);
            Vehicle shoulder = Next<DrivingOnSafetyLaneBehaviour>(Kind.DrivingOnSafetyLane).GetComponent<Vehicle>();
            Vehicle drunk = Next<DrunkDriverBehaviour>(Kind.DrunkDriver).GetComponent<Vehicle>();
            // Set while signalling is still disabled, so the lights must come on once the
            // violation is removed.
            signals.TurnSignal = Vehicle.TurnSignalLeft;

            brakes.RemoveViolation(ViolationType.BrakeLightFault);
            horn.RemoveViolation(ViolationType.IllegalHorn);
            rider.RemoveViolation(ViolationType.NoHelmetRider);
            smoker.RemoveViolation(ViolationType.ExhaustSmoke);
            signals.RemoveViolation(ViolationType.TurningWithoutSignal);
            weaver.GetComponent<Actor>().RemoveViolation(ViolationType.DangerousLaneChanging);
            follower.GetComponent<Actor>().RemoveViolation(ViolationType.FollowingTooClosely);
            shoulder.RemoveViolation(ViolationType.DrivingOnHardShoulder);
            drunk.RemoveViolation(ViolationType.DrunkDriver);
            Engine.Step();

            Assert.All(brakes.BrakeLights, light => Assert.True(light.activeSelf));
            Assert.False(horn.Horn.activeSelf);
            Assert.True(Helmeted(rider));
            Assert.False(smoker.ExhaustSmoke.activeSelf);
            Assert.True(signals.TurnSignalLightsEnabled);
            Assert.False(weaver.KeepChangingLanes);
            Assert.Equal(1, follower.FollowingDistanceMultiplier);
            // Removing either of these two violations destroys the vehicle itself.
            Assert.True(shoulder == null && drunk == null);
            // The other actors remain, each with no violation behaviour left.
            Assert.All(new Component[] { brakes, horn, rider, smoker, signals, weaver, follower }, vehicle => Assert.Null(vehicle.GetComponent<ViolationBehaviour>()));

            Image indicator = horn.Horn.GetComponent<Horn>().HornIndicatorImage;
            Assert.False(indicator.gameObject.activeSelf);
            horn.StartHorn();
            // The first wait passes at once because the indicator is off, and the second needs the
            // horn's own cycle to switch it on.
            RunUntil(() => !indicator.gameObject.activeSelf, 5);
            RunUntil(() => indicator.gameObject.activeSelf, 5);
            signals.TurnSignal = Vehicle.TurnSignalLeft;
            // With the violation gone, a left turn signal lights the left lamp at once.
            Assert.True(signals.TurnSignalLightLeft.activeSelf);
        }

        [Fact]
        public void ExhaustSmokeOnAVehicleWithoutASmokeObjectComesAndGoesWithoutAnError()
        {
            Load("Level1");
            Roads.Breach(0);
            MotorVehicle vehicle = Roads.All<MotorVehicle>()[0];
            // With no smoke object on the vehicle, adding and removing the behaviour must still
            // work.
            vehicle.ExhaustSmoke = null;
            string output = Printed(() =>
            {
                vehicle.gameObject.AddComponent<ExhaustSmokeBehaviour>();
                Engine.Step();
                vehicle.RemoveViolation(ViolationType.ExhaustSmoke);
                Engine.Step();
            });
            // The violation is cleared and nothing printed during the two steps contains Error.
            Assert.False(vehicle.HasViolation(ViolationType.ExhaustSmoke));
            Assert.DoesNotContain("Error", output);
        }

        [Fact]
        public void ATurnViolationEndsOnItsTimeoutAndClearsItsBreachEffect()
        {
            Load("Level1");
            Roads.Breach(0);
            FindView<IllegalUTurnViolationSystem>().BreachProbability = 1;
            IllegalUTurnBehaviour turn = null;
            // Waits until the vehicle is actually on the U-turn path, which starts the time
            // checked below.
            RunUntil(() => (turn = FindView<IllegalUTurnBehaviour>()) != null && turn.GetComponent<VehicleNavigator>().CurrentPath == turn.TargetPath, 30);
            Vehicle turning = turn.GetComponent<Vehicle>();
            Engine.Wait(3.5f);
            // After 3.5 seconds on the path the violation is still active with its breach effect
            // on.
            Assert.True(turn != null && turning.BreachEffect.activeSelf);
            Engine.Wait(1);
            // One second later the behaviour is gone while the vehicle remains, so the timeout
            // lies between 3.5 and 4.5 seconds.
            Assert.True(turn == null && turning != null);
            Assert.False(turning.BreachEffect.activeSelf);
        }
    }
}
