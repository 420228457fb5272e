/*
 * Builds a bare baccarat table holding a scoreboard view, gives it a server-style table history
 * and checks the counts and roads it draws. SceneKit creates the objects and TestKit.Set writes
 * the view's fields by name, so every text, road and sprite array is wired before kit.Start. One
 * engine frame then runs the startup, and only after that is the history parsed by
 * Baccarat_CardHistoryData.InitHistory and passed to InsertScoreBoard. The asserts read what the
 * view left behind: the count texts, which cells are active, and the name of each cell's sprite.
 */
using System.Linq;
using CybeTra;
using CybeTra.Game;
using CybeTra.Sound;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Program.Tests.TableArcade
{
    /// <summary>
    /// xUnit runs the tests of one named collection one at a time, so this test never overlaps
    /// another test in the "Engine" collection.
    /// </summary>
    [Collection("Engine")]
    public class BaccaratScoreBoardTests
    {
        /// <summary>
        /// The texture is one pixel and only the name matters, because the asserts tell the road
        /// marks apart by sprite.name.
        /// </summary>
        static Sprite NewSprite(string name)
        {
            var sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
            sprite.name = name;
            return sprite;
        }

        // a road cell as the scene holds it: an image with PairContent/PlayerPair and PairContent/BankerPair marks
        static GameObject[] Cells(SceneKit kit, string road, int count) => Enumerable.Range(0, count).Select(i =>
        {
            // The pair children have to exist under these exact names, because the test reads them
            // through transform.Find("PairContent/PlayerPair"), which would come back null without
            // them.
            var cell = kit.Add<Image>(road + i).gameObject;
            var pairs = kit.Child("PairContent", cell);
            kit.Child("PlayerPair", pairs);
            kit.Child("BankerPair", pairs);
            return cell;
        }).ToArray();

        [Fact]
        public void TableHistoryFromTheServerFillsTheCountsPearlRoadBigRoadAndBigEyeRoad()
        {
            // Clears the engine loop left over from earlier tests in the collection before this
            // scene is built.
            EngineLoop.Reset();
            var kit = new SceneKit("BaccaratTable");
            kit.Add<Baccarat_SfxController>("Sfx");
            var board = kit.Add<Landscape_ScoreBoardView>("ScoreBoard");
            var banker = kit.Add<Text>("BankerCount").gameObject;
            var player = kit.Add<Text>("PlayerCount").gameObject;
            var tie = kit.Add<Text>("TieCount").gameObject;
            // The count fields hold GameObjects, not Text components, so the asserts later fetch
            // the Text back with GetComponent.
            TestKit.Set(board, "bankerTopText", banker);
            TestKit.Set(board, "playerTopText", player);
            TestKit.Set(board, "tieTopText", tie);
            var road = new[] { NewSprite("B"), NewSprite("P"), NewSprite("T") };
            // 90 cells for the pearl and big road (fifteen columns of six) and 36 for each eye
            // road (six columns of six), the same sizes as BaccaratTableScene's Roads.
            var pearl = Cells(kit, "Pearl", 90);
            var bigRoad = Cells(kit, "BigRoad", 90);
            var bigEyes = Cells(kit, "BigEye", 36);
            TestKit.Set(board, "pearlColumn", pearl);
            TestKit.Set(board, "bigRoadColumn", bigRoad);
            TestKit.Set(board, "bigEyesColumn", bigEyes);
            TestKit.Set(board, "smallEyesColumn", Cells(kit, "SmallEye", 36));
            TestKit.Set(board, "ccEyesColumn", Cells(kit, "CcEye", 36));
            TestKit.Set(board, "pearlSprite", road);
            TestKit.Set(board, "bigRoadSprite", road);
            var eyes = new[] { NewSprite("Red"), NewSprite("Blue") };
            TestKit.Set(board, "bigEyesSprite", eyes);
            TestKit.Set(board, "smallEyesSprite", eyes);
            TestKit.Set(board, "ccEyesSprite", eyes);
            kit.Start();
            // kit.Start followed by one frame lets the view finish its startup before any history
            // reaches it.
            EngineLoop.Run(1);

            // the table's history as the server sends it: counts, then each hand's [win types], banker and player points
            // (0 banker, 1 player, 2 tie, 3 player pair, 4 banker pair): B B P P B T(+player pair) B
            var history = new Baccarat_CardHistoryData();
            // The first three counts, 4, 2 and 1, are the banker, player and tie figures the texts
            // must show; the hand [[2,3],6,6] is a tie that also carries code 3, a player pair.
            history.InitHistory(JSON.Parse("[4,2,1,1,0,[[[0],7,3],[[0],8,2],[[1],4,6],[[1],5,9],[[0],9,1],[[2,3],6,6],[[0],7,5]]]"));
            board.InsertScoreBoard(history);

            Assert.Equal("4", banker.GetComponent<Text>().text);
            Assert.Equal("2", player.GetComponent<Text>().text);
            Assert.Equal("1", tie.GetComponent<Text>().text);
            // The pearl road has one active cell per hand, in order, so exactly seven cells are
            // lit.
            Assert.Equal("B B P P B T B", string.Join(" ", pearl.Where(c => c.activeSelf).Select(c => c.GetComponent<Image>().sprite.name)));
            // The sixth hand, at index 5, is the tie with a player pair, so its mark is on; the
            // seventh hand has no pair.
            Assert.True(pearl[5].transform.Find("PairContent/PlayerPair").gameObject.activeSelf);
            Assert.False(pearl[6].transform.Find("PairContent/PlayerPair").gameObject.activeSelf);
            // big road: a column a streak, six cells a column
            Assert.Equal(new[] { "B", "B" }, new[] { bigRoad[0], bigRoad[1] }.Select(c => c.GetComponent<Image>().sprite.name));
            Assert.False(bigRoad[2].activeSelf);
            Assert.Equal(new[] { "P", "P" }, new[] { bigRoad[6], bigRoad[7] }.Select(c => c.GetComponent<Image>().sprite.name));
            // Trace: B B fills cells 0 and 1 of the first column, P P fills cells 6 and 7 of the
            // second, and the fifth hand's B opens the third column at 2 × 6 = 12.
            Assert.Equal("B", bigRoad[12].GetComponent<Image>().sprite.name);
            // Only checks that the big eye road drew something, not which cells it drew.
            Assert.Contains(bigEyes, c => c.activeSelf);
        }
    }
}
