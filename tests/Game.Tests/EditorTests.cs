/*
 * Drives the map field editor, the star map editor and the logger through typed commands, then
 * checks the resulting data, scene objects and files. Each map field test opens the MapFieldEditor
 * scene through OpenMapFieldEditor and keeps the MapData it returns. It then issues drag, click
 * and type commands and asserts on that same object. Most tests call
 * MapFieldEditorBuilder.UpdateData after their commands and before reading the data; the first
 * test goes through StartSimulation and quit instead. Tests that write into the game's data
 * folders delete files first or restore them afterwards, so each run starts from the same files.
 */
using System.IO;
using System.Linq;
using Assets.Scripts.Logger;
using Assets.Scripts.Unused;
using DyingSpace.MapEditor.MapLoader;
using SyroLio.Common.JsonModels;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    public class EditorTests : GameTest
    {
        /// <summary>
        /// Runs the wait command for half a second after loading the scene, then reads the
        /// controller's MapData. Callers hold on to this reference, and the first test later checks
        /// that the controller still holds the very same object.
        /// </summary>
        static MapFieldData OpenMapFieldEditor()
        {
            SceneManager.LoadScene("MapFieldEditor");
            Run("wait 0.5");
            return MapFieldEditorController.Instance.MapData;
        }

        [Fact]
        public void MapFieldEditorPlacesSetsAndWritesBackTheLevel()
        {
            // The sample level's text is read before the editor touches it, because quit writes
            // over that file and the test puts the original text back at the end.
            string level = Path.Combine(Application.dataPath, "Data/gamedata/maps/BattleMap_Editor_Sample.json"), original = File.ReadAllText(level);
            MapFieldData data = OpenMapFieldEditor();
            var controller = MapFieldEditorController.Instance;
            // Checks the level as loaded: the one placed enemy sits at cell E18's position,
            // compared as Vector2 so that z is ignored, and its AI label reads vertical.
            Assert.Equal((Vector2)GameField.GetCell(CellId.E18).transform.position, (Vector2)GameObject.Find("Enemy(Clone)").transform.position);
            Assert.Equal("vertical", Commands.Find("Enemy(Clone)/AIClass/Label").GetComponent<UnityEngine.UI.Text>().text);

            // Places three palette objects on cells and picks a kind for each one. Fills in the
            // generator's time, speed and name fields. Places two nebulae by holding Alpha1 or
            // Alpha2 while clicking a cell: the held key decides the nebula type, as the later
            // normal-on-F7 and dangerous-on-G7 checks show. The sequence then right-clicks a
            // nebula, picks a background, removes and re-chooses Bg0, and starts the simulation.
            Run("drag Enemy E5", "drag Obstacle D8", "drag Generator A10",
                "click Enemy", "click EnemyButton(Clone)", "set Enemy/AIClass quad",
                "click Obstacle", "click ObstacleButton(Clone)",
                "click Generator", "click AsteroidButton(Clone)",
                "click minTime", "type 3", "click maxTime", "type 5", "click minSpeed", "type 2", "click maxSpeed", "type 4",
                "click NameField", "type WestStream", "click SaveGenerator", "click CloseGenerator",
                "hold Alpha1", "click F7", "release Alpha1", "hold Alpha2", "click G7", "release Alpha2",
                "rclick Nebula(Clone)",
                "click OpenBackgrounds", "click BackgroundButton(Clone)", "click CloseBackgrounds",
                "click Bg0/Remove", "click Bg0/Choose",
                "click StartSimulation");

            // Starting the simulation must update the existing MapData in place rather than
            // replace it, so the reference taken at the start still describes the editor's map.
            Assert.Same(data, controller.MapData);
            Assert.Equal(new[] { "Editor_Background_Nebula" }, data.Backgrounds);
            Assert.Equal("Editor_Background_Nebula", controller.Background.sprite.name);
            // The new enemy and obstacle are read at index 1 because the ones loaded with the
            // level stay at index 0.
            MapPointData enemy = data.EnemiesShipsStartPoints[1];
            Assert.Equal(("Editor_Frigate", CellId.E5, AI_BaseBehaviourClass.quad), (enemy.ObjectName, enemy.StartPoint, enemy.BehaviourClass));
            Assert.Equal(("Editor_Asteroid", CellId.D8), (data.ObstaclesStartPoints[1].ObjectName, data.ObstaclesStartPoints[1].StartPoint));
            // The loaded generator on J5 and J6 stays first and the new one is appended. Its typed
            // values come back as the pairs (3, 5) for time and (2, 4) for speed. Direction.Up is
            // expected even though no command sets a direction.
            Assert.Equal(2, data.AsteroidsGenerators.Count);
            Assert.Equal(new[] { CellId.J5, CellId.J6 }, data.AsteroidsGenerators[0].Cells);
            MapAsteroidsData added = data.AsteroidsGenerators[1];
            Assert.Equal(("WestStream", Direction.Up, new Vector2(3, 5), new Vector2(2, 4)), (added.Name, added.Direction, added.MinMaxTimePeriod, added.MinMaxSpeed));
            Assert.Equal(new[] { CellId.A10 }, added.Cells);
            Assert.Equal(new[] { "Editor_Asteroid" }, added.Asteroids);
            Assert.Equal(new[] { NebulasManager.NebulaType.normal, NebulasManager.NebulaType.dangerous }, data.Nebulas.Select(n => n.Type));
            Assert.Equal(new[] { CellId.F7 }, data.Nebulas[0].Cells);
            Assert.Equal(new[] { CellId.G7 }, data.Nebulas[1].Cells);

            // Three seconds of simulation is enough for both generators to exist and spawn at
            // least one asteroid. Stopping must remove every generator and bring the
            // StartSimulation button back on screen.
            Run("wait 3");
            Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<AsteroidGenerator>().Length);
            Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<Asteroid>());
            Run("click StopSimulation");
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<AsteroidGenerator>());
            Assert.Contains("<StartSimulation>", Commands.Screen());

            // The file is read and restored before the final assertion, so a failing comparison
            // still leaves the sample level as it was. The saved text must equal Unity's JSON of
            // the final MapData exactly.
            Run("quit");
            string saved = File.ReadAllText(level);
            File.WriteAllText(level, original);
            Assert.Equal(JsonUtility.ToJson(data), saved);
        }

        [Fact]
        public void DeletingTheLoadedGeneratorKeepsTheNewOne()
        {
            MapFieldData data = OpenMapFieldEditor();

            // Both right-clicks go to an object named Generator(Clone). Afterwards only the
            // generator dragged to A10 may remain in the data, as the single entry.
            Run("drag Generator A10", "rclick Generator(Clone)", "rclick Generator(Clone)");
            // The assertions read MapData only after this call, which brings it up to date with
            // the objects on the field.
            MapFieldEditorBuilder.UpdateData();

            Assert.Single(data.AsteroidsGenerators);
            Assert.Equal(new[] { CellId.A10 }, data.AsteroidsGenerators[0].Cells);
        }

        [Fact]
        public void AGeneratorDroppedInsideTheFieldGoesBackToThePalette()
        {
            MapFieldData data = OpenMapFieldEditor();

            // The first drag moves the palette generator onto E10, and the second drags an object
            // named Generator(Clone) onto E11, a cell inside the field.
            Run("drag Generator E10", "drag Generator(Clone) E11");
            MapFieldEditorBuilder.UpdateData();

            // Exactly three generator-type drag objects must remain, and exactly one of them lies
            // below y = -1; that one is taken as the palette object and must carry Number 1. The
            // data keeps one generator of two cells. Every FieldObjects entry must still be alive,
            // since Assert.True(o) uses Unity's object-to-bool conversion, which is false for a
            // destroyed object.
            var generators = UnityEngine.Object.FindObjectsOfType<DragFieldEditorObject>().Where(o => o.Type == FieldEditorObjectType.generator).ToList();
            Assert.Equal(3, generators.Count);
            DragFieldEditorObject palette = Assert.Single(generators, g => g.transform.position.y < -1f);
            Assert.Equal(1, palette.Number);
            Assert.Equal(2, Assert.Single(data.AsteroidsGenerators).Cells.Count);
            Assert.All(MapFieldEditorController.Instance.FieldObjects, o => Assert.True(o));
        }

        [Fact]
        public void AGeneratorTimeThatIsNotANumberKeepsItsValueAndTheRestIsSaved()
        {
            MapFieldData data = OpenMapFieldEditor();

            // The text abc is not a number, so the minimum time keeps its value of 1 while the
            // maximum still takes 7. The minTime field itself must also show 1 again.
            Run("click Generator(Clone)", "click minTime", "type abc", "click maxTime", "type 7", "click SaveGenerator");
            MapFieldEditorBuilder.UpdateData();

            Assert.Equal(new Vector2(1, 7), Assert.Single(data.AsteroidsGenerators).MinMaxTimePeriod);
            Assert.Equal("1", Commands.Find("minTime").GetComponent<UnityEngine.UI.InputField>().text);
        }

        [Fact]
        public void APaletteObstacleSetButNotPlacedIsNotSaved()
        {
            MapFieldData data = OpenMapFieldEditor();

            // Picking a kind for the palette obstacle without dragging it onto the field must not
            // add it to FieldObjects or to the data. The data keeps only the loaded Editor_Rock.
            Run("click Obstacle", "click ObstacleButton(Clone)");

            Assert.DoesNotContain(GameObject.Find("Obstacle").GetComponent<DragFieldEditorObject>(), MapFieldEditorController.Instance.FieldObjects);
            Assert.Single(data.ObstaclesStartPoints);
            Assert.Equal("Editor_Rock", data.ObstaclesStartPoints[0].ObjectName);
        }

        [Fact]
        public void ARightClickLeavesTheStartPointMarkers()
        {
            MapFieldData data = OpenMapFieldEditor();

            // A right-click on the player start marker must leave it in place. Dragging it
            // afterwards must move the first player start point to C5.
            Run("rclick PlayerOne", "drag PlayerOne C5");
            MapFieldEditorBuilder.UpdateData();

            Assert.Equal(CellId.C5, data.PlayerShipsStartPoints[0].StartPoint);
        }

        [Fact]
        public void StarMapEditorLoadsAddsSavesSavesAsAndClears()
        {
            // Both files are deleted after the scene has loaded, so the checks read only what this
            // run writes. File.Delete does nothing when a file is absent.
            string folder = EditorStarMapSaveAs.MapFolder;
            string saved = Path.Combine(folder, "StarMap_Editor_Sample.json"), copy = Path.Combine(folder, "StarMap_Editor_Copy.json");
            SceneManager.LoadScene("StarMapEditor");
            Run("wait 0.1");
            File.Delete(saved);
            File.Delete(copy);

            Run("click LoadMap", "wait 0.1");
            Assert.Contains("[UISectorName(Clone)] Sector_3", Commands.Screen());
            Run("click NewSector", "click SaveMap", "click SaveAsName", "type StarMap_Editor_Copy", "click SaveMapAs");

            // The plain save and the save-as copy must hold the same map. The three loaded points
            // with ids 1 to 3 come first and the new sector comes last with id 0. The second point
            // has status value 2 and the given position, and there are two lines ending at points
            // 2 and 3.
            foreach (string file in new[] { saved, copy })
            {
                StarMapJson map = JsonBuilder.LoadData(new StarMapJson(), file);
                Assert.Equal(1, map.CurrentPointId);
                Assert.Equal(new[] { 1, 2, 3, 0 }, map.Points.Select(p => p.Id));
                Assert.Equal((PointStatus)2, map.Points[1].Status);
                Assert.Equal(new Vector3(0f, 1.5f, -2f), map.Points[1].Position);
                Assert.Equal(new[] { 2, 3 }, map.Lines.Select(l => l.SecondPointId));
            }
            // Clearing and saving again must remove every sector object and every sector name from
            // the screen, and leave the saved file with no points and no lines.
            Run("click ClearWholeMap", "click SaveMap");
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<EditorStarSector>());
            Assert.DoesNotContain("Sector_", Commands.Screen());
            StarMapJson cleared = JsonBuilder.LoadData(new StarMapJson(), saved);
            Assert.Empty(cleared.Points);
            Assert.Empty(cleared.Lines);
        }

        [Fact]
        public void LogrFormatsWhatWatcherGivesIntoTheLoggerChosen()
        {
            // The log goes into the test's own save folder. The finally block puts back the
            // previous path and the console logger, so later tests log as before.
            string path = Path.Combine(SaveFolder, "logr.txt");
            string oldPath = Logr.LogFilePath;
            try
            {
                Logr.LogFilePath = path;
                Logr.SetLogger(LoggerType.File);
                Watcher.Start();
                // Restarting the watcher with a label must log one line: the label, then an
                // elapsed time in hh:mm:ss.fraction form.
                Watcher.Restart("Load");
                // Braces in the message must come out unchanged, both when the arguments are null
                // and when none are passed.
                Logr.Log("{no arguments}", null);
                Logr.Log("{plain}");

                string[] lines = File.ReadAllLines(path);
                Assert.Matches(@"^Load: \d\d:\d\d:\d\d\.\d+$", lines[0]);
                Assert.Equal("{no arguments}", lines[1]);
                Assert.Equal("{plain}", lines[2]);
            }
            finally
            {
                Logr.LogFilePath = oldPath;
                Logr.SetLogger(LoggerType.Console);
            }
        }
    }
}
