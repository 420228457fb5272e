using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Integrate;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI;
using ValbeTia.SlotMachine.UnityUI.ErrorMessage;
using ValbeTia.SlotMachine.UnityUI.Jackpot;
using ValbeTia.SlotMachine.UnityUI.PlayBar;
using ValbeTia.SlotMachine.UnityUI.PopOut;
using ValbeTia.SlotMachine.UnityUI.PopOut.BonusGame;
using ValbeTia.SlotMachine.UnityUI.Reel;
using ValbeTia.SlotMachine.UnityUI.Setting;
using ValbeTia.SlotMachine.UnityUI.Utils;
using static Program.Tests.TestKit;

namespace Program.Tests.SlotUI
{
    /// <summary>
    /// Stands for the slot scene's data: a SlotMachineController on its GameObject with the handlers that its Awake
    /// needs, the serialized fields filled as Unity fills them on load (serializable classes created, arrays empty),
    /// then set where the scene sets them. Logged exceptions are collected.
    /// </summary>
    internal sealed class SlotMachineScene
    {
        public readonly List<string> Exceptions = new List<string>();
        public AdaptiveGameManager GameManager;
        public GameObject Root;
        public SlotMachineController Controller;
        public readonly List<SlotMachineEvent> Events = new List<SlotMachineEvent>();
        public Toggle Music, Sound;
        public Dropdown Language;

        public SlotMachineScene(bool withController = true)
        {
            EngineLoop.Reset();
            Application.logMessageReceived += (text, trace, type) =>
            {
                if (type == LogType.Exception) Exceptions.Add(text);
            };
            GameManager = new GameObject("AdaptiveGameManager").AddComponent<AdaptiveGameManager>();
            Root = new GameObject("SlotMachine");
            Root.SetActive(false);
            if (!withController) return;
            LobbyNet.HostedGameTests.PutPopupParentInResources(); // the host's pop-ups, which AdaptiveGameManager.Init loads
            Controller = Root.AddComponent<SlotMachineController>();
            Fill(Controller, Root.transform, true, createObjects: true);
            BuildLayout();
            BuildSpec();
            ReelScene.Build(Get<ReelFlowHandler>(Controller, "reelFlowHandler"), Get<SlotMachineController.WinLineHandler>(Controller, "winLineHandler"), Get<DefaultSpec>(Controller, "defaultSpec"), Root.transform);
            BuildPopOuts();
            // the scene's one settings canvas, which the setting handler finds (not a second panel made for its field)
            var settings = Get<SlotMachineController.SettingHandler>(Controller, "settingHandler");
            UnityEngine.Object.DestroyImmediate(Get<SettingPanelControl>(settings, "panelControl").gameObject);
            Set(settings, "panelControl", BuildSettingPanel());
            var reactor = (EventDispatcherReactor)Add(typeof(EventDispatcherReactor)); // what the scene's reactors hear, in order
            Set(Get<EventDispatcherReactor.ListenerHandler>(reactor, "listenerHandler"), "listenerPropertieses", Array.ConvertAll((SlotMachineEvent[])Enum.GetValues(typeof(SlotMachineEvent)), id =>
            {
                var listener = new EventDispatcherReactor.EventListener();
                listener.AddListener(parameters => Events.Add(id));
                return new EventDispatcherReactor.ListenerHandler.Properties { eventId = id, eventListener = listener };
            }));
            foreach (Type canvas in new[] { typeof(ErrorMessageController), typeof(HorizontalJackpotPanelController), typeof(JackPotTopBarController) })
                Add(canvas);
        }

        /// <summary>The settings canvas: music and sound toggles and the language drop-down (English, Chinese), bound to their options.</summary>
        SettingPanelControl BuildSettingPanel()
        {
            var panelObject = new GameObject("SettingCanvas");
            panelObject.SetActive(false);
            var panel = panelObject.AddComponent<SettingPanelControl>();
            Fill(panel, panelObject.transform);
            Set(panel, "exitMask", new GameObject("ExitMask").AddComponent<Button>());
            T Node<T>(string name) where T : SettingPanelNode
            {
                var go = new GameObject(name);
                go.transform.SetParent(panelObject.transform);
                return go.AddComponent<T>();
            }
            var bgm = Node<ToggleNode>("BGM");
            Set(bgm, "toggleComponent", Music = bgm.gameObject.AddComponent<Toggle>());
            var sfx = Node<ToggleNode>("SFX");
            Set(sfx, "toggleComponent", Sound = sfx.gameObject.AddComponent<Toggle>());
            Music.isOn = Sound.isOn = false;
            var locale = Node<StringDropDownNode>("Language");
            Set(locale, "dropDown", Language = locale.gameObject.AddComponent<Dropdown>());
            Set(locale, "stringReferences", new List<StringDropDownNode.StringReference>
            {
                new StringDropDownNode.StringReference { id = 0, stringKey = "English" },
                new StringDropDownNode.StringReference { id = 1, stringKey = "Chinese" }
            });
            Set(Get<SettingPanelControl.NodeHandler>(panel, "nodeHandler"), "referencePropertieses", new[]
            {
                new SettingPanelControl.NodeHandler.ReferenceProperties { optionType = OptionType.ToggleBGM, nodeControl = bgm },
                new SettingPanelControl.NodeHandler.ReferenceProperties { optionType = OptionType.ToggleSFX, nodeControl = sfx },
                new SettingPanelControl.NodeHandler.ReferenceProperties { optionType = OptionType.SelectLanguage, nodeControl = locale }
            });
            panelObject.SetActive(true);
            panelObject.transform.SetParent(Root.transform);
            return panel;
        }

        /// <summary>A component of the scene on its own object, its serialized fields filled.</summary>
        public Component Add(Type type)
        {
            var holder = new GameObject(type.Name);
            holder.transform.SetParent(Root.transform);
            Component component = holder.AddComponent(type);
            Fill(component, holder.transform, true, createObjects: true);
            return component;
        }

        /// <summary>The main layout as the scene's prefabs hold it: the normal and the free-spin play bars, each with its event executor.</summary>
        void BuildLayout()
        {
            SlotMachineController.MainLayoutHandler.LayoutProperties Bar<TBar, TEvents>(SlotMachineController.MainLayoutHandler.Layout layout) where TBar : PlayBarInterface where TEvents : PlayBarEventExecutor
            {
                var bar = (TBar)Add(typeof(TBar));
                var events = bar.gameObject.AddComponent<TEvents>();
                Fill(events, bar.transform, true, createObjects: true);
                return new SlotMachineController.MainLayoutHandler.LayoutProperties { layout = layout, playBarInterface = bar, eventExecutor = events, objectsToEnable = new GameObject[0] };
            }
            var normal = Bar<NormalPlayBarInterface, NormalPlayBarEventExecutor>(SlotMachineController.MainLayoutHandler.Layout.Normal);
            var freeSpin = Bar<FreeSpinPlayBarInterface, FreeSpinPlayBarEventExecutor>(SlotMachineController.MainLayoutHandler.Layout.FreeSpin);
            // the free spins' total win counts up, as does each spin's win on the bar's bet info (whose count ending adds it to the total)
            Get<Text>(freeSpin.playBarInterface, "totalWinAmountText").gameObject.AddComponent<UITextNumberSlider>();
            Get<Text>(Get<BetInfoPanel>(freeSpin.playBarInterface, "betInfoPanel"), "winAmountText").gameObject.AddComponent<UITextNumberSlider>();
            Set(Get<SlotMachineController.MainLayoutHandler>(Controller, "mainLayoutHandler"), "layoutPropertieses", new[] { normal, freeSpin });
            // the auto-spin drop-down's item: a text and an image that the group sets from its options
            var autoSpin = Get<SelectableItemGroup>(normal.playBarInterface, "autoSpinDropDown");
            Set(autoSpin, "itemTextPropertiesKey", "Text");
            Set(autoSpin, "itemSpritePropertiesKey", "Image");
            var item = Get<SelectableItem>(autoSpin, "itemPrefab");
            Set(item.PropertiesSetter, "properties", new[]
            {
                new GenericPropertiesSetter.Properties { key = "Text", propertiesType = GenericPropertiesSetter.PropertiesType.Text, gameObject = new GameObject("Text", typeof(Text)) },
                new GenericPropertiesSetter.Properties { key = "Image", propertiesType = GenericPropertiesSetter.PropertiesType.Image, gameObject = new GameObject("Image", typeof(Image)) }
            });
            foreach (var properties in item.PropertiesSetter.AllProperties) properties.gameObject.transform.SetParent(item.transform);
        }

        /// <summary>The slot's settings in the scene: its bets and auto-spin counts, and its result presentations ("Normal": the wins shown all at once, then line by line; "Crucial": the events, the lines among them).</summary>
        void BuildSpec()
        {
            var spec = Get<DefaultSpec>(Controller, "defaultSpec");
            Set(Get<object>(spec, "betValue"), "availableBetValues", new long[] { 1, 2, 5, 10 });
            Set(Get<object>(spec, "autoSpin"), "availableAutoSpinCount", new[] { 10, 50, 100 });
            SlotMachineController.ResultPresentHandler.ActionPropertiesSet Presentation(string key, params SlotMachineController.ResultPresentHandler.ActionIdentifier[] actions)
            {
                var set = new SlotMachineController.ResultPresentHandler.ActionPropertiesSet { variantKey = key, maturedOnwardIndex = actions.Length - 1 };
                set.propertieses = Array.ConvertAll(actions, a => new SlotMachineController.ResultPresentHandler.ActionPropertiesSet.Properties { actionIdentifier = a, skipable = true });
                return set;
            }
            Set(Get<SlotMachineController.ResultPresentHandler>(Controller, "resultPresentHandler"), "actionPropertieses", new[]
            {
                Presentation("Normal", SlotMachineController.ResultPresentHandler.ActionIdentifier.PresentLineShowAll, SlotMachineController.ResultPresentHandler.ActionIdentifier.PresentLineNormal),
                Presentation("Crucial", SlotMachineController.ResultPresentHandler.ActionIdentifier.Jackpot, SlotMachineController.ResultPresentHandler.ActionIdentifier.BonusGame, SlotMachineController.ResultPresentHandler.ActionIdentifier.BigWin,
                    SlotMachineController.ResultPresentHandler.ActionIdentifier.PresentLineShowAll, SlotMachineController.ResultPresentHandler.ActionIdentifier.ReSpin, SlotMachineController.ResultPresentHandler.ActionIdentifier.FreeSpinRetrigger,
                    SlotMachineController.ResultPresentHandler.ActionIdentifier.FreeSpin, SlotMachineController.ResultPresentHandler.ActionIdentifier.FreeSpinFinish,
                    SlotMachineController.ResultPresentHandler.ActionIdentifier.PresentLineNormal)
            });
        }

        /// <summary>The pop-outs the jobs raise: the free spins' starter and final panels, the big win's tiers, the jackpot's starter, mini game and final panels, the bonus game's starter and pick game.</summary>
        void BuildPopOuts()
        {
            PopOutController.PopOutProperties PopOut(PopOutController.PopOutType type, Type panel)
            {
                var component = (PopOutBase)Add(panel);
                component.gameObject.SetActive(false);
                return new PopOutController.PopOutProperties { popOutType = type, popOutBase = component };
            }
            var popOuts = new[]
            {
                PopOut(PopOutController.PopOutType.FreeSpinStarter, typeof(FreeSpinStarterPopOutPanel)),
                PopOut(PopOutController.PopOutType.FreeSpinFinal, typeof(FreeSpinFinalPopOutPanel)),
                PopOut(PopOutController.PopOutType.BigWin, typeof(BigWinPopOutPanel)),
                PopOut(PopOutController.PopOutType.JackpotStarter, typeof(PopOutPanelWithButton)),
                PopOut(PopOutController.PopOutType.MiniGame_Jackpot, typeof(DelayOnlyPopOut)),
                PopOut(PopOutController.PopOutType.JackpotFinal, typeof(JackpotFinalPopOutPanelV2)),
                PopOut(PopOutController.PopOutType.BonusGameStarter, typeof(PopOutPanelWithButton)),
                PopOut(PopOutController.PopOutType.BonusGame, typeof(MultiplePickMultiplyBetBonusGame))
            };
            var tiers = new List<BigWinPopOutPanel.BinWinProperties>();
            foreach (var (type, ratio) in new[] { (BigWinType.BigWin, 5f), (BigWinType.SuperWin, 10f), (BigWinType.MegaWin, 20f), (BigWinType.UltraWin, 50f) })
                tiers.Add(new BigWinPopOutPanel.BinWinProperties { bigWinType = type, ratio = ratio, duration = 3 });
            Set(popOuts[2].popOutBase, "bigWinPropertieses", tiers.ToArray());
            // the big win counts its amount up, then collects itself; each tier's art is shown by its state key
            var bigWin = popOuts[2].popOutBase;
            Get<Text>(bigWin, "winAmountText").gameObject.AddComponent<UITextNumberSlider>();
            Set(bigWin, "useSlider", true);
            Set(bigWin, "hideAfterFinishSlide", true);
            Set(Get<GenericUnityEventTriggerHandler>(bigWin, "stateTriggerHandler"), "eventPropertieses", tiers.ConvertAll(tier =>
            {
                var art = new GameObject(tier.bigWinType.ToString());
                art.SetActive(false);
                art.transform.SetParent(bigWin.transform);
                var key = new GenericUnityEventTriggerHandler.EventProperties { key = "PreActivePanel/Target:" + tier.bigWinType, listener = new UnityEngine.Events.UnityEvent() };
                key.listener.AddListener(() => art.SetActive(true));
                return key;
            }).ToArray());
            // the final panel's collect button hides it
            var final = (FreeSpinFinalPopOutPanel)popOuts[1].popOutBase;
            Get<FreeSpinFinalPopOutPanel.FreeSpinFinalTriggerEvent>(final, "freeSpinFinalTriggerEvent").onCollectButtonClicked.AddListener(final.Hide);
            // the jackpot's mini game plays for a second; its final panel counts the amount up once revealed, its collect button skips the count, whose end hides it
            Set(popOuts[4].popOutBase, "delayDuration", 1f);
            var jackpotFinal = (JackpotFinalPopOutPanelV2)popOuts[5].popOutBase;
            var collect = new GameObject("CollectButton").AddComponent<Button>();
            collect.transform.SetParent(jackpotFinal.transform);
            Set(jackpotFinal, "collectButtons", new[] { collect });
            jackpotFinal.EventTriggerReference.reveal.AddListener(jackpotFinal.StartSlideNumber);
            Get<JackpotFinalPopOutPanelV2.TriggerEvent>(jackpotFinal, "triggerEvent").onNumberSlideCompleted.AddListener(jackpotFinal.Hide);
            // the bonus game: three picks of a 2 × total bet multiplier, its win shown, ending a second after the last pick
            var bonusGame = popOuts[7].popOutBase;
            Set(bonusGame, "items", Array.ConvertAll(new[] { 0, 1, 2 }, i =>
            {
                var holder = new GameObject("Item" + i);
                holder.transform.SetParent(bonusGame.transform);
                var item = holder.AddComponent<SelectableEventReactor>();
                Fill(item, holder.transform);
                return item;
            }));
            Set(bonusGame, "multiplierProperties", new[] { new MultiplePickMultiplyBetBonusGame.MultiplierProperties { multiplier = 2, eventKey = "x2", triggerEvent = new UnityEngine.Events.UnityEvent() } });
            foreach (var count in new[] { "targetPickCount", "minPickCount", "maxPickCount" }) Set(bonusGame, count, 3);
            Set(bonusGame, "delayBeforeEnd", 1f);
            var bonusWin = new GameObject("WinAmountText").AddComponent<Text>();
            bonusWin.transform.SetParent(bonusGame.transform);
            Get<StringEvent>(bonusGame, "winAmountEvent").AddListener(text => bonusWin.text = text);
            // the crucial events that raise them: a normal spin's free spins, the last free spin, a win of 5 times the bet, a jackpot win, a bonus win, a respin granted (each condition a checker compared with a value or with another checker)
            CrucialEventConditionChecker.CrucialEventProperties Crucial(CrucialEventConditionChecker.CrucialEventType type, params (CrucialEventConditionChecker.ConditionChecker key, CrucialEventConditionChecker.ConditionType comparer, object right)[] conditions)
            {
                return new CrucialEventConditionChecker.CrucialEventProperties
                {
                    crucialEvent = type,
                    conditions = Array.ConvertAll(conditions, c => new CrucialEventConditionChecker.CrucialEventProperties.ConditionProperties
                    {
                        leftChecker = new CrucialEventConditionChecker.CheckerEntity(c.key, -1), comparer = c.comparer,
                        rightChecker = c.right is CrucialEventConditionChecker.ConditionChecker other ? new CrucialEventConditionChecker.CheckerEntity(other, -1) : new CrucialEventConditionChecker.CheckerEntity(CrucialEventConditionChecker.ConditionChecker.Undefined, Convert.ToSingle(c.right))
                    })
                };
            }
            var checker = Get<CrucialEventConditionChecker>(Controller, "crucialEventConditionChecker");
            Set(checker, "crucialEventPropertieses", new List<CrucialEventConditionChecker.CrucialEventProperties>(Get<CrucialEventConditionChecker.CrucialEventProperties[]>(checker, "crucialEventPropertieses"))
            {
                Crucial(CrucialEventConditionChecker.CrucialEventType.FreeSpin, (CrucialEventConditionChecker.ConditionChecker.NetworkRequestType, CrucialEventConditionChecker.ConditionType.Equals, (int)NetworkRequestHandler.RequestType.Spin),
                    (CrucialEventConditionChecker.ConditionChecker.TotalFreeSpinCount, CrucialEventConditionChecker.ConditionType.MoreThan, 0)),
                Crucial(CrucialEventConditionChecker.CrucialEventType.FreeSpinFinish, (CrucialEventConditionChecker.ConditionChecker.NetworkRequestType, CrucialEventConditionChecker.ConditionType.Equals, (int)NetworkRequestHandler.RequestType.FreeSpin),
                    (CrucialEventConditionChecker.ConditionChecker.CurrentFreeSpinCount, CrucialEventConditionChecker.ConditionType.MoreThan, CrucialEventConditionChecker.ConditionChecker.TotalFreeSpinCount)),
                Crucial(CrucialEventConditionChecker.CrucialEventType.BigWin, (CrucialEventConditionChecker.ConditionChecker.WinAmountRatio, CrucialEventConditionChecker.ConditionType.MoreThanOrEquals, 5)),
                Crucial(CrucialEventConditionChecker.CrucialEventType.Jackpot, (CrucialEventConditionChecker.ConditionChecker.JackpotWinAmount, CrucialEventConditionChecker.ConditionType.MoreThan, 0)),
                Crucial(CrucialEventConditionChecker.CrucialEventType.BonusGame, (CrucialEventConditionChecker.ConditionChecker.BonusWinAmount, CrucialEventConditionChecker.ConditionType.MoreThan, 0)),
                Crucial(CrucialEventConditionChecker.CrucialEventType.ReSpin, (CrucialEventConditionChecker.ConditionChecker.NextRespin, CrucialEventConditionChecker.ConditionType.MoreThan, 0))
            }.ToArray());
            Set(Get<PopOutController>(Controller, "popOutHandler"), "popOutPropertieses", popOuts);
        }

        public void Start()
        {
            Root.SetActive(true);
            EngineLoop.Run(1);
        }

        /// <summary>The lobby's host after a game login, then the scene started: the controller hands itself to the host, which initializes it with the ticket, and the login answers.</summary>
        public void Host(global::GameServer.GameHost host, string player)
        {
            GameManager.CurrentRunningGameData = new GameData { gameId = "700009" };
            GameManager.LoginGameToken = host.IssueTicket(player, "slot");
            GameManager.LoginGameUrl = DrataVik.StarterPack.Net.BaseConnector.ServerUrl + "/SlotService/";
            Start();
            TestKit.Pump(() => Events.Contains(SlotMachineEvent.Generic_LoadingCompleted)); // logged in, the loading screen gone
        }

        /// <summary>
        /// The first seed of the game-server stand-in on which a player's first spin in the slot, after its login, is
        /// answered as the test wants (free spins, a jackpot ...): found on the stand-in's own slot service, unstarted.
        /// (then: the calls that follow it on the session, by name, answer as the test wants too.)
        /// </summary>
        public static int SeedWhere(string slotId, int totalLines, Func<JObject, bool> firstSpin, Func<Func<string, JObject>, bool> then = null)
        {
            for (int seed = 0; seed < 200000; seed++)
            {
                var host = new global::GameServer.GameHost();
                var service = new global::GameServer.SlotService(host, seed);
                JToken Call(string name, JObject body) =>
                    service.Answer(new global::GameServer.HttpCall { Path = global::GameServer.SlotService.ServicePath + name, Name = name, Body = body });
                var login = Call("Login", new JObject { ["SessionId"] = host.IssueTicket("player", "slot"), ["SlotId"] = slotId });
                if (firstSpin((JObject)Call("Spin", new JObject { ["SessionId"] = login["SessionId"], ["TotalLines"] = totalLines }))
                    && (then == null || then(name => (JObject)Call(name, new JObject { ["SessionId"] = login["SessionId"] }))))
                    return seed;
            }
            throw new InvalidOperationException("no seed of the stand-in gives that first spin");
        }

        /// <summary>The network handler's result simulator, answering these requests from its data as the scene sets it.</summary>
        public static NetworkRequestHandler.ResultSimulator Simulate(NetworkRequestHandler network, params NetworkRequestHandler.RequestType[] requests)
        {
            var simulator = Get<NetworkRequestHandler.ResultSimulator>(network, "resultSimulator");
            simulator.enabled = true;
            simulator.involvedRequest = requests;
            return simulator;
        }

        /// <summary>The scene's pop-out of that type.</summary>
        public PopOutBase PopOut(PopOutController.PopOutType type)
        {
            return Array.Find(Get<PopOutController.PopOutProperties[]>(Controller.GetPopOutHandler, "popOutPropertieses"), p => p.popOutType == type).popOutBase;
        }

        /// <summary>Creates what Unity's serializer creates for a loaded object: serializable class fields and empty arrays and lists; with createComponents the referenced components on child objects, with createObjects the referenced objects too.</summary>
        public static void Fill(object target, Transform holder, bool createComponents = false, int depth = 0, bool createObjects = false)
        {
            if (depth > 6) return;
            for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                    if (f.GetValue(target) != null) { if (!f.FieldType.IsValueType && f.FieldType.IsSerializable && !typeof(IEnumerable).IsAssignableFrom(f.FieldType) && !typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)) Fill(f.GetValue(target), holder, createComponents, depth + 1, createObjects); continue; }
                    Type ft = f.FieldType == typeof(Graphic) ? typeof(Image) : f.FieldType == typeof(LayoutGroup) ? typeof(VerticalLayoutGroup) : f.FieldType;
                    if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
                    else if (ft == typeof(string)) f.SetValue(target, "");
                    else if (createObjects && ft == typeof(GameObject))
                    {
                        var child = new GameObject(f.Name);
                        child.transform.SetParent(holder);
                        f.SetValue(target, child);
                    }
                    else if (createComponents && typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && ft != typeof(Transform) && ft != typeof(RectTransform) && ft != typeof(Camera))
                    {
                        var child = new GameObject(f.Name);
                        child.transform.SetParent(holder);
                        Component component = child.AddComponent(ft);
                        f.SetValue(target, component);
                        Fill(component, child.transform, createComponents, depth + 1, createObjects);
                    }
                    else if (ft.IsClass && !ft.IsAbstract && ft.IsSerializable && !typeof(UnityEngine.Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        object value = Activator.CreateInstance(ft);
                        f.SetValue(target, value);
                        Fill(value, holder, createComponents, depth + 1, createObjects);
                    }
                }
            }
        }
    }
}
