/*
 * Drives gameplay scenes the way the host does (load a level, step frames, click objects by name)
 * and checks the gameplay state machine, inspection verdicts, timer, safety, score, landmarks,
 * pause menu, tutorial and camera. PlayTest adds helpers on top of GameTest. State reads the
 * gameplay state on every call. Violator steps frames until traffic brings a non-tram actor that
 * carries a ViolationBehaviour. Verdict uses that actor and the three violation buttons to give a
 * right or a wrong answer. Several tests change loaded LevelData assets or the road layout before
 * loading a scene, so their numbers hold only for those edited levels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CyneRen.Configuration;
using CyneRen.Example;
using CyneRen.Gameplay;
using CyneRen.Gameplay.Actors;
using CyneRen.Gameplay.Inspection;
using CyneRen.Gameplay.Safety;
using CyneRen.Gameplay.Timer;
using CyneRen.Gameplay.Traffic;
using CyneRen.Gameplay.Violations;
using CyneRen.Gameplay.Violations.SpawnTime;
using CyneRen.GameState;
using CyneRen.Score;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace CyneRen.Tests
{
    /// <summary>
    /// Every helper is static and resolves services through Get, so each call uses whichever
    /// context is current at that moment: the level's GameplayContextView if one exists, otherwise
    /// the first context.
    /// </summary>
    public abstract class PlayTest : GameTest
    {
        /// <summary>
        /// Not cached, because a restart or scene change brings a new context and a new provider; a
        /// stored reference would keep reading the old one.
        /// </summary>
        protected static GameplayState State
        {
            get { return Get<IGameplayStateProvider>().State; }
        }

        /// <summary>
        /// Callers poll this through RunUntil with a one-second limit, so a scene swap may finish
        /// over the next frames rather than inside the call that starts it.
        /// </summary>
        protected static bool Loaded(string scene)
        {
            return SceneManager.GetSceneByName(scene).isLoaded;
        }

        /// <summary>
        /// Acts as quitting and relaunching: ResetEngine drops scenes, contexts and tweens but
        /// keeps saved data, so whatever was saved before this call must read back after the Load.
        /// </summary>
        protected static void Restart(string scene)
        {
            ResetEngine();
            Load(scene);
        }

        /// <summary>
        /// Enters a level the way the menu does. The level is selected before StartGameplay,
        /// because StartGameplay starts the selected level; with nothing selected, the Menu stays
        /// loaded (the saved-levels test checks this).
        /// </summary>
        protected static void PlayFromApp(int levelNo)
        {
            Load("App");
            Get<IGameStateManager>().SelectLevel(levelNo);
            Get<IGameStateManager>().StartGameplay();
            // The scene name is built from the number, so levelNo 1 waits for Level1 to be loaded
            // and Menu to be gone, with one second of game time allowed.
            RunUntil(() => Loaded("Level" + levelNo) && !Loaded("Menu"), 1);
        }

        /// <summary>
        /// Waits up to ten seconds of game time. Callers use it after Load or after a verdict, so
        /// that initialisation or the result display has ended before they click actors.
        /// </summary>
        protected static void Observe()
        {
            RunUntil(() => State == GameplayState.ObserveTraffic, 10);
        }

        protected static string Shown(string name)
        {
            // If Find returns null, calling GetComponentInChildren on it throws a
            // NullReferenceException, so the test fails when the named object is not found.
            return Find(name).GetComponentInChildren<Text>().text;
        }

        /// <summary>A clickable actor with a violation, running frames until one comes by.</summary>
        protected static Actor Violator()
        {
            // Trams are skipped, and only actors that carry a ViolationBehaviour count. This is a
            // lambda rather than a stored result because actors appear and disappear as frames
            // run, so the search must be repeated every time.
            Func<Actor> first = () => UnityEngine.Object.FindObjectsOfType<Actor>().FirstOrDefault(a => !(a is Tram) && a.GetComponent<ViolationBehaviour>() != null);
            // Traffic gets up to thirty seconds of game time to bring a violator; after that,
            // RunUntil's final assert fails the test.
            RunUntil(() => first() != null, 30);
            return first();
        }

        protected static ViolationButton[] Choices()
        {
            // Range(1, 3) yields 1, 2 and 3, giving ViolationButton1 to ViolationButton3. This
            // works only while the inspection buttons are shown; otherwise Find gives null and the
            // GetComponent call throws.
            return Enumerable.Range(1, 3).Select(i => Find("ViolationButton" + i).GetComponent<ViolationButton>()).ToArray();
        }

        /// <summary>Clicks a violator, then the button that names its violation (right) or another (wrong).</summary>
        protected static void Verdict(bool right)
        {
            Actor actor = Violator();
            // The type is read before clicking, because a right verdict removes the violation from
            // the actor.
            ViolationType type = actor.GetComponent<ViolationBehaviour>().ViolationType;
            Engine.Click(actor.gameObject);
            // (b.ViolationType == type) == right picks the matching button when right is true, and
            // the first non-matching button when it is false. The tests check that the three
            // choices are distinct and include the actor's type, so both cases find a button.
            Engine.Click(Choices().First(b => (b.ViolationType == type) == right).gameObject);
        }

        protected static void CatchUntilLevelComplete()
        {
            ISafetyLevelProvider safety = Get<ISafetyLevelProvider>();
            // Stops as soon as LevelComplete is reached. The bound of ten turns a run that never
            // completes into the assertion failure below instead of an endless loop.
            for (int i = 0; i < 10 && State != GameplayState.LevelComplete; i++)
            {
                Observe();
                // Taken fresh each round, so the assertion below checks the gain from this verdict
                // alone.
                int before = safety.CurrentSafety;
                Verdict(true);
                Assert.True(safety.CurrentSafety > before);
            }
            Assert.Equal(GameplayState.LevelComplete, State);
        }
    }

    public class GameplayUiTests : PlayTest
    {
        [Fact]
        public void ObserveTrafficFollowsInitialisationAfterTheLevelsDuration()
        {
            // The level asset's initialisation is shortened to one second before loading, so the
            // switch can be timed: the state is still Initialisation at 0.9 s and ObserveTraffic
            // by 1.1 s.
            Resources.Load<LevelData>("Data/Levels/Level1").InitialisationDuration = 1;
            Load("Level1");

            Engine.Wait(0.9f);
            Assert.Equal(GameplayState.Initialisation, State);
            Engine.Wait(0.2f);
            Assert.Equal(GameplayState.ObserveTraffic, State);
        }

        [Fact]
        public void SettingTheSameStateDoesNothingAndAManualChangeCancelsTheTimedSwitch()
        {
            Load("Level1");
            IGameplayStateProvider states = Get<IGameplayStateProvider>();
            var changes = new List<GameplayState>();
            // Subscribing after Load means the entry into Initialisation is not recorded; only
            // changes made from here on are.
            states.StateChanged += changes.Add;

            // Setting the current state again must not raise StateChanged, as the empty list
            // shows.
            states.State = GameplayState.Initialisation;
            Assert.Empty(changes);
            states.State = GameplayState.Parking;
            // Waiting three seconds gives the timed switch to ObserveTraffic a chance to fire. A
            // list holding only Parking shows the manual change cancelled it.
            Engine.Wait(3);

            Assert.Equal(new[] { GameplayState.Parking }, changes);
            // PreviousState holds the state that was left at the last real change, not the
            // repeated assignment above.
            Assert.Equal(GameplayState.Initialisation, states.PreviousState);
        }

        [Fact]
        public void ClickingAnActorOffersThreeViolationsAndTheRightOneIsPraised()
        {
            Load("Level1");
            Observe();
            Actor actor = Violator();
            ViolationType type = actor.GetComponent<ViolationBehaviour>().ViolationType;

            Engine.Click(actor.gameObject);
            // Clicking an actor while observing enters Inspection and brings up the three choice
            // buttons.
            Assert.Equal(GameplayState.Inspection, State);
            ViolationButton[] choices = Choices();
            Assert.Equal(3, choices.Select(b => b.ViolationType).Distinct().Count());
            Assert.Contains(type, choices.Select(b => b.ViolationType));
            Assert.All(choices, b => Assert.DoesNotContain("-name", b.GetComponentInChildren<Text>().text));
            // The labels must be distinct as well as the types, so no two buttons show the same
            // text.
            Assert.Equal(3, choices.Select(b => b.GetComponentInChildren<Text>().text).Distinct().Count());

            Engine.Click(choices.First(b => b.ViolationType == type).gameObject);
            Assert.Equal(GameplayState.DisplayInspectionResult, State);
            Assert.Equal("Well spotted! That was the violation.", Shown("SpeechText"));
            // The praise bubble lasts about two seconds. At 2.1 s the state is back to observing,
            // the bubble is gone and the caught violation has been removed from the actor.
            Engine.Wait(2.1f);
            Assert.Equal(GameplayState.ObserveTraffic, State);
            Assert.Null(Find("SpeechBubble"));
            Assert.False(actor.HasViolation(type));
        }

        [Fact]
        public void AnActorWithoutViolationGetsThreeDistinctWrongChoicesOfTheLevel()
        {
            // Level2 is used here; the configuration test shows it lists eight violation types,
            // and every offered type must come from that list.
            Load("Level2");
            Observe();
            // An innocent actor has no ViolationBehaviour, so none of the offered choices can be
            // right.
            Actor innocent = UnityEngine.Object.FindObjectsOfType<Actor>().First(a => !(a is Tram) && a.GetComponent<ViolationBehaviour>() == null);
            ViolationType[] levelTypes = Get<ConfigurationData>().Levels[2].Violations.Select(v => v.Type).ToArray();

            // The check is repeated over ten clicks, and every offer must hold three distinct
            // types taken from the level's list.
            for (int i = 0; i < 10; i++)
            {
                Engine.Click(innocent.gameObject);
                ViolationType[] offered = Choices().Select(b => b.ViolationType).ToArray();
                Assert.Equal(3, offered.Distinct().Count());
                Assert.All(offered, t => Assert.Contains(t, levelTypes));
            }
            ViolationButton[] choices = Choices();
            // Any choice is wrong for an innocent actor, so the first button brings the
            // wrong-answer text.
            Engine.Click(choices[0].gameObject);

            Assert.Equal("Not quite. Look again!", Shown("SpeechText"));
            // After a wrong answer, the remaining buttons are no longer interactable.
            Assert.False(choices[1].Interactable);
        }

        [Fact]
        public void InspectionVerdictRewardsAndRemovesOnlyARightViolationAndIgnoresNoActor()
        {
            Load("Level1");
            Observe();
            IInspectionResolver resolver = Get<IInspectionResolver>();
            var results = new List<InspectionResult>();
            resolver.OnInspection += results.Add;
            Actor actor = Violator();
            ViolationType type = actor.GetComponent<ViolationBehaviour>().ViolationType;
            // Picks a type that differs from the actor's: LoudMusic, unless the actor's violation
            // is LoudMusic, in which case IllegalHorn.
            ViolationType other = type == ViolationType.LoudMusic ? ViolationType.IllegalHorn : ViolationType.LoudMusic;

            resolver.Inspect(actor, other);
            // A null actor is ignored: it adds no score and raises no result, as the two-item list
            // at the end shows.
            resolver.Inspect(null, type);
            Engine.Step();
            Assert.Equal(0, Get<IScoreManager>().CurrentScore);
            Assert.True(actor.HasViolation(type));

            resolver.Inspect(actor, type);
            Engine.Step();
            // A right verdict in Level1 pays 10 points; the wrong verdict and the null call before
            // it paid nothing.
            Assert.Equal(10, Get<IScoreManager>().CurrentScore);
            Assert.False(actor.HasViolation(type));
            // Results arrive in call order, wrong then right. This array comparison relies on
            // InspectionResult comparing by value.
            Assert.Equal(new[] { new InspectionResult(other, false), new InspectionResult(type, true) }, results);
        }

        [Fact]
        public void InspectionModeButtonTogglesObservingAndInspectingOnly()
        {
            Load("Level1");
            Click("InspectionModeButton");
            // During Initialisation the button has no effect.
            Assert.Equal(GameplayState.Initialisation, State);

            Observe();
            Click("InspectionModeButton");
            Assert.Equal(GameplayState.Inspection, State);
            Click("InspectionModeButton");
            Assert.Equal(GameplayState.ObserveTraffic, State);

            // Opening the landmark info first shows that the button does nothing in
            // DisplayLandmarkInfo, so it only toggles between ObserveTraffic and Inspection.
            Click("LandmarkPin");
            Click("InspectionModeButton");
            Assert.Equal(GameplayState.DisplayLandmarkInfo, State);
        }

        [Fact]
        public void TimerRunsDownWhileObservingAndAWrongVerdictCostsThePenaltyUntilTimeOut()
        {
            Load("Level1");
            IGameplayTimer timer = Get<IGameplayTimer>();
            IGameplayStateProvider states = Get<IGameplayStateProvider>();
            Engine.Wait(1);
            // No time is used before observing starts: a second into the level, the full 180
            // seconds remain.
            Assert.Equal(180, timer.RemainingTime);

            Observe();
            Engine.Wait(1);
            // One observed second takes about one off, giving 179 with a 0.1 tolerance for frame
            // steps.
            Assert.InRange(timer.RemainingTime, 178.9f, 179.1f);
            Click("InspectionModeButton");
            float held = timer.RemainingTime;
            Engine.Wait(1);
            // Inspection freezes the clock exactly, so the value is unchanged after a second.
            Assert.Equal(held, timer.RemainingTime);
            Click("InspectionModeButton");
            Verdict(false);
            // The wrong verdict subtracts the 5-second penalty, compared to three decimal places.
            Assert.Equal(held - 5, timer.RemainingTime, 3);
            Assert.Equal("Not quite. Look again!", Shown("SpeechText"));

            // Up to 200 s of game time lets the remaining time (about 174 s) run out. The clock
            // stops at 0 and does not go negative.
            RunUntil(() => states.State == GameplayState.DisplayGameplayResult, 200);
            Assert.Equal(0, timer.RemainingTime);
            Assert.Equal("Time is up!", Shown("SpeechText"));
            // "Time is up" shows for three seconds before EndOfGameplay, and then Menu replaces
            // Level1.
            Engine.Wait(3.1f);
            Assert.Equal(GameplayState.EndOfGameplay, states.State);
            RunUntil(() => Loaded("Menu") && !Loaded("Level1"), 1);
        }

        [Fact]
        public void BonusTimeIsCappedAtTheInitialTimeAndAPenaltyLeavesAtLeastOneSecond()
        {
            Load("Level1");
            Observe();
            IGameplayTimer timer = Get<IGameplayTimer>();

            Verdict(true);
            // A right verdict at full time adds no bonus, because remaining time is capped at the
            // initial 180.
            Assert.Equal(180, timer.RemainingTime);
            Observe();
            Engine.Wait(20);
            float before = timer.RemainingTime;
            Verdict(true);
            // After 20 observed seconds, a right verdict adds 10 seconds; for example, 160 becomes
            // 170.
            Assert.Equal(before + 10, timer.RemainingTime, 3);

            Observe();
            // Below 4 s, the 5-second penalty would go negative; instead the clock is left at 1.
            RunUntil(() => timer.RemainingTime < 4, 200);
            Verdict(false);
            Assert.Equal(1, timer.RemainingTime);
        }

        [Fact]
        public void RightVerdictsRaiseSafetyToTheThresholdOnceAndKeepPlayingResumes()
        {
            Load("Level1");
            CatchUntilLevelComplete();
            Engine.Step();
            Assert.NotNull(Find("CongratsContent"));
            // Safety is shown as current / maximum, here 10 / 10.
            Assert.Equal("10 / 10", Shown("SafetyLevelText"));

            Click("KeepPlayingButton");
            // Keep playing returns to observing and closes the congratulations panel.
            Assert.Equal(GameplayState.ObserveTraffic, State);
            Assert.Null(Find("CongratsContent"));
            Verdict(true);
            // Past the threshold, a right verdict still shows its result but does not reach
            // LevelComplete again, and safety stays at 10.
            Assert.Equal(GameplayState.DisplayInspectionResult, State);
            Assert.Equal(10, Get<ISafetyLevelProvider>().CurrentSafety);
        }

        [Fact]
        public void CatchingTheFocusViolationAddsItsBonusAndAnyOtherOnePoint()
        {
            LevelData level = Resources.Load<LevelData>("Data/Levels/Level1");
            // With exhaust smoke as the level's only violation, the safety focus asserted below is
            // ExhaustSmoke.
            level.Violations = new[] { Resources.Load<ViolationData>("Data/Violations/exhaust-smoke") };
            Load("Level1");
            Observe();
            ISafetyLevelProvider safety = Get<ISafetyLevelProvider>();
            SafetyFocus focus = Get<ISafetyFocusProvider>().CurrentSafetyFocus;
            Assert.Equal(ViolationType.ExhaustSmoke, focus.ViolationType);
            Actor other = UnityEngine.Object.FindObjectsOfType<Actor>().First(a => a.GetComponent<ViolationBehaviour>() != null && !a.HasViolation(ViolationType.ExhaustSmoke));
            MotorVehicle smoky = UnityEngine.Object.FindObjectsOfType<MotorVehicle>().First(v => !(v is Tram) && v.GetComponent<ViolationBehaviour>() == null);
            // Adding the behaviour by hand gives a clean, non-tram vehicle the focus violation.
            smoky.gameObject.AddComponent<ExhaustSmokeBehaviour>();

            Get<IInspectionResolver>().Inspect(other, other.GetComponent<ViolationBehaviour>().ViolationType);
            // A catch of any non-focus violation adds one point to safety, starting from 0.
            Assert.Equal(1, safety.CurrentSafety);
            Get<IInspectionResolver>().Inspect(smoky, ViolationType.ExhaustSmoke);
            // The focus catch adds its Bonus, capped at 10: a bonus of 3 gives 1 + 3 = 4, and a
            // bonus of 12 gives 10.
            Assert.Equal(Math.Min(10, 1 + focus.Bonus), safety.CurrentSafety);
        }

        [Fact]
        public void RightVerdictScoresByCityOrderAndEndOfGameplayBanksIt()
        {
            PlayFromApp(1);
            Observe();
            IScoreManager score = Get<IScoreManager>();

            Verdict(true);
            Engine.Step();
            // Level1's city has order 1, and a catch there pays 10; the score label shows the same
            // value.
            Assert.Equal(10, score.CurrentScore);
            Assert.Equal("10", Shown("CurrentScore"));
            Click("PauseButton");
            // Exiting through the pause menu ends gameplay, which moves the current score into the
            // cumulative score and sets the current score to 0.
            Click("ExitButton");

            Assert.Equal(10, score.CumulativeScore);
            Assert.Equal(0, score.CurrentScore);
        }

        [Fact]
        public void LandmarkPinBobsInPlaceShowsItsInfoAndPaysOnceWhileObserving()
        {
            // The pin's rest position is set to y = 40 before loading, so its bobbing can be
            // checked against a known value.
            Roads.Change(() => Roads.Get<RectTransform>("LandmarkPin").anchoredPosition = new Vector2(0, 40));
            Load("Level1");
            Click("LandmarkPin");
            // Clicking the pin during Initialisation is ignored.
            Assert.Equal(GameplayState.Initialisation, State);
            Observe();
            Engine.Wait(0.5f);
            // Half a second into the bob, y stays between 39 and 40, so the pin moves down from
            // its rest position by at most one unit.
            Assert.InRange(Roads.Get<RectTransform>("LandmarkPin").anchoredPosition.y, 39, 40);

            Click("LandmarkPin");
            Assert.Equal(GameplayState.DisplayLandmarkInfo, State);
            Assert.StartsWith("The Old Bridge", Shown("LandmarkInfoText"));
            // The first view of the landmark pays 100 points.
            Assert.Equal(100, Get<IScoreManager>().CurrentScore);
            Click("LandmarkInfoCloseButton");
            Assert.Equal(GameplayState.ObserveTraffic, State);
            Assert.Null(Find("LandmarkInfoContent"));

            Click("LandmarkPin");
            // A second view of the same landmark pays nothing.
            Assert.Equal(100, Get<IScoreManager>().CurrentScore);
        }

        [Fact]
        public void PauseMenuFreezesTrafficResumesThePreviousStateAndOffersHelpAndExit()
        {
            PlayFromApp(1);
            Observe();
            Click("PauseButton");
            Engine.Step();
            Assert.Equal(GameplayState.PauseMenu, State);
            Assert.NotNull(Find("PauseMenuPanel"));
            // Pausing reaches every Navigator and the signal intersection.
            Assert.All(UnityEngine.Object.FindObjectsOfType<Navigator>(), n => Assert.True(n.Paused));
            Assert.True(FindView<SignalIntersection>().Paused);
            Actor actor = Violator();
            Vector3 position = actor.transform.position;
            Engine.Wait(1);
            // A second of frames leaves the paused actor exactly where it was.
            Assert.Equal(position, actor.transform.position);

            Click("ResumeButton");
            Engine.Step();
            Assert.Equal(GameplayState.ObserveTraffic, State);
            Assert.Null(Find("PauseMenuPanel"));
            Assert.False(FindView<SignalIntersection>().Paused);
            Click("InspectionModeButton");
            Click("PauseButton");
            Click("ResumeButton");
            // Resume returns to the state held before pausing, here Inspection, rather than always
            // going to ObserveTraffic.
            Assert.Equal(GameplayState.Inspection, State);

            Click("PauseButton");
            Click("HelpButton");
            // Help from the pause menu opens the Tutorial, and the pause button still works there.
            Assert.Equal(GameplayState.Tutorial, State);
            Click("PauseButton");
            Click("ExitButton");
            // Exit ends gameplay; Menu then replaces Level1 within a second.
            Assert.Equal(GameplayState.EndOfGameplay, State);
            RunUntil(() => Loaded("Menu") && !Loaded("Level1"), 1);
        }

        [Fact]
        public void TutorialPagesThroughAndCloseReturnsToObservingMarkedAsShown()
        {
            Load("Level1");
            Observe();
            // Setting the state directly opens the tutorial on page one, with no previous button.
            Get<IGameplayStateProvider>().State = GameplayState.Tutorial;
            Assert.NotNull(Find("TutorialPage1"));
            Assert.Null(Find("TutorialPage2"));
            Assert.Null(Find("TutorialPreviousButton"));

            Click("TutorialNextButton");
            Click("TutorialNextButton");
            Assert.NotNull(Find("TutorialPage3"));
            // Page 3 is the last page, so the next button disappears; only the current page object
            // is found.
            Assert.Null(Find("TutorialNextButton"));
            Click("TutorialPreviousButton");
            Assert.NotNull(Find("TutorialPage2"));
            Assert.Null(Find("TutorialPage3"));

            Click("TutorialCloseButton");
            Assert.Equal(GameplayState.ObserveTraffic, State);
            Assert.Null(Find("TutorialContent"));
            // Closing the tutorial marks it as displayed on the selected level's state.
            Assert.True(Get<IGameStateManager>().SelectedLevel.TutorialDisplayed);
        }

        [Fact]
        public void CameraZoomsInDuringInitialisationThenPansZoomsAndFocusesOnAClickedActor()
        {
            Load("Level1");
            RtsCamera camera = Find("GameplayCamera").GetComponent<RtsCamera>();
            Engine.Wait(1);
            // One second into initialisation the camera is part-way through its zoom-in, at a
            // distance between 75 and 105.
            Assert.InRange(camera.Distance, 75, 105);
            // This drag comes during initialisation and has no effect: once observing starts, the
            // camera settles at distance 70, centred near x = 0.
            IT_Gesture.Drag(new Vector2(20, 0));
            Observe();
            Engine.Run(5);
            Assert.Equal(70, camera.Distance, 3);
            Assert.InRange(camera.LookAt.x, -0.1f, 0.1f);

            IT_Gesture.Drag(new Vector2(20, 0));
            IT_Gesture.Pinch(10);
            Engine.Run(5);
            // While observing, a rightward drag moves LookAt to negative x, and a pinch of 10
            // zooms out past 85.
            Assert.True(camera.LookAt.x < -10);
            Assert.True(camera.Distance > 85);

            Actor actor = Violator();
            Engine.Click(actor.gameObject);
            Vector3 focus = actor.transform.position;
            Assert.Equal(focus, camera.LookAt);
            // A clicked actor is framed at its position from distance 30, and drags are then
            // ignored while it stays in focus.
            Assert.Equal(30, camera.Distance);
            IT_Gesture.Drag(new Vector2(20, 0));
            Engine.Run(5);
            Assert.Equal(focus, camera.LookAt);

            SceneManager.LoadScene("Menu");
            Engine.Step();
            // After switching to Menu, the private static drag event of IT_Gesture must hold no
            // handlers, which shows the camera's subscription was removed with the scene.
            Assert.Null(typeof(IT_Gesture).GetField("onDraggingE", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
        }

        [Fact]
        public void LevelNameShowsCityAndLocale()
        {
            Load("Level1");

            Assert.Equal("Riverside - Old Town", Shown("LevelName"));
        }
    }
}
