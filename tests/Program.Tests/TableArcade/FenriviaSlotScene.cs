/*
 * Builds the socket slot's scene on a SceneKit: it registers the game with the host for the given
 * player, then adds the game, data manager, controller, top panel, button panel, reels, lines and
 * sound. Private fields are set by name through TestKit.Set. Lists the tests never touch are set
 * to empty arrays instead of being left null. Every field is filled before kit.Start, the last
 * step, so each component's startup sees a complete scene. The public fields let tests press spin
 * or max bet and read the credit and win texts, and Shows reads which state a symbol's animator is
 * playing.
 */
using System.Linq;
using Fenrivia;
using Fenrivia.Slot;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Program.Tests.TableArcade
{
    /// <summary>The Fenrivia socket slot's scene: data manager, controller, top bar, panel, 5 × 3 reels, lines and frames, sound;
    /// started under the lobby's host, which hands the game its ticket.</summary>
    class FenriviaSlotScene
    {
        /// <summary>
        /// The kit is public so tests can keep working with the same scene root after it is built.
        /// </summary>
        public readonly SceneKit kit = new SceneKit("FenriviaSlotScene");
        public readonly SlotDataManager data;
        public readonly BaseReelMainView reels;
        public readonly BaseLineMainView lines;
        public readonly Button spin, maxBet;
        public readonly TextMeshProUGUI credit, win;

        public FenriviaSlotScene(global::GameServer.GameHost host, string player)
        {
            // Registers the game with the host for this player before any component is added, so
            // the game can get its ticket at start.
            SceneKit.Host(host, player, "fenrivia");
            kit.Add<GameImpl>("GameImpl");
            data = kit.Add<SlotDataManager>("DataManager");
            var controller = kit.Add<BaseController>("Controller");
            TestKit.Set(controller, "loadingCanvas", kit.Child("Loading"));

            var top = kit.Add<BaseTopPanelMainView>("TopPanel");
            TestKit.Set(top, "playerNameText", kit.Text("Name", top.gameObject));
            // The credit text is kept so tests can compare the shown balance with the host
            // account.
            TestKit.Set(top, "playerCreditText", credit = kit.Text("Credit", top.gameObject));

            var panel = kit.Add<BasePanelMainView>("Panel");
            spin = kit.Add<Button>("Spin", panel.gameObject);
            // The panel's button fields hold GameObjects, so each one gets the Button's
            // gameObject.
            TestKit.Set(panel, "spinBtn", spin.gameObject);
            TestKit.Set(panel, "maxBetBtn", (maxBet = kit.Add<Button>("MaxBet", panel.gameObject)).gameObject);
            TestKit.Set(panel, "autoSpinStopBtn", kit.Add<Button>("AutoSpinStop", panel.gameObject).gameObject);
            TestKit.Set(panel, "stopBtn", kit.Add<Button>("Stop", panel.gameObject).gameObject);
            TestKit.Set(panel, "fs_stopBtn", kit.Add<Button>("FreeSpinStop", panel.gameObject).gameObject);
            TestKit.Set(panel, "winPanelText", (win = kit.Text("Win", panel.gameObject)).gameObject);
            // Bet values, bet buttons and auto-spin totals are empty, so the panel has no bet
            // steps of its own to lay out.
            TestKit.Set(panel, "autoSpinTotal", new int[0]);
            TestKit.Set(panel, "betValue", new int[0]);
            TestKit.Set(panel, "betValueBtns", new GameObject[0]);

            // five reels of four symbols, bottom to top one unit apart (the fourth scrolls in above the three shown)
            reels = kit.Add<BaseReelMainView>("Reels");
            // Each reel's four symbols are children in bottom-to-top order, so GetChild(row) in
            // Shows gives row 0 the bottom symbol at y = 0.
            reels.reelComponent = Enumerable.Range(0, 5).Select(r =>
            {
                var reel = kit.Child("Reel" + r, reels.gameObject);
                for (int j = 0; j < 4; j++)
                {
                    var symbol = kit.Child("Symbol" + j, reel);
                    // Each symbol needs an Animator because Shows checks the symbol shown by the
                    // name of the current state on layer 0.
                    symbol.AddComponent<Animator>();
                    symbol.transform.localPosition = new Vector3(0, j, 0);
                }
                return new BaseReelMainView.ReelComponent
                {
                    reelObj = reel, resultSymbolIcon = new[] { "s1", "s2", "s3" },
                    randomSymbolIcon = new[] { "s1", "s2", "s3", "s4", "s5", "w1" },
                };
            }).ToArray();
            // No climax effects and no symbol stop indexes, so the reels stop without those
            // presentations.
            reels.climaxComponent = new BaseReelMainView.ClimaxComponent[0];
            reels.symbolStopIndex = new BaseReelMainView.ClimaxComponent[0];
            TestKit.Set(reels, "blurObject", new GameObject[0]);

            lines = kit.Add<BaseLineMainView>("Lines");
            lines.lineComponent = new BaseLineMainView.LineComponent[0];
            // Twenty-five payline objects, Line1 to Line25, and a 5 × 3 grid of frames, one for
            // each visible cell.
            lines.lineObj = Enumerable.Range(1, 25).Select(l => kit.Child("Line" + l, lines.gameObject)).ToArray();
            lines.reelFrame = Enumerable.Range(0, 5).Select(r => new BaseLineMainView.ReelFrame
            {
                frame = Enumerable.Range(0, 3).Select(j => kit.Child("Frame" + r + j, lines.gameObject)).ToArray(),
            }).ToArray();

            var sound = kit.Add<BaseSoundMainView>("Sound");
            // All eight sound source fields share one AudioSource, and all five clip fields share
            // one empty clip array.
            sound.bgmSource = sound.ambienceSource = sound.symbolSource = sound.customSource = sound.reelSource =
                sound.popUpSource = sound.climaxSource = sound.bigWinSource = sound.gameObject.AddComponent<AudioSource>();
            sound.normalBGMArrClip = sound.reelSpinningClip = sound.symbolClip = sound.symbolStopClip = sound.bigWinClip = new AudioClip[0];

            kit.Start();
        }

        /// <summary>Whether a reel shows a symbol in a row (0 the bottom), as its animator plays it.</summary>
        public bool Shows(int reel, int row, string symbol) =>
            reels.reelComponent[reel].reelObj.transform.GetChild(row).GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(symbol);
    }
}
