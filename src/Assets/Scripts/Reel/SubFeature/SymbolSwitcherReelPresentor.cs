/*
 * Swaps the picture of the main target symbol for the sprite of the symbol named by the
 * sub-feature result. On a valid result it looks up that sprite, remembers it and sends it through
 * an event. While the presentation stays valid, each generated foreground symbol with the main
 * target id gets the remembered sprite on its Image or child SpriteRenderer. Spinning raises a
 * delayed state-reporter trigger. Stopped, after its own delay, fires a switch-back event on each
 * main-target symbol and passes those symbols to another event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.Reel.SubFeature
{
    public class SymbolSwitcherReelPresentor : SubFeatureResultPresentor
    {
        [SerializeField]
        private SpriteEvent targetSymbolSpriteCaller;
        [SerializeField]
        private SymbolObjectsEvent stoppedPresentationCaller;
        [SerializeField]
        private SymbolSpriteReference[] symbolSpriteReferences;
        [SerializeField]
        private float prePresentDelay;
        [SerializeField]
        private float preNotifySymbolDelay;

        /// <summary>
        /// Set by ExecuteSubFeatureResult and read when foreground symbols are generated. It holds
        /// the most recent lookup result.
        /// </summary>
        private SymbolSpriteReference currentSpriteReference;

        public void SetPrePresentDelay(float value)
        {
            prePresentDelay = value;
        }

        protected override void ExecuteSetup(SymbolCrucialInfo[] symbolCrucialInfos)
        {

        }

        protected override void ExecuteSubFeatureResult(ResultPresentProperties presentProperties)
        {
            // A target symbol of 0 is rejected with a log entry, and no sprite is stored or sent.
            if (CurrentSubFeatureData.targetSymbol == 0)
            {
                Debug.LogError("invalid symbol id reaceived");
                return;
            }
            SymbolSpriteReference spriteReference = SwitchTargetSymbolSprite(CurrentSubFeatureData.targetSymbol);
            targetSymbolSpriteCaller.Invoke(spriteReference.sprite);
        }

        protected override void ExecuteSubFeatureChangeState(ExecutorState targetState)
        {
            if (targetState == ExecutorState.Spinning)
            {
                StartCoroutine(ExecutePresentation());
            }
            else if (targetState == ExecutorState.Stopped)
            {
                List<ReelObjectSymbol> switcherSymbolObjects = GetSwitcherSymbolObjects();
                StartCoroutine(ExecuteNotifySymbol(switcherSymbolObjects));
            }
        }

        protected override void ExecuteSubFeatureSkip()
        {
        }

        public override void OnAppliedForegroundSymbolGenerated(ReelObjectSymbol targetSymbolObj)
        {
            base.OnAppliedForegroundSymbolGenerated(targetSymbolObj);
            // Only applies while the current result is valid and the generated symbol has the main
            // target id; other symbols keep their own sprite.
            if (IsPresentationValid() && targetSymbolObj.Id == MainTargetSymbolId)
            {
                // An Image on the object itself takes priority. A SpriteRenderer on the object or
                // a child is used only when there is no Image.
                if (targetSymbolObj.GetComponent<Image>() != null)
                {
                    Image symbolImage = targetSymbolObj.GetComponent<Image>();
                    symbolImage.sprite = currentSpriteReference.sprite;
                    // A zero overrideSize keeps the symbol's current size. Any other value
                    // replaces the RectTransform sizeDelta, for example (120, 120).
                    if (currentSpriteReference.overrideSize != Vector2.zero)
                    {
                        symbolImage.rectTransform.sizeDelta = currentSpriteReference.overrideSize;
                    }                    
                }
                else if (targetSymbolObj.GetComponentInChildren<SpriteRenderer>() != null)
                {
                    targetSymbolObj.GetComponentInChildren<SpriteRenderer>().sprite = currentSpriteReference.sprite;
                }
            }
        }

        IEnumerator ExecutePresentation()
        {
            // With prePresentDelay 0.5, the trigger fires half a second after the Spinning state
            // arrives.
            yield return new WaitForSeconds(prePresentDelay);
            stateReporter.TriggerEvent("StartSymbolSwitcherPresentation");
        }

        IEnumerator ExecuteNotifySymbol(List<ReelObjectSymbol> symbolObjects)
        {
            // The symbol list was captured when Stopped arrived, before this wait, so symbols
            // generated during the delay are not included.
            yield return new WaitForSeconds(preNotifySymbolDelay);
            for (int i = 0; i < symbolObjects.Count; i++)
            {
                symbolObjects[i].FireEvent("SymbolSwitchBack");
            }
            // The event receives the same symbols that were just told to switch back, as an array.
            stoppedPresentationCaller.Invoke(symbolObjects.ToArray());
        }

        private SymbolSpriteReference SwitchTargetSymbolSprite(int targetSymbolId)
        {
            currentSpriteReference = GetSymbolSprite(targetSymbolId);
            return currentSpriteReference;
        }

        /// <summary>
        /// Linear search that returns the first entry with a matching symbolId. It returns null
        /// when the array is unset or no entry matches.
        /// </summary>
        private SymbolSpriteReference GetSymbolSprite(int targetSymbolId)
        {
            if (symbolSpriteReferences == null)
            {
                return null;
            }
            for (int i = 0; i < symbolSpriteReferences.Length; i++)
            {
                if (symbolSpriteReferences[i].symbolId == targetSymbolId)
                {
                    return symbolSpriteReferences[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Inspector entry that maps a symbol id to the sprite shown in place of the main target
        /// symbol, with an optional replacement size.
        /// </summary>
        [Serializable]
        public class SymbolSpriteReference
        {
            public int symbolId;
            public Sprite sprite;
            public Vector2 overrideSize;
        }
    }
}
