/*
 * Shows a two-character selection panel whose buttons report the choice through the ChooseSide
 * event. It also fades the panel in or out with a CanvasGroup tween, and swaps the instruction
 * image when the language changes. Start wires the buttons, finds the audio manager and registers
 * with LanguageManager, so clicks are reported only after Start has run.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Game
{
    public class ChooseCharacterUI : MonoBehaviour,ILanguageManager
    {

        public event Action<int> ChooseSide;

        private SpriteUtility spriteutility;
        public Sprite[] instructionSprites;
        public Image instructionContainer;

        public GameObject[] characters;

        GameAudioManager audioManager;
        private void Start()
        {
            // The first button sends 5 and the second sends 6; subscribers receive these values
            // unchanged.
            characters[0].GetComponent<Button>().onClick.AddListener(() =>
            {
                ConfirmChoose(5);
            });
            characters[1].GetComponent<Button>().onClick.AddListener(() =>
            {
                ConfirmChoose(6);
            });
            audioManager = FindObjectOfType<GameAudioManager>();
            LanguageManager.Register(this);
        }

        public void OnSelectUI(bool onUi)
        {
            // True fades alpha from 0 to 1 over 0.1 seconds; false fades it from 1 to 0.
            if (onUi)
                SetAlphaValue(this.gameObject, 0, 1, 0.1F,onUi);
            else
                SetAlphaValue(this.gameObject, 1, 0, 0.1F, onUi);
        }

        public void SetAlphaValue(GameObject go, float from, float to, float time , bool onUi)
        {
            LeanTween.value(go, from, to, time).setOnUpdate(
            (float value) =>
            {
                go.GetComponent<CanvasGroup>().alpha = value;
            }).setOnComplete(()=>
            {
                this.gameObject.GetComponent<CanvasGroup>().interactable = onUi;
                this.gameObject.GetComponent<CanvasGroup>().blocksRaycasts = onUi;
            });
        }

        public void ChangeLanguage(LanguageData data)
        {
            // EN uses its own enum value as the index, CN uses 1, and any other locale keeps 0.
            int checkLanguage = 0;
            switch (data.localeCode)
            {
                case LocaleCode.EN:
                    checkLanguage = (int)LocaleCode.EN;
                    break;
                case LocaleCode.CN:
                    checkLanguage = 1;
                    break;
     
            }
            instructionContainer.sprite = instructionSprites[checkLanguage];

        }

        private void ConfirmChoose(int indexSelected)
        {
            audioManager.PlaySfx(audioManager.clip.buttonSfx);
            // With no subscribers, a click only plays the button sound.
            if (ChooseSide != null)
                ChooseSide(indexSelected);
        }
    }
}
