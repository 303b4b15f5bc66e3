/*
 * Three separate checks of loading and routing. LoadSettings must write the settings values into
 * GameConstants. A Dijkstra route on the cell grid must avoid an occupied cell. DataLoader must
 * use a loaded asset bundle when there is one and fall back to a Resources asset otherwise.
 */
using System.IO;
using System.Linq;
using Assets.Scripts.Router;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BuildTests
    {
        [Fact]
        public void LoadSettingsReadsSettingsIniIntoGameConstants()
        {
            // The fields are zeroed first, so the assertions below can only pass if LoadSettings
            // wrote them.
            GameConstants.MaxPlayerCargo = 0;
            GameConstants.CellSize = 0f;
            GameConstants.StartFirstShipData = "";

            GameConstants.LoadSettings();

            Assert.Equal(8, GameConstants.MaxPlayerCargo);
            Assert.Equal(0.92f, GameConstants.CellSize);
            Assert.Equal("Ship_Unity_lvl1_LightCorvette", GameConstants.StartFirstShipData);
        }

        [Fact]
        public void DijkstraRouteGoesAroundAFilledCell()
        {
            var builder = new DijkstraBuilder();
            // A2 is marked as filled, so the route from A1 to A3 must detour. The expected route
            // is four cells long and ends at A3.
            builder.CreateAlgorithm(new[] { CellId.A2 });

            var route = builder.GetRoute(CellId.A1, CellId.A3);

            Assert.DoesNotContain(CellId.A2, route);
            Assert.Equal(CellId.A3, route.Last());
            Assert.Equal(4, route.Count);
        }

        [Fact]
        public void DataFilesComeFromTheGamedataBundleOrElseTheResourcesFallback()
        {
            DataLoader.ClearAllAssetsBundles(false);
            // An empty Data/2d/ships folder is created before the bundle load. The finally block
            // deletes it and clears the bundles again, so the fallback check below runs with no
            // bundle loaded.
            string twoD = Path.Combine(Application.dataPath, "Data/2d");
            Directory.CreateDirectory(Path.Combine(twoD, "ships"));
            try
            {
                Assert.NotNull(DataLoader.LoadAssetBundle(AssetBundleType.ships));
                Assert.NotNull(DataLoader.LoadDataFile("Editor_Frigate", AssetBundleType.ships));
            }
            finally
            {
                Directory.Delete(twoD, true);
                DataLoader.ClearAllAssetsBundles(false);
            }

            // With the bundles cleared, the unknown quest name falls back to the Resources path
            // given as the third argument, so both texts must match.
            TextAsset template = DataLoader.LoadDataFile("Quest_Missing", AssetBundleType.inventory, "Quests/QuestTemplate");
            Assert.Equal(Resources.Load<TextAsset>("Quests/QuestTemplate").text, template.text);
        }
    }
}
