/*
 * A jackpot wheel popup where one button press spins every configured wheel layer to a result key
 * chosen in advance. On pre-activation each layer returns to its starting rotation and the button
 * is enabled again. On click, a result evaluator gives a list of keys, with key i for layer i.
 * Each layer's rotator then turns whole rounds plus the offset to that key's section. Each layer
 * that finishes fires its own event. When the finished count reaches the layer count, the panel
 * reports completion and can hide itself after a delay or when asked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Utils;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.PopOut.MiniGame.RevealResult;

namespace ValbeTia.SlotMachine.UnityUI.PopOut.MiniGame
{
    public class JackpotWheelGame : PopOutPanel
    {
        [SerializeField]
        StringJackpotResultRevealer keyGetter;
        [SerializeField]
        LayerProperties[] layerPropertieses;
        [SerializeField]
        Button spinButton;
        [SerializeField]
        bool hideAfterSpinFinished = true;
        [SerializeField]
        float postSpinFinishHidePanelDelay;

        bool spining;
        int spinFinishedCount;

        /// <summary>
        /// Kept from pre-activation so the evaluator gets the same parameters when the spin starts.
        /// </summary>
        object[] parameters;
        List<string> resultKeys;
        string resultIdentifier;
        bool spinCompleted;

        protected void Awake()
        {
            spinButton.onClick.AddListener(SpinButtonClicked);

            // Init stores each layer's section size and starting rotation. PreSpinReset and
            // CalculateTotalRotation use both, so this has to run before any setup or spin.
            for(int i = 0; i < layerPropertieses.Length; ++i)
            {
                layerPropertieses[i].Init();
            }
        }

        protected override void ExecutePreActiveSetup(object[] parameters)
        {
            base.ExecutePreActiveSetup(parameters);

            this.parameters = parameters;
            spining = false;
            spinCompleted = false;
            spinFinishedCount = 0;
            spinButton.interactable = true;

            for (int i = 0; i < layerPropertieses.Length; ++i)
            {
                layerPropertieses[i].PreSpinReset();
            }
        }

        void SpinButtonClicked()
        {
            if (spining == false)
            {
                spining = true;
                spinButton.interactable = false;

                stateTriggerHandler.TriggerEvent("OnSpinStarted");

                // The evaluator is asked for one result, and the first entry of that result is the
                // key list. resultKeys[i] is read for layer i, so the list needs at least as many
                // keys as there are layers.
                resultKeys = (List<string>)keyGetter.EvaluateResult(new RevealResultEvaluator.CountProperties(1), randomer, parameters, out resultIdentifier).result[0][0];
                for (int i = 0; i < layerPropertieses.Length; ++i)
                {
                    var targetLayer = layerPropertieses[i];
                    // The loop index is copied into a local so each completion callback reports
                    // its own layer and not the loop variable's final value.
                    var targetIndex = i;
                    targetLayer.rotator.StartSpin(
                        CalculateTotalRotation(targetLayer, resultKeys[i]) * targetLayer.direction,
                        targetLayer.duration,
                        ()=> {OnSpinFinished(targetIndex);});
                }
            }
        }

        void OnSpinFinished(int layerIndex)
        {
            ++spinFinishedCount;

            stateTriggerHandler.TriggerEvent("SpinFinished/" + layerIndex + "/" + resultKeys[layerIndex]);

            // Layers can finish in any order. Only the count matters, so completion runs once
            // every layer has reported.
            if (spinFinishedCount >= layerPropertieses.Length)
            {
                ExecuteAllSpinsFinished();
            }
            spining = false;
        }

        void ExecuteAllSpinsFinished()
        {
            stateTriggerHandler.TriggerEvent("OnSpinFinished");
            stateTriggerHandler.TriggerEvent("ResultRevealFinished/" + resultIdentifier);

            spinCompleted = true;

            if(hideAfterSpinFinished)
            {
                // Cancelling first leaves only one pending hide if completion is reached again
                // before the delay ends.
                CancelInvoke("GameCompleted");
                Invoke("GameCompleted", postSpinFinishHidePanelDelay);
            }
        }

        /// <summary>
        /// Counts the sections before the first one whose key matches, then adds whole rounds.
        /// Example: 8 sections give 45 degrees each. With 3 rounds and the key at index 2, the
        /// result is 3*360 + 2*45 = 1170, which the caller multiplies by direction. If no key
        /// matches, the offset equals the full section count.
        /// </summary>
        float CalculateTotalRotation(LayerProperties targetLayerProperties, string targetKey)
        {
            float CalculatedRotationAmount = 0.0f;

            //calculate the required offset rotation
            for (int j = 0; j < targetLayerProperties.anglePropertieses.Length; ++j)
            {
                if (targetLayerProperties.anglePropertieses[j].key == targetKey)
                {
                    break;
                }
                CalculatedRotationAmount += 1.0f;
            }

            return (360.0f * targetLayerProperties.totalSpinRound) + (CalculatedRotationAmount * targetLayerProperties.anglePerSection);
        }

        void GameCompleted()
        {
            Hide();
        }

        /// <summary>
        /// Lets outside code close the panel, but only after every layer has stopped. Calls made
        /// before that do nothing.
        /// </summary>
        public void PostSpinRequestHide()
        {
            if(spinCompleted)
            {
                GameCompleted();
            }
        }

        [Serializable]
        public class LayerProperties
        {
            public GameObject spinObject;
            public int totalSpinRound;
            public int direction;
            public float duration;

            public CurveRotator rotator;
            public AngleProperties[] anglePropertieses;

            [HideInInspector]
            public float anglePerSection;
            [HideInInspector]
            public Vector3 originalEuler;

            public void Init()
            {
                // Sections are treated as equal slices of a full turn, so 4 entries give 90
                // degrees each.
                anglePerSection = 360.0f / anglePropertieses.Length;
                originalEuler = spinObject.transform.localEulerAngles;
            }

            /// <summary>
            /// Puts the wheel back at the rotation stored in Init, so each computed spin starts
            /// from the same reference.
            /// </summary>
            public void PreSpinReset()
            {
                spinObject.transform.localEulerAngles = originalEuler;
            }

            [Serializable]
            public class AngleProperties
            {
                public float angle;
                public string key;
            }
        }
    }
}
