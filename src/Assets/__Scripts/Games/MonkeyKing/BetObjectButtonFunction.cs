/*
 * Pointer down starts a hold and resets both timers, and pointer up or leaving the button ends it.
 * Update counts the held time and, once it passes holdTime, fires on each fireInterval.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ValbeTia.Arcade.MonkeyKing
{
    // On a bet button: held down past holdTime, it fires onHoldAndFire every fireInterval until released.
    public class BetObjectButtonFunction : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
    {
        public event Action onHoldAndFire;

        [SerializeField] private float holdTime = 0.5f;
        [SerializeField] private float fireInterval = 0.1f;

        private bool isHolding;
        /// <summary>
        /// Time since pointer down. It keeps growing while held, so the check against holdTime
        /// passes every frame after the delay.
        /// </summary>
        private float heldTime;
        private float sinceLastFire;

        public void OnPointerDown(PointerEventData eventData)
        {
            isHolding = true;
            heldTime = 0f;
            sinceLastFire = 0f;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            isHolding = false;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            isHolding = false;
        }

        private void Update()
        {
            if (!isHolding)
            {
                return;
            }
            heldTime += Time.deltaTime;
            // With the defaults, a press held 0.5 s gets past this check. The interval timer only
            // starts counting then, so the first fire comes about 0.1 s later, near 0.6 s.
            if (heldTime < holdTime)
            {
                return;
            }
            sinceLastFire += Time.deltaTime;
            if (sinceLastFire >= fireInterval)
            {
                sinceLastFire = 0f;
                if (onHoldAndFire != null)
                {
                    onHoldAndFire();
                }
            }
        }
    }
}
