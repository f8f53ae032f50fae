/*
 * Checks app-wide services through the App and level scenes: level selection and progress,
 * configuration, plain and encrypted saved data, audio settings, localisation, player info,
 * scoring with its weekly reset, and the gift catalogue and orders. Persistence is tested by
 * saving, calling Restart (which resets the engine but keeps saved data) and then resolving the
 * service again from the new context. A few tests construct PlayerPrefsPersistentDataSystem,
 * GameStateSystem or GiftsService directly and pass the same data system to a second instance to
 * check what it reads back.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using CyneRen.Audio;
using CyneRen.Configuration;
using CyneRen.Gameplay;
using CyneRen.GameState;
using CyneRen.Gifts;
using CyneRen.Language;
using CyneRen.PersistentData;
using CyneRen.Player;
using CyneRen.Integration;
using CyneRen.Score;
using strange.extensions.context.api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CyneRen.Tests
{
    public class ServiceTests : PlayTest
    {
        /// <summary>
        /// Returns a fresh, fully valid player info on each call, so a test can spoil one field
        /// without affecting other tests.
        /// </summary>
        private static PlayerInfo Ann()
        {
            return new PlayerInfo { Name = "Ann", Email = "ann@example.com", Phone = "555 0100", Address = "1 River Road" };
        }

        [Fact]
        public void SelectedLevelReplacesTheMenuAndEndingGameplayBringsTheMenuBack()
        {
            Load("App");
            IGameStateManager game = Get<IGameStateManager>();

            game.SelectLevel(1);
            game.StartGameplay();
            RunUntil(() => Loaded("Level1") && !Loaded("Menu"), 1);
            // The level's context returns the same game state manager as the App context, so it
            // outlives the scene swap.
            Assert.Same(game, Get<IGameStateManager>());
            Assert.Equal(GameplayState.Initialisation, State);

            game.EndGameplay();
            RunUntil(() => Loaded("Menu") && !Loaded("Level1"), 1);
        }

        [Fact]
        public void CompletingLevelOneUnlocksLevelTwoAndTheProgressIsKept()
        {
            PlayFromApp(1);
            IGameStateManager game = Get<IGameStateManager>();
            // Before any play, only level 1 is unlocked.
            Assert.True(game.LevelStates[1].Unlocked);
            Assert.False(game.LevelStates[2].Unlocked);

            CatchUntilLevelComplete();
            // The next-level button returns to the menu, and by then level 2 is unlocked.
            Click("NextLevelButton");
            RunUntil(() => Loaded("Menu") && !Loaded("Level1"), 1);
            Assert.True(game.LevelStates[2].Unlocked);

            Restart("App");
            // After the restart, the safety value of 10 and level 2's unlock both read back from
            // saved data.
            Assert.Equal(10, Get<IGameStateManager>().LevelStates[1].SafetyValue);
            Assert.True(Get<IGameStateManager>().LevelStates[2].Unlocked);
        }

        [Fact]
        public void SavedLevelsFollowTheConfigurationAndUnlockOnlyPastTheThreshold()
        {
            // Seeds saved levels with level 1 at safety 9, and with a level 3 that the
            // configuration does not have.
            PlayerPrefs.SetString("LevelStates", JsonUtility.ToJson(new LevelStateCollection
            {
                LevelStates = new[] { new LevelState { LevelNo = 1, Unlocked = true, SafetyValue = 9, TutorialDisplayed = true }, new LevelState { LevelNo = 3, Unlocked = true } }
            }));
            PlayerPrefs.Save();
            Load("App");
            IGameStateManager game = Get<IGameStateManager>();
            LevelState one = game.LevelStates[1], two = game.LevelStates[2];
            // Level 3 is dropped because the configuration holds only levels 1 and 2. Level 2,
            // missing from the save, is created and stays locked while level 1 is below the
            // threshold.
            Assert.Equal(new[] { 1, 2 }, game.LevelStates.Keys.OrderBy(k => k));
            Assert.Equal(9, one.SafetyValue);
            Assert.False(two.Unlocked);

            two.Unlocked = true;
            game.SaveLevelStates();
            // Unlocked is recalculated on save: forced to true while level 1 is at 9, it is locked
            // again; with level 1 at 10 it unlocks.
            Assert.False(two.Unlocked);
            one.SafetyValue = 10;
            game.SaveLevelStates();
            Assert.True(two.Unlocked);

            game.ResetLevelStates();
            // Reset keeps level 1 unlocked and clears its safety value and tutorial flag, and
            // locks level 2 again.
            Assert.True(one.Unlocked && !two.Unlocked && !one.TutorialDisplayed);
            Assert.Equal(0, one.SafetyValue);

            game.SelectLevel(1);
            game.SelectLevel(5);
            // Selecting an unknown level clears the selection rather than keeping level 1.
            Assert.Null(game.SelectedLevel);
            game.StartGameplay();
            Engine.Run(3);
            // With nothing selected, StartGameplay leaves the menu loaded even after three
            // seconds.
            Assert.True(Loaded("Menu"));
        }

        [Fact]
        public void ConfigurationHoldsEveryViolationAndBothLevelsWithTheirCities()
        {
            Load("App");
            ConfigurationData configuration = Get<ConfigurationData>();

            // Every ViolationType has data with an icon; sorting the keys puts them in enum order
            // for the comparison.
            Assert.Equal(Enum.GetValues(typeof(ViolationType)).Cast<ViolationType>(), configuration.ViolationData.Keys.OrderBy(t => t));
            Assert.All(configuration.ViolationData.Values, v => Assert.NotNull(v.Icon));
            Assert.Equal(new[] { 1, 2 }, configuration.Levels.Keys.OrderBy(k => k));
            Assert.Equal("Riverside", configuration.Levels[1].City.CityName);
            // City order is what the score rewards scale by, so Riverside (order 1) and Harbour
            // City (order 2) pay differently.
            Assert.Equal(1, configuration.Levels[1].City.Order);
            Assert.Equal(21, configuration.Levels[1].Violations.Length);
            Assert.Equal("Harbour City", configuration.Levels[2].City.CityName);
            Assert.Equal(2, configuration.Levels[2].City.Order);
            Assert.Equal(8, configuration.Levels[2].Violations.Length);
        }

        [Fact]
        public void PlainSavedDataReadsBackAfterARestartAndAMissingKeyGivesTheDefault()
        {
            Load("App");
            IPersistentDataSystem data = Get<IPersistentDataSystem>();
            data.Save("Count", 7);
            data.Save("Volume", 0.5f);
            data.Save("Word", "hello");
            // Covers an int, a float, a string and a serialisable object under separate keys.
            data.Save("Info", Ann());

            Restart("App");
            data = Get<IPersistentDataSystem>();
            Assert.Equal(7, data.Load<int>("Count"));
            Assert.Equal(0.5f, data.Load<float>("Volume"));
            Assert.Equal("hello", data.Load<string>("Word"));
            Assert.Equal("1 River Road", data.Load<PlayerInfo>("Info").Address);
            Assert.False(data.DataExists("Missing"));
            // A missing key gives the type's default: 0 for int and null for a class.
            Assert.Equal(0, data.Load<int>("Missing"));
            Assert.Null(data.Load<PlayerInfo>("Missing"));
        }

        [Fact]
        public void EncryptedSavedDataReadsBackAndTheFileHoldsNoPlainCopy()
        {
            // Built directly rather than through a context; after Engine.Reset, a new instance
            // must read the same stored values.
            var data = new PlayerPrefsPersistentDataSystem();
            data.Save("SecretScore", 4321, true);
            data.Save("SecretInfo", Ann(), true);

            Engine.Reset();
            data = new PlayerPrefsPersistentDataSystem();
            Assert.Equal(4321, data.Load<int>("SecretScore", true));
            Assert.Equal("ann@example.com", data.Load<PlayerInfo>("SecretInfo", true).Email);
            // A value saved encrypted is not found by the plain DataExists lookup of the same key.
            Assert.False(data.DataExists("SecretScore"));
            Assert.False(data.DataExists("Missing", true));
            Assert.Equal(0, data.Load<int>("Missing", true));
            // The prefs file under persistentDataPath must contain neither the key names nor the
            // values in plain text.
            string file = File.ReadAllText(Path.Combine(Application.persistentDataPath, "playerprefs.json"));
            foreach (string plain in new[] { "SecretScore", "4321", "SecretInfo", "ann@example.com" })
            {
                Assert.DoesNotContain(plain, file);
            }
        }

        [Fact]
        public void LevelsAndGiftsSavedProtectedReadBackFromTheEncryptedStore()
        {
            Load("App");
            var data = new PlayerPrefsPersistentDataSystem();
            // Both services are built by hand over one data system. Second instances built over
            // the same data system must read back what the first ones saved.
            var game = new GameStateSystem(data, Get<ConfigurationData>(), Get<IRoutineRunner>());
            game.LevelStates[1].SafetyValue = 7;
            game.SaveLevelStates();
            var gifts = new GiftsService(data, Get<IBackEndClient>(), Get<IRoutineRunner>());
            // Waits up to a second for every gift image to reach disk before saving, so the saved
            // catalogue points at existing files.
            RunUntil(() => gifts.Gifts.All(g => File.Exists(g.ImageFile)), 1);
            gifts.Save();

            Assert.Equal(7, new GameStateSystem(data, Get<ConfigurationData>(), Get<IRoutineRunner>()).LevelStates[1].SafetyValue);
            Assert.All(new GiftsService(data, Get<IBackEndClient>(), Get<IRoutineRunner>()).Gifts, g => Assert.True(File.Exists(g.ImageFile)));
        }

        [Fact]
        public void MusicAndSoundTogglesFlipTheSettingsShowThemAndSaveThem()
        {
            Load("Level1");
            IAudioSettingsManager audio = Get<IAudioSettingsManager>();
            Assert.True(audio.MusicOn && audio.SoundOn);
            // Music and sound both start on, and the music toggle shows the music-on sprite.
            Assert.Equal("Art/UI/music-on", Sprite("MusicToggle"));

            Click("MusicToggle");
            Assert.False(audio.MusicOn);
            Assert.True(audio.SoundOn);
            Assert.Equal("Art/UI/music-off", Sprite("MusicToggle"));
            Click("SoundToggle");
            // Turning sound off and music back on shows that the two toggles are independent.
            Click("MusicToggle");
            Assert.True(audio.MusicOn);
            Assert.False(audio.SoundOn);

            Restart("Level1");
            // After the restart, both settings and both sprites reflect the saved values rather
            // than the defaults.
            Assert.True(Get<IAudioSettingsManager>().MusicOn);
            Assert.False(Get<IAudioSettingsManager>().SoundOn);
            Assert.Equal("Art/UI/music-on", Sprite("MusicToggle"));
            Assert.Equal("Art/UI/sound-off", Sprite("SoundToggle"));
        }

        private static string Sprite(string name)
        {
            // Compares by the sprite's asset name; this throws if the named object is not found.
            return Find(name).GetComponent<Image>().sprite.name;
        }

        [Fact]
        public void AppMixerSwitchesSnapshotsWhenALevelsTogglesAreClicked()
        {
            // Printed captures console output during the action; entering the level must report
            // the MusicOn snapshot.
            Assert.Contains("Audio mixer snapshot MusicOn now holds", Printed(() => PlayFromApp(1)));

            string output = Printed(() =>
            {
                Click("MusicToggle");
                Click("SoundToggle");
                // Two seconds of frames run before the capture ends, giving the snapshot changes
                // time to print.
                Engine.Run(2);
            });
            Assert.Contains("Audio mixer snapshot MusicOff now holds", output);
            Assert.Contains("Audio mixer snapshot SoundOff now holds", output);
        }

        [Fact]
        public void LocalisedTextShowsItsStringOrElseItsKey()
        {
            Load("Level1");
            // A new label under the Canvas with a key that does not exist; one step lets
            // LocalisedText fill its Text.
            var label = new GameObject("Unknown", typeof(RectTransform));
            label.transform.SetParent(Find("Canvas").transform, false);
            label.AddComponent<LocalisedText>().Key = "no-such-key";
            Engine.Step();

            Assert.Equal("Music", Shown("MusicToggle"));
            // Known keys show their string, and an unknown key falls back to showing the key
            // itself.
            Assert.Equal("no-such-key", label.GetComponent<Text>().text);
        }

        [Fact]
        public void SavedPlayerInfoIsLoadedOnTheNextStart()
        {
            Load("App");
            Get<IPlayerDataProvider>().PlayerInfo = Ann();
            Get<IPlayerDataProvider>().Save();

            Restart("App");
            PlayerInfo info = Get<IPlayerDataProvider>().PlayerInfo;
            Assert.Equal("Ann", info.Name);
            Assert.Equal("ann@example.com", info.Email);
            Assert.Equal("555 0100", info.Phone);
            Assert.Equal("1 River Road", info.Address);
        }

        [Fact]
        public void PlayerInfoIsValidOnlyWithNamePhoneAddressAndAnEmailAddress()
        {
            Assert.True(Ann().IsValid);
            // Each spoil breaks one field of a fresh, valid info: an empty name, phone or address,
            // or an e-mail that is empty, null or not an address, must each fail IsValid.
            foreach (Action<PlayerInfo> spoil in new Action<PlayerInfo>[]
            {
                p => p.Name = "", p => p.Email = "", p => p.Email = null, p => p.Email = "not an address",
                p => p.Phone = "", p => p.Address = ""
            })
            {
                PlayerInfo info = Ann();
                spoil(info);
                Assert.False(info.IsValid);
            }
        }

        [Fact]
        public void RewardsScaleByCityOrderLandmarksPayOnceAndSpendingNeedsTheAmount()
        {
            Load("App");
            IScoreManager score = Get<IScoreManager>();
            score.RewardViolationCatch();
            score.RewardLandmarkView("bridge");
            // With no level selected, rewards pay nothing.
            Assert.Equal(0, score.CurrentScore);

            Get<IGameStateManager>().SelectLevel(2);
            score.RewardViolationCatch();
            score.RewardLandmarkView("bridge");
            score.RewardLandmarkView("bridge");
            score.RewardLandmarkView("tower");
            // With level 2 selected (city order 2), one catch, the bridge once (its second view
            // pays nothing) and the tower once add up to 420.
            Assert.Equal(420, score.CurrentScore);
            score.SaveCumulativeScore();
            Assert.Equal(420, score.CumulativeScore);
            // Saving moves all 420 points into the cumulative score and sets the current score to
            // 0.
            Assert.Equal(0, score.CurrentScore);
            Assert.False(score.SpendCumulativeScore(421));
            Assert.True(score.SpendCumulativeScore(419));
            // Spending 421 fails and changes nothing; spending 419 of the 420 leaves 1.
            Assert.Equal(1, score.CumulativeScore);

            Restart("App");
            score = Get<IScoreManager>();
            Get<IGameStateManager>().SelectLevel(2);
            Assert.Equal(1, score.CumulativeScore);
            score.RewardLandmarkView("tower");
            // The tower was viewed before the restart and pays nothing now, so viewed landmarks
            // are remembered across restarts.
            Assert.Equal(0, score.CurrentScore);
            Assert.True(score.SpendCumulativeScore(1));
            Assert.Equal(0, score.CumulativeScore);
        }

        [Fact]
        public void CumulativeScoreKeepsItsWeekAcrossRestartsAndResetsOnceANewWeekBegins()
        {
            // The score week starts at midnight on the most recent Tuesday, with today counting if
            // today is a Tuesday.
            DateTime weekStart = DateTime.Now.PreviousDayOfWeek(DayOfWeek.Tuesday);
            // The week start is stored as text in the invariant culture, so it is parsed the same
            // way.
            Func<DateTime> since = () => DateTime.Parse(PlayerPrefs.GetString("ScoreAccumulatedSince"), CultureInfo.InvariantCulture);
            Load("App");
            Get<IGameStateManager>().SelectLevel(1);
            Get<IScoreManager>().RewardViolationCatch();
            Get<IScoreManager>().SaveCumulativeScore();
            Restart("App");
            Get<IScoreManager>().SaveCumulativeScore();
            Assert.Equal(weekStart, since());
            // Saving again after the restart keeps the same week start and the 10 points.
            Assert.Equal(10, Get<IScoreManager>().CumulativeScore);

            // Backdating the stored start to one day before this week's start makes the next
            // launch see a new week: the cumulative score drops to 0, and the start moves to this
            // week's Tuesday.
            PlayerPrefs.SetString("ScoreAccumulatedSince", weekStart.AddDays(-1).ToString(CultureInfo.InvariantCulture));
            PlayerPrefs.Save();
            Restart("App");
            Assert.Equal(0, Get<IScoreManager>().CumulativeScore);
            Assert.Equal(weekStart, since());
        }

        [Fact]
        public void ScoreWeekStartsAtMidnightOfTheLastTuesday()
        {
            // A Thursday afternoon maps back two days to Tuesday midnight.
            Assert.Equal(new DateTime(2024, 5, 14), new DateTime(2024, 5, 16, 15, 30, 0).PreviousDayOfWeek(DayOfWeek.Tuesday));
            // A Tuesday morning maps to midnight on the same day.
            Assert.Equal(new DateTime(2024, 5, 14), new DateTime(2024, 5, 14, 10, 0, 0).PreviousDayOfWeek(DayOfWeek.Tuesday));
            // A Monday just before midnight maps back six days to the previous Tuesday.
            Assert.Equal(new DateTime(2024, 5, 7), new DateTime(2024, 5, 13, 23, 59, 0).PreviousDayOfWeek(DayOfWeek.Tuesday));
        }

        [Fact]
        public void GiftCatalogueLoadsWithDownloadedImagesAndIsCachedForTheNextStart()
        {
            Load("App");
            IGiftsService gifts = Get<IGiftsService>();
            bool loaded = false;
            gifts.OnGiftsLoaded += () => loaded = true;
            // The flag is set when OnGiftsLoaded fires, and RunUntil allows one second for it.
            RunUntil(() => loaded, 1);

            // Four gifts, checked in catalogue order.
            Assert.Equal(new[] { "HELMET", "VEST", "BIKE-LIGHTS", "TRANSIT-PASS" }, gifts.Gifts.Select(g => g.Code));
            // Each gift image is stored as a file under persistentDataPath.
            Assert.All(gifts.Gifts, g => Assert.True(File.Exists(g.ImageFile) && g.ImageFile.StartsWith(Application.persistentDataPath)));
            gifts.Save();

            Restart("App");
            // After the restart, the saved catalogue still gives four gifts whose image files
            // exist.
            Assert.Equal(4, Get<IGiftsService>().Gifts.Count);
            Assert.All(Get<IGiftsService>().Gifts, g => Assert.True(File.Exists(g.ImageFile)));
        }

        [Fact]
        public void GiftOrderSucceedsOnlyForAKnownGiftAndValidPlayerInfo()
        {
            Load("App");
            IGiftsService gifts = Get<IGiftsService>();
            GiftOrderResult result = null;
            PlayerInfo info = Ann();

            gifts.OrderGift(new GiftOrder { GiftCode = "VEST", PlayerInfo = info }, r => result = r);
            // The result comes through the callback and is already set when OrderGift returns,
            // which the assertions that follow rely on.
            Assert.True(result.OrderSuccessful);
            Assert.Contains("Reflective vest", result.ResultMessage);

            gifts.OrderGift(new GiftOrder { GiftCode = "NO-SUCH-GIFT", PlayerInfo = info }, r => result = r);
            Assert.False(result.OrderSuccessful);
            // An unknown gift code fails, and the message names the code.
            Assert.Contains("NO-SUCH-GIFT", result.ResultMessage);

            info.Email = "";
            // The same known gift with an emptied e-mail fails, so the player info is checked on
            // each order.
            gifts.OrderGift(new GiftOrder { GiftCode = "VEST", PlayerInfo = info }, r => result = r);
            Assert.False(result.OrderSuccessful);
            Assert.Contains("e-mail", result.ResultMessage);
        }
    }
}
