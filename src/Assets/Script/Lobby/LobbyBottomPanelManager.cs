/*
 * Drives the lobby's bottom panel. `Start` maps each jackpot diamond sprite to the part of its
 * name after the first `-`, registers with `LanguageManager`, and wires the five category buttons
 * to `LobbyContentManager` filters. `SetupJackpotData` supplies jackpot values keyed by the same
 * codes. The `UpdateJackpotPanel` coroutine then cycles through the sprite keys in turn. Each step
 * fades out, swaps in the diamond sprite and four tier values, fades back in and holds for 5 s; a
 * code with no data is skipped without waiting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Lobby;
using ValbeTia.Lobby.Model;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

public class LobbyBottomPanelManager : MonoBehaviour, ILanguageManager
{
    [Header("Jackpot UI")]
    [SerializeField] public Text titleGrand;
    [SerializeField] public Text titleMajor;
    [SerializeField] public Text titleMinor;
    [SerializeField] public Text titleMini;
    /// <summary>
    /// Index 0 shows grand, 1 major, 2 minor and 3 mini, so the array needs at least four entries.
    /// </summary>
    [SerializeField] public Text[] jackpotValueText;
    [SerializeField] public Image jackpotDiamondContainer;
    [SerializeField] public Sprite[] jackpotDiamonds;

    [SerializeField] public Font[] fontType;

	#region Control Panel Buttons
	[Header("Control Panel Buttons")]
    [Tooltip("The listener will be assigned based on the index")]
    [SerializeField] Button btnSpecial;
    [SerializeField] Button btnHome;
    [SerializeField] Button btnSlot;
    [SerializeField] Button btnArcade;
    [SerializeField] Button btnTable;
    #endregion

    private Dictionary<string, JackpotData> jackpotDataDict;
    private Dictionary<string, Sprite> jackpotDiamondDict;

    private NewLobbyAudioManager audioManager;
    private int index;
    private string[] jackpotKeys;

	LobbyContentManager contentManager;

	// Use this for initialization
	void Start()
    {
        jackpotDiamondDict = new Dictionary<string, Sprite>();
        index = 0;

        for (int i = 0; i < jackpotDiamonds.Length; i++)
        {
			string key = jackpotDiamonds[i].name;
			// The key is the text after the first `-`, so a sprite named `gem-ABC` maps to `ABC`.
			// A name with no dash has `IndexOf` return -1, which gives a start of 0 and the whole
			// name as the key. Two sprites with the same suffix make `Add` throw.
			key = key.Substring(key.IndexOf("-", StringComparison.Ordinal) + 1);
		    jackpotDiamondDict.Add(key, jackpotDiamonds[i]);
		    // The key array is rebuilt on every pass and holds all keys once the loop ends. With
		    // no sprites, it stays null.
		    jackpotKeys = new string[jackpotDiamondDict.Keys.Count];
		    jackpotDiamondDict.Keys.CopyTo(jackpotKeys, 0);
        }

		audioManager = FindObjectOfType<NewLobbyAudioManager>();
		LanguageManager.Register(this);
        BindButtonEvents();
        SetupControlPanelButtons();
    }

    void BindButtonEvents()
    {
    }

    void SetupControlPanelButtons()
    {
        // Home shows every category (NONE), while Special uses the featured filter instead of a
        // category.
        btnSlot.onClick.AddListener(delegate { DisplaySlotGames(); });
        btnArcade.onClick.AddListener(delegate { DisplayArcadeGames(); });
        btnTable.onClick.AddListener(delegate { DisplayTableGames(); });
        btnSpecial.onClick.AddListener(delegate { DisplayHotGames(); });
        btnHome.onClick.AddListener(delegate { DisplayAllGamesOrHome(); });
		// The content manager is looked up after the listeners are attached; this works because
		// the listeners only use it when clicked.
		contentManager = FindObjectOfType<LobbyContentManager>();
    }

    void SetInteractable(CanvasGroup canvasGroup, bool isInteractable)
    {
        canvasGroup.interactable = isInteractable;
        // A non-interactable group is drawn at half opacity.
        canvasGroup.alpha = isInteractable ? 1 : 0.5f;
    }

    void DisplaySlotGames()
    {
	    contentManager.FilterGameDataList(GameData.Category.SLOT);
    }

    void DisplayTableGames()
    {
		contentManager.FilterGameDataList(GameData.Category.TABLE);
	}
    void DisplayAllGamesOrHome()
    {
		contentManager.FilterGameDataList(GameData.Category.NONE);
	}

    void DisplayFlavourSpecificGames()
    {
		contentManager.FilterGameDataList(GameData.Category.LIVE_CASINO);
    }

    void DisplayArcadeGames()
    {
	    contentManager.FilterGameDataList(GameData.Category.ARCADE);
	}

    void DisplayHotGames()
    {
	    contentManager.FilterGameDataListByFeatured();
	}

    public void SetupJackpotData(Dictionary<string, JackpotData> jackpotData)
    {
        // The panel keeps the caller's dictionary object itself, so later changes to it show up on
        // the next rotation step.
        jackpotDataDict = jackpotData;

        int jackpotDataCount = jackpotDataDict.Count;
    }

    public void OnClickMainTab(int buttonNumber)
    {
        audioManager.PlaySfx(audioManager.clipMainTab, null);
    }

    
    public void ChangeLanguage(LanguageData data)
    {
	    String toLocate = data.localeCode.ToString();
    }

    /// <summary>
    /// With the default `loop` of -1 the rotation runs until the coroutine is stopped; any other
    /// value ends it at once.
    /// </summary>
    IEnumerator UpdateJackpotPanel(int loop = -1)
    {
	    float waitTime = 0;

		while (loop == -1)
        {
			// The key is copied to a local so the fade callback uses this pass's code, even though
			// `index` advances before the fade finishes.
			string tempJackpotCode = jackpotKeys[index];
			// A value of -1 acts as a sentinel: the wait below blocks until the fade-out callback
			// picks a real delay.
			waitTime = -1;

            LeanTween.value(gameObject, 1, 0, 0.2f).setOnUpdate((float value) => ChangeAlphaValue(value)).setOnComplete(() =>
            {
	            jackpotDiamondContainer.sprite = jackpotDiamondDict[tempJackpotCode];

	            if (jackpotDataDict.ContainsKey(tempJackpotCode))
	            {
		            // The format groups thousands and forces at least one digit: 1234567 shows as
		            // "1,234,567" and 0 as "0".
		            jackpotValueText[0].text = jackpotDataDict[tempJackpotCode].Grand.ToString("###,###,###,##0");
		            jackpotValueText[1].text = jackpotDataDict[tempJackpotCode].Major.ToString("###,###,###,##0");
		            jackpotValueText[2].text = jackpotDataDict[tempJackpotCode].Minor.ToString("###,###,###,##0");
		            jackpotValueText[3].text = jackpotDataDict[tempJackpotCode].Mini.ToString("###,###,###,##0");
		            LeanTween.value(gameObject, 0, 1, 0.2f).setOnUpdate((float value) => ChangeAlphaValue(value));

		            waitTime = 5;
	            }
	            else
	            {
		            // A code with no data sets no delay, so the rotation moves to the next key
		            // straight away without fading back in.
		            waitTime = 0;
	            }
            });

			// The index wraps to 0 after the last key, so the codes cycle in dictionary key order.
			if (index < jackpotKeys.Length - 1)
				index++;
			else
				index = 0;

			yield return new WaitWhile(() => waitTime < 0);
			yield return new WaitForSeconds(waitTime);
        }
    }

    void ChangeAlphaValue(float value)
    {
    }
}
