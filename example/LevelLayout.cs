/*
 * The one level layout every level scene is built from, in place of the level scenes of the Unity
 * project: everything lies under a GameplayContextView. A small road map: a two-lane eastbound
 * road (inner lane a priority lane), a westbound road and a northbound street meet at a signalled
 * junction; walkways on both sides with a signalled, an unsignalled and an illegal crossing; a
 * tram line; spawners, despawn zones, one of each violation system, the camera and the UI. Art is
 * blank placeholders.
 */
using System;
using System.Collections.Generic;
using CyneRen.Audio;
using CyneRen.Gameplay;
using CyneRen.Gameplay.Actors;
using CyneRen.Gameplay.Camera;
using CyneRen.Gameplay.Inspection;
using CyneRen.Gameplay.Landmarks;
using CyneRen.Gameplay.Safety;
using CyneRen.Gameplay.Timer;
using CyneRen.Gameplay.Traffic;
using CyneRen.Gameplay.Tutorial;
using CyneRen.Gameplay.UI;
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
using CyneRen.Language;
using CyneRen.Score;
using CyneRen.UI;
using SWS;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Signal = CyneRen.Gameplay.Traffic.Signal;

namespace CyneRen.Example
{
    /// <summary>
    /// Builds the whole level hierarchy in code: Build is the only public entry point, and every
    /// other method is a helper that creates and wires one kind of object, returning it for the
    /// caller to connect further.
    /// </summary>
    public static class LevelLayout
    {
        /// <summary>
        /// Creates the root with the gameplay context first, then adds the camera, the microphone,
        /// the two empty actor containers, the road map and the canvas under it; everything created
        /// later hangs somewhere below this root.
        /// </summary>
        public static void Build()
        {
            GameObject root = new GameObject("Level");
            root.AddComponent<GameplayContextView>();

            // The Camera component goes into the GameObject constructor, and the "MainCamera" tag
            // on the next line is the tag Unity's Camera.main looks for.
            GameObject camera = Make("GameplayCamera", root, new Vector3(0, 60, -60), typeof(UnityEngine.Camera));
            camera.tag = "MainCamera";
            RtsCamera rtsCamera = camera.AddComponent<RtsCamera>();
            rtsCamera.LookAt = Vector3.zero;
            // The starting distance of 110 has to stay inside MinDistance 20 and MaxDistance 120
            // set just below.
            rtsCamera.Distance = 110;
            rtsCamera.MinDistance = 20;
            rtsCamera.MaxDistance = 120;
            // The bounds span x from -80 to 80, the same x as the ends of the east-west roads and
            // the tram line, and z from -40 to 40.
            rtsCamera.MinBounds = new Vector3(-80, 0, -40);
            rtsCamera.MaxBounds = new Vector3(80, 0, 40);
            RtsCameraTouch touch = camera.AddComponent<RtsCameraTouch>();
            touch.DragSpeedModifier = 1;
            touch.MoveInertiaCoefficient = 0.5f;
            touch.ZoomSpeedModifier = 1;
            touch.ZoomInertiaCoefficient = 0.5f;
            GameplayCamera gameplayCamera = camera.AddComponent<GameplayCamera>();
            // The start point z = -2 is the z of the eastbound inner lane, just south of the
            // junction centre.
            gameplayCamera.InitialLookAt = new Vector3(0, 0, -2);
            // The microphone is handed the RtsCamera built above, so it can only be wired after
            // the camera exists.
            Make("GameplayMicrophone", root, Vector3.zero).AddComponent<GameplayMicrophone>().Camera = rtsCamera;

            Make("Vehicles", root, Vector3.zero);
            Make("Pedestrians", root, Vector3.zero);

            // The road map is built before the UI, but neither method reads anything the other
            // creates.
            BuildRoads(Make("Roads", root, Vector3.zero));
            BuildUI(Make("Canvas", root, Vector3.zero));
        }

        /// <summary>
        /// Lays out the map in world coordinates. Eastbound lanes run toward +x at z = -2 (inner)
        /// and z = -5 (outer), the westbound road runs toward -x at z = 2, the northbound street
        /// runs at x = 2, the tram runs at z = -16, and walkways run at z = -10 and z = 6; the
        /// junction spans x from -8 to 8.
        /// </summary>
        private static void BuildRoads(GameObject map)
        {
            map.AddComponent<PathLinker>();

            // The signalled junction: group A lets the east-west traffic through, group B the
            // northbound street and the pedestrians crossing the main road.
            GameObject junction = Make("SignalIntersection", map, Vector3.zero);
            junction.AddComponent<SignalIntersection>();
            // Green lasts 8 for group A and 6 for group B. Each MakeSignal call builds a signal
            // with no parent, and MakeSignalGroup then moves it under its group while keeping its
            // world position.
            SignalGroup groupA = MakeSignalGroup(junction, "SignalGroupA", 8,
                MakeSignal("SignalEast", new Vector3(-8, 0, -8), false), MakeSignal("SignalWest", new Vector3(8, 0, 4), false));
            SignalGroup groupB = MakeSignalGroup(junction, "SignalGroupB", 6,
                MakeSignal("SignalNorth", new Vector3(4, 0, -12), false), MakeSignal("PedestrianSignalSouth", new Vector3(-7, 0, -10), true),
                MakeSignal("PedestrianSignalNorth", new Vector3(-7, 0, 6), true));

            // Eastbound inner lane (a priority lane) and outer lane, each split where links fork.
            GameObject paths = Make("Paths", map, Vector3.zero);
            // Both eastbound lanes are cut at x = -50, -44, -24, -8 and 8. These are the x where
            // the lane change, the zebra, the U-turn, parking and pavement forks, and the junction
            // begin or end, so every fork starts at the end of a segment.
            NavigationPath e1a1 = MakePath(paths, "East1-1", -2, -80, -50);
            NavigationPath e1m = MakePath(paths, "East1-2", -2, -50, -44);
            NavigationPath e1a2 = MakePath(paths, "East1-3", -2, -44, -24);
            NavigationPath e1a3 = MakePath(paths, "East1-4", -2, -24, -8);
            NavigationPath e1j = MakePath(paths, "East1-Junction", -2, -8, 8);
            NavigationPath e1x = MakePath(paths, "East1-Exit", -2, 8, 80);
            // Only the straight inner-lane segments are marked as priority; the lane-change, turn
            // and U-turn paths that branch off them stay unmarked.
            foreach (NavigationPath path in new[] { e1a1, e1m, e1a2, e1a3, e1j, e1x })
            {
                path.IsPriorityPath = true;
            }
            NavigationPath e2a1 = MakePath(paths, "East2-1", -5, -80, -50);
            NavigationPath e2m = MakePath(paths, "East2-2", -5, -50, -44);
            NavigationPath e2a2 = MakePath(paths, "East2-3", -5, -44, -24);
            NavigationPath e2a3 = MakePath(paths, "East2-4", -5, -24, -8);
            NavigationPath e2j = MakePath(paths, "East2-Junction", -5, -8, 8);
            NavigationPath e2x = MakePath(paths, "East2-Exit", -5, 8, 80);
            // Each lane change runs diagonally from x = -50 to x = -44 between z = -2 and z = -5,
            // and Link below continues it on the other lane's segment that starts at x = -44.
            NavigationPath laneChange12 = MakePath(paths, "LaneChange1-2", new Vector3(-50, 0, -2), new Vector3(-44, 0, -5));
            NavigationPath laneChange21 = MakePath(paths, "LaneChange2-1", new Vector3(-50, 0, -5), new Vector3(-44, 0, -2));
            laneChange12.IsLaneChangePath = laneChange21.IsLaneChangePath = true;
            // The inner-lane turn leaves at (-8, -2) and ends at (2, 8), the first point of
            // North-Exit, which both turns link to; the outer-lane turn starts from (-8, -5) and
            // ends at the same point.
            NavigationPath turnLeft = MakePath(paths, "TurnNorth", new Vector3(-8, 0, -2), new Vector3(-4, 0, 1), new Vector3(2, 0, 4), new Vector3(2, 0, 8));
            NavigationPath turnLeftOuter = MakePath(paths, "TurnNorthFromOuterLane", new Vector3(-8, 0, -5), new Vector3(-4, 0, -2), new Vector3(2, 0, 2), new Vector3(2, 0, 8));
            turnLeft.IsTurningPath = turnLeftOuter.IsTurningPath = true;
            turnLeft.SpeedMultiplier = turnLeftOuter.SpeedMultiplier = 0.6f;
            // With a weight of 0, like the violator-only paths further down, the outer-lane turn
            // is left to the outer-lane violation system, whose TargetPath it is.
            turnLeftOuter.ProbabilityWeight = 0;

            // Westbound road, with a wrong-way path that motorcycles may take against the traffic.
            NavigationPath wa1 = MakePath(paths, "West-1", 2, 80, 30);
            // The westbound road is cut at x = 30, 8, -8, -24 and -44, matching where the
            // wrong-way path, the junction and the U-turn join it.
            NavigationPath wa2 = MakePath(paths, "West-2", 2, 30, 8);
            NavigationPath wj = MakePath(paths, "West-Junction", 2, 8, -8);
            NavigationPath wo1 = MakePath(paths, "West-3", 2, -8, -24);
            NavigationPath wo2 = MakePath(paths, "West-4", 2, -24, -44);
            NavigationPath wo3 = MakePath(paths, "West-Exit", 2, -44, -80);
            // Leaves the westbound road at x = 30, drops to z = -2 (the eastbound inner lane),
            // runs west against that lane's traffic to x = 12, and climbs back to (8, 2), where
            // West-Junction starts.
            NavigationPath wrongWay = MakePath(paths, "WrongWay", new Vector3(30, 0, 2), new Vector3(26, 0, -2), new Vector3(12, 0, -2), new Vector3(8, 0, 2));

            // Northbound street.
            NavigationPath na = MakePath(paths, "North-1", new Vector3(2, 0, -40), new Vector3(2, 0, -12));
            // North-Junction starts at z = -12, where SignalNorth stands, and its end at (2, 8) is
            // also where both left turns end.
            NavigationPath nj = MakePath(paths, "North-Junction", new Vector3(2, 0, -12), new Vector3(2, 0, 8));
            NavigationPath nx = MakePath(paths, "North-Exit", new Vector3(2, 0, 8), new Vector3(2, 0, 60));

            // Paths only violators take.
            NavigationPath uTurn = MakePath(paths, "UTurn", new Vector3(-24, 0, -2), new Vector3(-22, 0, 0), new Vector3(-24, 0, 2));
            // Runs from the inner lane at (-24, -2) to the westbound road at (-24, 2), where
            // West-4 begins, and West-4 is the path it links to.
            uTurn.IsTurningPath = true;
            // Leaves the outer lane at x = -24 and ends at z = -7.5, between the outer lane (z =
            // -5) and the south walkway (z = -10). No Link call gives it a following path.
            NavigationPath parking = MakePath(paths, "Parking", new Vector3(-24, 0, -5), new Vector3(-20, 0, -7.5f), new Vector3(-12, 0, -7.5f));
            parking.IsParkingPath = true;
            parking.SpeedMultiplier = 0.5f;
            // Leaves the outer lane at x = -50, runs at z = -9, next to the south walkway, and
            // rejoins the outer lane at (-24, -5), where East2-4 starts.
            NavigationPath pavement = MakePath(paths, "Pavement", new Vector3(-50, 0, -5), new Vector3(-47, 0, -9), new Vector3(-28, 0, -9), new Vector3(-24, 0, -5));
            foreach (NavigationPath path in new[] { uTurn, parking, pavement, wrongWay })
            {
                path.ProbabilityWeight = 0;
            }

            // The tram line has no links, and the despawn zone at (80, 0, -16) sits at its end.
            NavigationPath tram = MakePath(paths, "TramLine", -16, -80, 80);

            // Walkways, with a signalled, an unsignalled and an illegal crossing of the main road.
            NavigationPath walkSouth = MakePath(paths, "WalkwaySouth", new Vector3(-64, 0, -10), new Vector3(-60, 0, -10), new Vector3(-44, 0, -10),
                new Vector3(-24, 0, -10), new Vector3(-6, 0, -10), new Vector3(12, 0, -10), new Vector3(20, 0, -10), new Vector3(30, 0, -10));
            // Both walkways run toward +x only. The south walkway has waypoints at each crossing x
            // (-60, -44, -6) and at x = 20, where the road-walk path starts.
            NavigationPath walkNorth = MakePath(paths, "WalkwayNorth", new Vector3(-64, 0, 6), new Vector3(-44, 0, 6), new Vector3(-24, 0, 6),
                new Vector3(-6, 0, 6), new Vector3(12, 0, 6), new Vector3(30, 0, 6));
            // The signalled and zebra crossings each come as a pair, one path for each direction,
            // while the illegal crossing only goes from south to north.
            NavigationPath crossing = MakePath(paths, "SignalledCrossing", new Vector3(-6, 0, -10), new Vector3(-6, 0, 6));
            NavigationPath crossingBack = MakePath(paths, "SignalledCrossingBack", new Vector3(-6, 0, 6), new Vector3(-6, 0, -10));
            NavigationPath zebra = MakePath(paths, "Zebra", new Vector3(-44, 0, -10), new Vector3(-44, 0, 6));
            NavigationPath zebraBack = MakePath(paths, "ZebraBack", new Vector3(-44, 0, 6), new Vector3(-44, 0, -10));
            NavigationPath illegalCrossing = MakePath(paths, "IllegalCrossing", new Vector3(-60, 0, -10), new Vector3(-60, 0, 6));
            // Steps off the south walkway at x = 20 onto the road edge at z = -6, next to the
            // outer lane at z = -5, and walks east to x = 40.
            NavigationPath roadWalk = MakePath(paths, "RoadWalk", new Vector3(20, 0, -10), new Vector3(22, 0, -6), new Vector3(40, 0, -6));
            // Only crossing paths get a detector, and only the illegal crossing's detector is
            // flagged as illegal.
            MakeCrossDetector(crossing, false);
            MakeCrossDetector(crossingBack, false);
            MakeCrossDetector(zebra, false);
            MakeCrossDetector(zebraBack, false);
            MakeCrossDetector(illegalCrossing, true);

            // Links, signals and conflicts.
            Link(e1a1, e1m, laneChange12);
            // Link sets where a path can continue; a call with more than one follower is a fork.
            // East1-1, for example, can go on along the inner lane or start the lane change.
            Link(e1m, e1a2);
            Link(e1a2, e1a3, uTurn);
            Link(e1a3, e1j, turnLeft);
            Link(e1j, e1x);
            // The outer lane's first segment forks three ways: straight on, the lane change into
            // the inner lane, or the pavement path.
            Link(e2a1, e2m, laneChange21, pavement);
            Link(e2m, e2a2);
            Link(e2a2, e2a3, parking);
            Link(e2a3, e2j, turnLeftOuter);
            Link(e2j, e2x);
            // The lane changes skip the -50 to -44 segment of the target lane and continue on its
            // segment that starts at x = -44.
            Link(laneChange12, e2a2);
            Link(laneChange21, e1a2);
            Link(turnLeft, nx);
            Link(turnLeftOuter, nx);
            // West-1 forks into the regular West-2 or the wrong-way path, and both come back to
            // West-Junction at x = 8.
            Link(wa1, wa2, wrongWay);
            Link(wa2, wj);
            Link(wrongWay, wj);
            Link(wj, wo1);
            Link(wo1, wo2);
            Link(wo2, wo3);
            Link(uTurn, wo2);
            Link(pavement, e2a3);
            Link(na, nj);
            Link(nj, nx);
            // Each crossing continues on the walkway at its far side; nothing here links the
            // walkways themselves to the crossings.
            Link(crossing, walkNorth);
            Link(zebra, walkNorth);
            Link(illegalCrossing, walkNorth);
            Link(crossingBack, walkSouth);
            Link(zebraBack, walkSouth);
            // Group A gates everything entering the junction on the east-west axis, including both
            // left turns, while group B gates the northbound junction segment and both directions
            // of the signalled crossing. The zebra and the illegal crossing get no signal group.
            foreach (NavigationPath path in new[] { e1j, e2j, turnLeft, turnLeftOuter, wj })
            {
                path.ControllerSignalGroup = groupA;
            }
            foreach (NavigationPath path in new[] { nj, crossing, crossingBack })
            {
                path.ControllerSignalGroup = groupB;
            }
            // The conflicts are set both ways: each east-west junction segment lists
            // North-Junction, and North-Junction lists all three of them. The turn paths list no
            // conflicts.
            e1j.ConflictingLocales = new List<NavigationLocale> { nj };
            e2j.ConflictingLocales = new List<NavigationLocale> { nj };
            wj.ConflictingLocales = new List<NavigationLocale> { nj };
            nj.ConflictingLocales = new List<NavigationLocale> { e1j, e2j, wj };
            // East1-3, East2-3 and West-Exit are the three segments that begin at x = -44, the
            // zebra's x, so they list both zebra directions.
            foreach (NavigationPath path in new[] { e1a2, e2a2, wo3 })
            {
                path.ConflictingLocales = new List<NavigationLocale> { zebra, zebraBack };
            }
            // The trigger box centred at (-28, 0, 2) with size (10, 2, 2) covers x from -33 to -23
            // and z from 1 to 3. That is the westbound lane around (-24, 2), where the U-turn
            // joins it, and the U-turn lists this zone as its conflict.
            NavigationZone westZone = MakeTrigger("WestboundZone", map, new Vector3(-28, 0, 2), new Vector3(10, 2, 2)).AddComponent<NavigationZone>();
            uTurn.ConflictingLocales = new List<NavigationLocale> { westZone };

            // Despawn zones at the road ends.
            GameObject destroyers = Make("ActorDestroyers", map, Vector3.zero);
            // The zone is 6 deep in z, so at x = 80 it covers z from -7 to -1, which takes in both
            // eastbound lanes (z = -2 and z = -5).
            MakeDestroyer(destroyers, new Vector3(80, 0, -4), new Vector3(3, 2, 6));
            // The other three zones sit at the ends of the westbound road, the north street and
            // the tram line, each 3 by 3.
            MakeDestroyer(destroyers, new Vector3(-80, 0, 2), new Vector3(3, 2, 3));
            MakeDestroyer(destroyers, new Vector3(2, 0, 60), new Vector3(3, 2, 3));
            MakeDestroyer(destroyers, new Vector3(80, 0, -16), new Vector3(3, 2, 3));

            // Spawners and the actors' prefabs.
            Car car = BuildCar<Car>("Car", 8, 0.5f);
            // The ambulance is faster than the car (12 against 8) and always has its headlights on
            // (probability 1).
            Car ambulance = BuildCar<Car>("Ambulance", 12, 1);
            ambulance.GetComponent<VehicleNavigator>().FollowOnlyPriorityPaths = true;
            // BuildCar accepts only Car types, so Tram derives from Car, and the tram comes back
            // typed as a Car.
            Car tramCar = BuildCar<Tram>("Tram", 6, 1);
            Motorcycle motorcycle = BuildMotorcycle();
            Pedestrian pedestrian = BuildPedestrian();
            GameObject spawners = Make("Spawners", map, Vector3.zero);
            // The arguments after the initial path are the spawner weight, the most actors it may
            // have (-1 for the three main roads), and the weighted prefabs it picks from.
            MakeVehicleSpawner(spawners, "SpawnerEast1", e1a1, 3, -1, Item(car, 3), Item(motorcycle, 2));
            MakeVehicleSpawner(spawners, "SpawnerEast2", e2a1, 3, -1, Item(car, 3), Item(motorcycle, 2));
            MakeVehicleSpawner(spawners, "SpawnerWest", wa1, 2, -1, Item(car, 2), Item(motorcycle, 2));
            MakeVehicleSpawner(spawners, "SpawnerNorth", na, 1, 2, Item(car, 2), Item(motorcycle, 1));
            // The priority spawner shares East1-1 with SpawnerEast1, since that segment is the
            // start of the priority lane.
            MakeVehicleSpawner(spawners, "SpawnerPriority", e1a1, 1, 1, Item(ambulance, 1));
            MakeVehicleSpawner(spawners, "SpawnerTram", tram, 1, 1, Item(tramCar, 1));
            // The pedestrian spawner stands at (-24, 0, -10), a waypoint of the south walkway,
            // which is also its first path.
            PedestrianSpawner pedestrianSpawner = Make("PedestrianSpawner", spawners, new Vector3(-24, 0, -10)).AddComponent<PedestrianSpawner>();
            pedestrianSpawner.InitialPath = walkSouth;
            pedestrianSpawner.SpawnItems = new[] { new PedestrianSpawnItem { PedestrianPrefab = pedestrian } };

            // One of each violation system, placed where its actors pass.
            GameObject systems = Make("ViolationSystems", map, Vector3.zero);
            SpawnTimeViolationSystem spawnTime = Make("SpawnTimeViolations", systems, Vector3.zero).AddComponent<SpawnTimeViolationSystem>();
            spawnTime.BreachProbability = 0.5f;
            // Enum.GetValues makes this system roll every spawn-time violation type.
            spawnTime.Violations = (SpawnTimeViolationSystem.SpawnTimeViolationType[])Enum.GetValues(typeof(SpawnTimeViolationSystem.SpawnTimeViolationType));
            // The first four detectors sit just after the spawn points of the eastbound lanes, the
            // westbound road and the north street; the last four sit on the same roads past the
            // junction. Each uses the default 1.5 by 2 by 1.5 box from MakeDetector.
            MakeDetector(spawnTime.gameObject, "Detector", new Vector3(-70, 0, -2));
            MakeDetector(spawnTime.gameObject, "Detector", new Vector3(-70, 0, -5));
            MakeDetector(spawnTime.gameObject, "Detector", new Vector3(70, 0, 2));
            MakeDetector(spawnTime.gameObject, "Detector", new Vector3(2, 0, -30));
            MakeDetector(spawnTime.gameObject, "Detector", new Vector3(20, 0, -2));
            MakeDetector(spawnTime.gameObject, "Detector", new Vector3(20, 0, -5));
            MakeDetector(spawnTime.gameObject, "Detector", new Vector3(-16, 0, 2));
            MakeDetector(spawnTime.gameObject, "Detector", new Vector3(2, 0, 20));
            // Inner-lane cars are rolled once more on the approach to the left turn, after they
            // chose their way and before they would signal.
            SpawnTimeViolationSystem turnSignal = Make("TurnSignalViolations", systems, Vector3.zero).AddComponent<SpawnTimeViolationSystem>();
            turnSignal.BreachProbability = 0.5f;
            turnSignal.Violations = new[] { SpawnTimeViolationSystem.SpawnTimeViolationType.TurningWithoutSignal };
            // At (-21, -2) the detector is on the inner lane, past the U-turn fork at x = -24 and
            // before the left-turn fork at x = -8.
            MakeDetector(turnSignal.gameObject, "Detector", new Vector3(-21, 0, -2));

            Make("IgnoreRedViolations", systems, Vector3.zero).AddComponent<IgnoreRedVehicleViolationSystem>().BreachProbability = 0.3f;
            // These two systems get only a breach probability, with no detectors or paths; the
            // priority one is set to 1.
            Make("IgnorePriorityViolations", systems, Vector3.zero).AddComponent<IgnorePriorityVehiclesViolationSystem>().BreachProbability = 1;

            IllegalParkingViolationSystem parkingSystem = Make("IllegalParkingViolations", systems, Vector3.zero).AddComponent<IllegalParkingViolationSystem>();
            parkingSystem.BreachProbability = 0.6f;
            // The parking system's decision detector at (-40, -5) is a child of the system but
            // isn't assigned to any field. It lies on the outer lane before the parking fork at x
            // = -24.
            parkingSystem.ParkingPath = parking;
            MakeDetector(parkingSystem.gameObject, "DecisionDetector", new Vector3(-40, 0, -5));

            IllegalUTurnViolationSystem uTurnSystem = Make("IllegalUTurnViolations", systems, Vector3.zero).AddComponent<IllegalUTurnViolationSystem>();
            uTurnSystem.BreachProbability = 0.4f;
            uTurnSystem.TargetPath = uTurn;
            // The decision point at (-40, -2) lies on the inner lane ahead of the U-turn fork at x
            // = -24.
            uTurnSystem.DecisionDetector = MakeDetector(uTurnSystem.gameObject, "DecisionDetector", new Vector3(-40, 0, -2));
            // The 6 by 2 box at (-26, 0, 2) covers x from -29 to -23 on the westbound lane, where
            // the U-turn ends at (-24, 2).
            uTurnSystem.TurningAreaDetectors = new[] { MakeDetector(uTurnSystem.gameObject, "TurningAreaDetector", new Vector3(-26, 0, 2), new Vector3(6, 2, 2)) };

            TurningFromOuterLaneViolationSystem outerLaneSystem = Make("TurningFromOuterLaneViolations", systems, Vector3.zero).AddComponent<TurningFromOuterLaneViolationSystem>();
            outerLaneSystem.BreachProbability = 0.4f;
            outerLaneSystem.TargetPath = turnLeftOuter;
            // At (-20, -5) the decision point lies on the outer lane, after the parking fork at x
            // = -24 and before the outer-lane turn at x = -8.
            outerLaneSystem.DecisionDetector = MakeDetector(outerLaneSystem.gameObject, "DecisionDetector", new Vector3(-20, 0, -5));
            // The box at (2, 0, 4) with size (3, 2, 4) covers x from 0.5 to 3.5 and z from 2 to 6,
            // across the end of both left turns.
            outerLaneSystem.TurningAreaDetectors = new[] { MakeDetector(outerLaneSystem.gameObject, "TurningAreaDetector", new Vector3(2, 0, 4), new Vector3(3, 2, 4)) };

            // Here the detector object itself hosts the system. It sits at (-58, -5) on the outer
            // lane, ahead of the pavement fork at x = -50.
            GameObject pavementSystem = MakeDetector(systems, "MotorcycleOnPavementViolations", new Vector3(-58, 0, -5)).gameObject;
            MotorcycleOnPavementViolationSystem onPavement = pavementSystem.AddComponent<MotorcycleOnPavementViolationSystem>();
            onPavement.BreachProbability = 0.7f;
            onPavement.PavementPath = pavement;

            // The wrong-way system sits on a detector at (50, 2) on the westbound road, ahead of
            // the wrong-way fork at x = 30.
            GameObject wrongWaySystem = MakeDetector(systems, "MotorcycleWrongDirectionViolations", new Vector3(50, 0, 2)).gameObject;
            MotorcycleWrongDirectionViolationSystem wrongDirection = wrongWaySystem.AddComponent<MotorcycleWrongDirectionViolationSystem>();
            wrongDirection.BreachProbability = 0.7f;
            wrongDirection.WrongDirectionPath = wrongWay;

            PedestrianNotUsingFootbridgeViolationSystem footbridge = Make("PedestrianNotUsingFootbridgeViolations", systems, Vector3.zero).AddComponent<PedestrianNotUsingFootbridgeViolationSystem>();
            footbridge.BreachProbability = 0.5f;
            footbridge.IllegalCrossingPath = illegalCrossing;
            // The box centred at (-60, 0, -1.5) with size (8, 2, 10) spans x from -64 to -56 and z
            // from -6.5 to 3.5. That covers the road between the walkways, which the illegal
            // crossing at x = -60 runs across.
            MakeDetector(footbridge.gameObject, "RoadDetector", new Vector3(-60, 0, -1.5f), new Vector3(8, 2, 10));

            PedestrianWalksOnRoadViolationSystem walksOnRoad = Make("PedestrianWalksOnRoadViolations", systems, Vector3.zero).AddComponent<PedestrianWalksOnRoadViolationSystem>();
            walksOnRoad.BreachProbability = 0.5f;
            walksOnRoad.TargetVehiclePath = roadWalk;
            walksOnRoad.ReturnToPavementPath = walkSouth;
            // The decision point at (20, -10) is on the south walkway, where the road-walk path
            // begins.
            walksOnRoad.DecisionDetector = MakeDetector(walksOnRoad.gameObject, "DecisionDetector", new Vector3(20, 0, -10));
            // The box at (12, 0, -5) with size (10, 2, 2) covers x from 7 to 17 on the outer lane,
            // just west of x = 20, where eastbound cars come toward a pedestrian on the road edge.
            walksOnRoad.IncomingCarsDetector = MakeDetector(walksOnRoad.gameObject, "IncomingCarsDetector", new Vector3(12, 0, -5), new Vector3(10, 2, 2));
        }

        /// <summary>
        /// Builds the canvas widgets. Each Set call takes a name and a value and returns the same
        /// component, so the calls chain, and infoView below keeps the component returned at the
        /// end of the chain.
        /// </summary>
        private static void BuildUI(GameObject canvas)
        {
            GameObject character = MakeUI("GameCharacter", canvas, typeof(Image));
            GameObject bubble = MakeUI("SpeechBubble", character);
            character.AddComponent<GameCharacter>()
                .Set("pausePlayIcon", MakeUI("PausePlayIcon", character, typeof(Image)).GetComponent<Image>())
                .Set("pauseSprite", Art("pause")).Set("playSprite", Art("play"))
                .Set("observePoseSprite", Art("character-observe")).Set("inspectPoseSprite", Art("character-inspect"))
                .Set("successPoseSprite", Art("character-success")).Set("failurePoseSprite", Art("character-failure"))
                .Set("timeoutPoseSprite", Art("character-timeout"))
                .Set("gameCharacterSpeechBubble", bubble.GetComponent<RectTransform>())
                .Set("gameCharacterSpeechText", MakeUI("SpeechText", bubble, typeof(Text)).GetComponent<Text>());
            // The speech bubble is wired while active and switched off afterwards; the pause,
            // tutorial, congrats and landmark views below follow the same order.
            bubble.SetActive(false);

            GameObject inspection = MakeUI("InspectionInput", canvas);
            GameObject panel = MakeUI("InspectionPanel", inspection);
            // Three violation buttons, named ViolationButton1 to ViolationButton3, are passed to
            // InspectionInput as one array.
            var violationButtons = new ViolationButton[3];
            for (int i = 0; i < violationButtons.Length; i++)
            {
                GameObject button = MakeUI("ViolationButton" + (i + 1), panel, typeof(Button), typeof(Image));
                violationButtons[i] = button.AddComponent<ViolationButton>().Set("nameText", MakeUI("Name", button, typeof(Text)).GetComponent<Text>());
            }
            inspection.AddComponent<InspectionInput>().Set("panel", panel).Set("violationButtons", violationButtons);
            panel.SetActive(false);
            MakeUI("InspectionModeButton", canvas, typeof(Button)).AddComponent<InspectionModeButton>();
            GameObject output = MakeUI("InspectionOutput", canvas, typeof(AudioSource));
            // playOnAwake is switched off, so the clip doesn't start when the object wakes; the
            // timer's AudioSource gets the same setting below.
            output.GetComponent<AudioSource>().playOnAwake = false;
            output.AddComponent<InspectionOutput>().Set("audioSource", output.GetComponent<AudioSource>())
                .Set("successfulSound", Sound("inspection-success")).Set("failureSound", Sound("inspection-failure"));

            GameObject timer = MakeUI("TimerView", canvas, typeof(Image), typeof(AudioSource));
            timer.GetComponent<AudioSource>().playOnAwake = false;
            timer.AddComponent<TimerView>().Set("timeBarRegularColour", Color.green).Set("timeBarLowTimeColour", Color.red)
                .Set("timeRunningLowSound", Sound("time-running-low")).Set("outOfTimeSound", Sound("out-of-time"))
                .Set("adjustmentText", MakeUI("TimeAdjustment", timer, typeof(Text)).GetComponent<Text>());

            GameObject safety = MakeUI("SafetyLevelView", canvas, typeof(Slider));
            safety.AddComponent<SafetyLevelView>().Set("safetyLevelText", MakeUI("SafetyLevelText", safety, typeof(Text)).GetComponent<Text>());
            GameObject focus = MakeUI("SafetyFocusView", canvas);
            focus.AddComponent<SafetyFocusView>().Set("violationIcon", MakeUI("FocusIcon", focus, typeof(Image)).GetComponent<Image>())
                .Set("bonusText", MakeUI("FocusBonus", focus, typeof(Text)).GetComponent<Text>())
                .Set("violationNameText", MakeUI("FocusName", focus, typeof(Text)).GetComponent<Text>());

            MakeUI("LevelName", canvas, typeof(Text)).AddComponent<LevelNameView>();
            MakeUI("CurrentScore", canvas, typeof(Text)).AddComponent<ScoreView>();
            // The same ScoreView component is used twice, and only this second one is flagged to
            // show the cumulative score.
            MakeUI("CumulativeScore", canvas, typeof(Text)).AddComponent<ScoreView>().CumulativeScore = true;
            // Each toggle takes a label key and an art stem; "music" gives the sprites named
            // "Art/UI/music-on" and "Art/UI/music-off".
            MakeToggle<MusicControlView>(canvas, "MusicToggle", "music-label", "music");
            MakeToggle<SoundControlView>(canvas, "SoundToggle", "sound-label", "sound");

            GameObject pause = MakeUI("PauseMenu", canvas);
            GameObject pauseBackground = MakeUI("PauseBackground", pause, typeof(Image));
            GameObject menuPanel = MakeUI("PauseMenuPanel", pause);
            Label(menuPanel, "PauseTitle", "pause-menu-title");
            // The pause button is a child of the pause root, not of the panel, so it stays visible
            // when the background and panel are hidden below.
            pause.AddComponent<PauseMenu>().Set("pauseButton", Button(pause, "PauseButton", "pause-label")).Set("background", pauseBackground.GetComponent<Image>())
                .Set("menuPanel", menuPanel).Set("resumeButton", Button(menuPanel, "ResumeButton", "resume-label"))
                .Set("helpButton", Button(menuPanel, "HelpButton", "help-label")).Set("exitButton", Button(menuPanel, "ExitButton", "exit-label"));
            pauseBackground.SetActive(false);
            menuPanel.SetActive(false);

            GameObject tutorial = MakeUI("TutorialView", canvas);
            GameObject tutorialBackground = MakeUI("TutorialBackground", tutorial, typeof(Image));
            GameObject tutorialContent = MakeUI("TutorialContent", tutorial);
            GameObject pages = MakeUI("TutorialPages", tutorialContent);
            // Creates pages 1 to 3 with keys "tutorial-page-1" to "tutorial-page-3", all hidden.
            for (int i = 1; i <= 3; i++)
            {
                Label(pages, "TutorialPage" + i, "tutorial-page-" + i).SetActive(false);
            }
            tutorial.AddComponent<TutorialView>().Set("content", tutorialContent).Set("background", tutorialBackground.GetComponent<Image>())
                .Set("closeButton", Button(tutorialContent, "TutorialCloseButton", "close-label"))
                .Set("previousButton", Button(tutorialContent, "TutorialPreviousButton", "previous-label"))
                .Set("nextButton", Button(tutorialContent, "TutorialNextButton", "next-label")).Set("pagesContainer", pages);
            tutorialBackground.SetActive(false);
            tutorialContent.SetActive(false);

            GameObject congrats = MakeUI("CongratsPanel", canvas);
            GameObject congratsBackground = MakeUI("CongratsBackground", congrats, typeof(Image));
            GameObject congratsContent = MakeUI("CongratsContent", congrats);
            Label(congratsContent, "CongratsTitle", "congrats-title");
            congrats.AddComponent<CongratsPanel>().Set("content", congratsContent).Set("background", congratsBackground.GetComponent<Image>())
                .Set("closeButton", Button(congratsContent, "CongratsCloseButton", "close-label"))
                .Set("keepPlayingButton", Button(congratsContent, "KeepPlayingButton", "keep-playing-label"))
                .Set("nextLevelButton", Button(congratsContent, "NextLevelButton", "next-level-label"));
            congratsBackground.SetActive(false);
            congratsContent.SetActive(false);

            GameObject info = MakeUI("LandmarkInfoView", canvas);
            GameObject infoBackground = MakeUI("LandmarkInfoBackground", info, typeof(Image));
            GameObject infoContent = MakeUI("LandmarkInfoContent", info);
            LandmarkInfoView infoView = info.AddComponent<LandmarkInfoView>().Set("content", infoContent).Set("background", infoBackground.GetComponent<Image>())
                .Set("infoText", MakeUI("LandmarkInfoText", infoContent, typeof(Text)).GetComponent<Text>())
                .Set("closeButton", Button(infoContent, "LandmarkInfoCloseButton", "close-label"));
            infoBackground.SetActive(false);
            infoContent.SetActive(false);
            LandmarkPin pin = MakeUI("LandmarkPin", canvas, typeof(Button)).AddComponent<LandmarkPin>();
            pin.LandmarkInfoTextKey = "landmark-old-bridge-info";
            // The landmark focus points the camera at (-40, 0, 20) from a distance of 25, inside
            // the camera's 20 to 120 range.
            pin.LandmarkFocusCameraLookAt = new Vector3(-40, 0, 20);
            pin.LandmarkFocusCameraDistance = 25;
            pin.InfoView = infoView;
        }

        /// <summary>
        /// Parents with worldPositionStays false and only then sets transform.position, so the
        /// position given is always a world position, whatever the parent. A null parent leaves the
        /// object at the scene root.
        /// </summary>
        private static GameObject Make(string name, GameObject parent, Vector3 position, params Type[] components)
        {
            GameObject gameObject = new GameObject(name, components);
            if (parent != null)
            {
                gameObject.transform.SetParent(parent.transform, false);
            }
            gameObject.transform.position = position;
            return gameObject;
        }

        private static GameObject MakeUI(string name, GameObject parent, params Type[] components)
        {
            // RectTransform is passed to the constructor, so the object is a UI transform before
            // any other component is added. Its position is the world origin.
            GameObject gameObject = Make(name, parent, Vector3.zero, typeof(RectTransform));
            foreach (Type component in components)
            {
                gameObject.AddComponent(component);
            }
            return gameObject;
        }

        private static GameObject Label(GameObject parent, string name, string key)
        {
            GameObject label = MakeUI(name, parent, typeof(Text));
            // Every label is a Text plus a LocalisedText holding the key, so the shown string
            // comes from the key, not from a literal.
            label.AddComponent<LocalisedText>().Key = key;
            return label;
        }

        private static Button Button(GameObject parent, string name, string labelKey)
        {
            // The button's caption is a child named "Label", built through Label with the given
            // key.
            GameObject button = MakeUI(name, parent, typeof(Button), typeof(Image));
            Label(button, "Label", labelKey);
            return button.GetComponent<Button>();
        }

        private static void MakeToggle<T>(GameObject parent, string name, string labelKey, string art) where T : Component
        {
            // After adding T, the method reads a ToggleButton from the same object and gives it
            // the on and off sprites, so T must be, or bring along, a ToggleButton on that object.
            Button(parent, name, labelKey).gameObject.AddComponent<T>().GetComponent<ToggleButton>()
                .Set("onSprite", Art(art + "-on")).Set("offSprite", Art(art + "-off"));
        }

        private static Sprite Art(string name)
        {
            // The sprite carries only a name, made of "Art/UI/" plus the argument; "pause", for
            // example, gives "Art/UI/pause".
            return new Sprite { name = "Art/UI/" + name };
        }

        private static AudioClip Sound(string name)
        {
            // Audio clips likewise carry only a name under "Audio/".
            return new AudioClip { name = "Audio/" + name };
        }

        private static GameObject MakeTrigger(string name, GameObject parent, Vector3 position, Vector3 size)
        {
            GameObject trigger = Make(name, parent, position);
            BoxCollider box = trigger.AddComponent<BoxCollider>();
            box.size = size;
            // Every box built here is a trigger, so it reports overlaps rather than blocking
            // movement.
            box.isTrigger = true;
            return trigger;
        }

        private static ActorDetector MakeDetector(GameObject parent, string name, Vector3 position, Vector3? size = null)
        {
            // When no size is given, the box is 1.5 by 2 by 1.5.
            return MakeTrigger(name, parent, position, size ?? new Vector3(1.5f, 2, 1.5f)).AddComponent<ActorDetector>();
        }

        private static void MakeDestroyer(GameObject parent, Vector3 position, Vector3 size)
        {
            MakeTrigger("ActorDestroyer", parent, position, size).AddComponent<ActorDestroyer>();
        }

        private static Signal MakeSignal(string name, Vector3 position, bool pedestrian)
        {
            // The signal starts at the scene root, and MakeSignalGroup moves it under its group
            // afterwards. The red, green and amber lights sit at the signal's position and all
            // start switched off.
            Signal signal = Make(name, null, position).AddComponent<Signal>();
            signal.IsPedestrianSignal = pedestrian;
            signal.RedLight = Make("RedLight", signal.gameObject, position);
            signal.GreenLight = Make("GreenLight", signal.gameObject, position);
            signal.AmberLight = Make("AmberLight", signal.gameObject, position);
            signal.RedLight.SetActive(false);
            signal.GreenLight.SetActive(false);
            signal.AmberLight.SetActive(false);
            return signal;
        }

        private static SignalGroup MakeSignalGroup(GameObject junction, string name, int greenDuration, params Signal[] signals)
        {
            SignalGroup group = Make(name, junction, Vector3.zero).AddComponent<SignalGroup>();
            group.GreenDuration = greenDuration;
            foreach (Signal signal in signals)
            {
                // worldPositionStays true keeps the position given in MakeSignal when the signal
                // changes parent.
                signal.transform.SetParent(group.transform, true);
            }
            return group;
        }

        private static NavigationPath MakePath(GameObject parent, string name, float z, float fromX, float toX)
        {
            // The straight form runs along z from fromX to toX, so direction follows the argument
            // order: "West-1" with 2, 80, 30 goes from (80, 0, 2) to (30, 0, 2).
            return MakePath(parent, name, new Vector3(fromX, 0, z), new Vector3(toX, 0, z));
        }

        private static NavigationPath MakePath(GameObject parent, string name, params Vector3[] waypoints)
        {
            // Needs at least one waypoint. The path object stands on its first waypoint, and the
            // waypoints become its children in order, so child 0 is the start that
            // MakeCrossDetector and MakeVehicleSpawner read.
            GameObject path = Make(name, parent, waypoints[0]);
            for (int i = 0; i < waypoints.Length; i++)
            {
                Make("Waypoint " + i, path, waypoints[i]);
            }
            // NavigationPath is added last, once all waypoint children exist.
            return path.AddComponent<NavigationPath>();
        }

        private static void Link(NavigationPath path, params NavigationPath[] links)
        {
            // Replaces the path's Links with a new list rather than adding to it, so a second Link
            // call on the same path would drop the first set.
            path.Links = new List<NavigationPath>(links);
        }

        /// <summary>
        /// The detector lies on the walkway just before the crossing starts, clear of where the
        /// opposite crossing ends; it hangs under the first waypoint, as the crossing path's
        /// children are its waypoints.
        /// </summary>
        private static void MakeCrossDetector(NavigationPath crossingPath, bool illegal)
        {
            Transform start = crossingPath.transform.GetChild(0);
            // The detector sits 1.5 toward -x from the crossing's start and has radius 1, so it
            // covers x from start - 2.5 to start - 0.5. For the signalled crossing starting at x =
            // -6, that is -8.5 to -6.5, which stops short of x = -6, where the opposite crossing
            // ends.
            GameObject detector = Make("RoadCrossDetector", start.gameObject, start.position + new Vector3(-1.5f, 0, 0));
            SphereCollider sphere = detector.AddComponent<SphereCollider>();
            sphere.radius = 1;
            sphere.isTrigger = true;
            RoadCrossDetector roadCrossDetector = detector.AddComponent<RoadCrossDetector>();
            roadCrossDetector.CrossingPath = crossingPath;
            roadCrossDetector.IsIllegal = illegal;
            // Every crossing detector, legal or illegal, uses a crossing probability of 0.5.
            roadCrossDetector.CrossingProbability = 0.5f;
        }

        private static VehicleSpawnItem Item(Vehicle prefab, int weight)
        {
            return new VehicleSpawnItem { VehiclePrefab = prefab, ProbabilityWeight = weight };
        }

        private static void MakeVehicleSpawner(GameObject parent, string name, NavigationPath initialPath, int weight, int maxActors, params VehicleSpawnItem[] items)
        {
            // The spawner is placed on the initial path's first waypoint, which MakePath made
            // child 0.
            VehicleSpawner spawner = Make(name, parent, initialPath.transform.GetChild(0).position).AddComponent<VehicleSpawner>();
            spawner.InitialPath = initialPath;
            spawner.ProbabilityWeight = weight;
            spawner.MaxNumberOfActors = maxActors;
            spawner.SpawnItems = items;
        }

        private static Mesh[] Meshes(string name)
        {
            // Each body has two mesh alternatives, named with "-a" and "-b" suffixes.
            return new[] { new Mesh { name = "Art/Meshes/" + name + "-a" }, new Mesh { name = "Art/Meshes/" + name + "-b" } };
        }

        private static GameObject[] Prefabs(params string[] names)
        {
            // Each name becomes its own prefab, built by Engine.Prefab from an object that carries
            // a MeshFilter.
            return Array.ConvertAll(names, name => Engine.Prefab(() => new GameObject(name, typeof(MeshFilter))));
        }

        private static T BuildVehicle<T>(string name, float speed, float headlightsOnProbability) where T : Vehicle
        {
            // Engine.Prefab builds the object from the factory, and the T component is read from
            // the result.
            return Engine.Prefab(() =>
            {
                GameObject root = new GameObject(name);
                root.AddComponent<BoxCollider>().size = new Vector3(2, 1.5f, 2);
                root.AddComponent<Rigidbody>().isKinematic = true;
                root.AddComponent<TrailRenderer>().enabled = false;
                T vehicle = root.AddComponent<T>();
                // VehicleNavigator is read from the root after T is added, not added here, so it
                // has to arrive with T.
                VehicleNavigator navigator = root.GetComponent<VehicleNavigator>();
                navigator.Speed = speed;

                vehicle.PartsContainer = Make("Parts", root, Vector3.zero);
                Make("Body", vehicle.PartsContainer, Vector3.zero).AddComponent<VehicleBody>().BodyAlternatives = Meshes(name);
                // The four wheels sit at x = ±1 and z = ±1.2. Make sets world positions, and these
                // land where intended because the root is still at the origin.
                vehicle.Wheels = new[] { Make("Wheel", vehicle.PartsContainer, new Vector3(-1, 0, 1.2f)), Make("Wheel", vehicle.PartsContainer, new Vector3(1, 0, 1.2f)),
                    Make("Wheel", vehicle.PartsContainer, new Vector3(-1, 0, -1.2f)), Make("Wheel", vehicle.PartsContainer, new Vector3(1, 0, -1.2f)) };
                vehicle.HeadlightsOnProbability = headlightsOnProbability;
                vehicle.HeadLightsContainer = Make("Headlights", root, new Vector3(0, 0, 2));
                vehicle.Headlights = new[] { Make("Headlight", vehicle.HeadLightsContainer, new Vector3(-0.7f, 0, 2)), Make("Headlight", vehicle.HeadLightsContainer, new Vector3(0.7f, 0, 2)) };
                vehicle.BrakeLightsContainer = Make("BrakeLights", root, new Vector3(0, 0, -2));
                vehicle.BrakeLights = new[] { Make("BrakeLight", vehicle.BrakeLightsContainer, new Vector3(-0.7f, 0, -2)), Make("BrakeLight", vehicle.BrakeLightsContainer, new Vector3(0.7f, 0, -2)) };
                vehicle.TurnSignalLights = Make("TurnSignals", root, Vector3.zero);
                vehicle.TurnSignalLightLeft = Make("TurnSignalLeft", vehicle.TurnSignalLights, new Vector3(-1, 0, 0));
                vehicle.TurnSignalLightRight = Make("TurnSignalRight", vehicle.TurnSignalLights, new Vector3(1, 0, 0));
                vehicle.TurnSignalLightLeft.SetActive(false);
                vehicle.TurnSignalLightRight.SetActive(false);
                vehicle.TurnSignalPeriod = 1;
                vehicle.BreachEffect = Make("BreachEffect", root, Vector3.zero);
                vehicle.BreachEffect.SetActive(false);
                // Only MotorVehicle types get exhaust smoke; the other parts are given to every
                // Vehicle.
                if (vehicle is MotorVehicle motorVehicle)
                {
                    motorVehicle.ExhaustSmoke = Make("ExhaustSmoke", root, new Vector3(0, 0, -2));
                    motorVehicle.ExhaustSmoke.SetActive(false);
                }
                return root;
            }).GetComponent<T>();
        }

        private static Car BuildCar<T>(string name, float speed, float headlightsOnProbability) where T : Car
        {
            T car = BuildVehicle<T>(name, speed, headlightsOnProbability);
            // A second Engine.Prefab call adds the horn and the loud music to the vehicle prefab
            // already built; the factory returns that same game object instead of a new one.
            Engine.Prefab(() =>
            {
                car.Horn = Make("Horn", car.gameObject, Vector3.zero, typeof(AudioSource));
                car.Horn.GetComponent<AudioSource>().clip = Sound("horn");
                Horn horn = car.Horn.AddComponent<Horn>();
                horn.HornIndicatorImage = MakeUI("HornIndicator", car.Horn, typeof(Image)).GetComponent<Image>();
                horn.HornIndicatorImage.gameObject.SetActive(false);
                // Each honk lasts between 0.5 and 1.5, with gaps of 1 to 3 between honks. The horn
                // object starts inactive, and so does its indicator image.
                horn.MinHornDuration = 0.5f;
                horn.MaxHornDuration = 1.5f;
                horn.MinHornInterval = 1;
                horn.MaxHornInterval = 3;
                car.Horn.SetActive(false);
                car.LoudMusic = Make("LoudMusic", car.gameObject, Vector3.zero, typeof(AudioSource));
                car.LoudMusic.GetComponent<AudioSource>().clip = Sound("loud-music");
                car.LoudMusic.SetActive(false);
                return car.gameObject;
            });
            return car;
        }

        private static Motorcycle BuildMotorcycle()
        {
            Motorcycle motorcycle = BuildVehicle<Motorcycle>("Motorcycle", 9, 0.5f);
            // Adds the rider and the appearance prefab lists to the motorcycle prefab already
            // built: one helmet, two rider bodies and one vest.
            Engine.Prefab(() =>
            {
                motorcycle.Rider = Make("Rider", motorcycle.gameObject, new Vector3(0, 1, 0));
                motorcycle.HelmetPrefabs = Prefabs("Helmet");
                motorcycle.RiderBodyPrefabs = Prefabs("RiderBodyA", "RiderBodyB");
                motorcycle.VestPrefabs = Prefabs("Vest");
                return motorcycle.gameObject;
            });
            return motorcycle;
        }

        private static Pedestrian BuildPedestrian()
        {
            return Engine.Prefab(() =>
            {
                GameObject root = new GameObject("Pedestrian");
                // Unlike vehicles, the pedestrian adds its NavMeshAgent and navigator itself,
                // setting a speed of 1.5 against the car's 8, and it uses a kinematic Rigidbody.
                root.AddComponent<BoxCollider>().size = new Vector3(0.6f, 1.8f, 0.6f);
                root.AddComponent<Rigidbody>().isKinematic = true;
                root.AddComponent<NavMeshAgent>();
                root.AddComponent<PedestrianNavigator>().Speed = 1.5f;
                root.AddComponent<Pedestrian>();
                Make("Body", root, Vector3.zero).AddComponent<PedestrianBody>().BodyAlternatives = Meshes("Pedestrian");
                return root;
            }).GetComponent<Pedestrian>();
        }
    }
}
