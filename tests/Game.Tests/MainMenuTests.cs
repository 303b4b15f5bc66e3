/*
 * Starts the main menu through GameTest's Start and checks the screen text, the player settings,
 * the files written and the scene changes. WriteSaveSlot puts a minimal saved game into the test's
 * save folder before Start, so the menu finds it when it opens. Screen steps one frame before
 * reading, so text changed by a click is already shown.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class MainMenuTests : GameTest
    {
        /// <summary>
        /// Creates the SavedGames folder and writes one slot file named after the slot. The menu
        /// must show that slot's date and time fields and a Load button named after it.
        /// </summary>
        void WriteSaveSlot(string slot)
        {
            Directory.CreateDirectory(Path.Combine(SaveFolder, "SavedGames"));
            File.WriteAllText(Path.Combine(SaveFolder, "SavedGames", slot + ".json"),
                "{\"SectorNumber\":0,\"Date\":\"01/02/2026\",\"Time\":\"10:20:30\",\"Type\":1}");
        }

        [Fact]
        public void StartShowsTheMenuWithSettingsLoadedAndNoContinueWithoutASave()
        {
            // The -1 shows that Start loads the game constants: the value must be 8 afterwards.
            GameConstants.FuelCost = -1;

            Start();

            string screen = Screen();
            Assert.Contains("<NewGame> New Game", screen);
            Assert.Contains("<Exit> Exit", screen);
            // The save folder is new for each test and holds no slot, so both Continue and Load
            // must be hidden.
            Assert.DoesNotContain("<Continue>", screen);
            Assert.DoesNotContain("<Load>", screen);
            Assert.Equal(8, GameConstants.FuelCost);
        }

        [Fact]
        public void ContinueAndLoadShowWithASaveAndTheLoadListShowsItsRow()
        {
            WriteSaveSlot("w2");

            Start();
            Run("click Load");

            string screen = Screen();
            Assert.Contains("<Continue> Continue", screen);
            Assert.Contains("[Date] 01/02/2026", screen);
            Assert.Contains("[Time] 10:20:30", screen);
            // Slot w2 must get a LoadW2 button; no w1 file exists, so LoadW1 must not appear.
            Assert.Contains("<LoadW2>", screen);
            Assert.DoesNotContain("<LoadW1>", screen);
        }

        [Fact]
        public void SettingsChangeVolumesAndLanguageAndCloseRestoresTheVolumes()
        {
            Start();
            // Scrollbar values 0.3 and 0.8 must show as 30 and 80 and go straight into the player
            // settings and the music source's volume.
            Run("click Settings", "set MusicScrollbar 0.3", "set SoundScrollbar 0.8");

            Assert.Contains("[MusicValue] 30", Screen());
            Assert.Contains("[SoundValue] 80", Screen());
            Assert.Equal(0.3f, Profile.PlayerSettings.MusicVolume, 3);
            Assert.Equal(0.3f, GameObject.Find("GameMusic").GetComponent<AudioSource>().volume, 3);

            Run("click RUS");
            Assert.Contains("<NewGame> Новая игра", Screen());
            Run("click ENG");
            Assert.Contains("<NewGame> New Game", Screen());

            // Closing without Apply must drop the changed volumes, so neither setting keeps the
            // chosen value.
            Run("click Close");
            Assert.DoesNotContain("MusicValue", Screen());
            Assert.NotEqual(0.3f, Profile.PlayerSettings.MusicVolume, 3);
            Assert.NotEqual(0.8f, Profile.PlayerSettings.SoundVolume, 3);
        }

        [Fact]
        public void TheLanguageSavedByAnEarlierRunServesTheTexts()
        {
            // A language stored in PlayerPrefs before Start stands for an earlier run; the fuel
            // tooltip in the new game must then come out in Russian.
            PlayerPrefs.SetString("CurrLang", "RU");
            Start();
            Run("click NewGame", "key Space", "wait 0.2", "hover Fuel", "wait 0.1");

            Assert.Contains("[TooltipText] ТОПЛИВО", Screen());
        }

        [Fact]
        public void ApplyKeepsTheVolumesInPlayerSettings()
        {
            Start();
            // Apply must close the window and write PlayerSettings.json with the chosen music
            // volume of 0.25.
            Run("click Settings", "set MusicScrollbar 0.25", "click Apply");

            Assert.DoesNotContain("MusicValue", Screen());
            string saved = File.ReadAllText(Path.Combine(Application.dataPath, "PlayerSettings.json"));
            Assert.Contains("\"MusicVolume\":0.25", saved);
        }

        [Fact]
        public void AchievementsPanelOpensWithTheSavedAchievementsInPlaceOfTheMenuUntilClosed()
        {
            string folder = Path.Combine(SaveFolder, "SavedGames", "Achievements");
            Directory.CreateDirectory(folder);
            // The file sits under SavedGames/Achievements in the save folder, and its key matches
            // the collection's field name as spelled there.
            File.WriteAllText(Path.Combine(folder, "Achievements.json"), "{\"_achievemntsNames\":[\"FirstBlood\"]}");

            Start();
            Run("click Achievements");

            Assert.Contains("[AchievementsTitle] Achievements", Screen());
            Assert.DoesNotContain("<NewGame>", Screen());
            Assert.Contains("FirstBlood", SaveController.Instance.collection._achievemntsNames);

            Run("click CloseAchievements");
            Assert.DoesNotContain("AchievementsTitle", Screen());
            Assert.Contains("<NewGame>", Screen());
        }

        [Fact]
        public void CreditsCarryTheVolumesAndReturnToTheMenu()
        {
            Start();
            // The volume is set after Start, so the Credits scene must carry this value over to
            // its own music source.
            Profile.PlayerSettings.MusicVolume = 0.4f;
            Run("click Credits", "wait 0.1");

            Assert.Equal("Credits", SceneManager.GetActiveScene().name);
            Assert.Equal(0.4f, GameObject.Find("CreditsMusic").GetComponent<AudioSource>().volume, 3);

            // Thirty seconds is expected to be long enough for the credits to finish and return to
            // MainMenu.
            Run("wait 30");
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void ExitWritesPlayerSettingsAndEndsTheProgram()
        {
            Start();
            // GameTest's setup deletes PlayerSettings.json, so the file's presence shows that Exit
            // wrote it before asking the engine to quit.
            Run("click Exit");

            Assert.True(Engine.QuitRequested);
            Assert.True(File.Exists(Path.Combine(Application.dataPath, "PlayerSettings.json")));
        }
    }
}
