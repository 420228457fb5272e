using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    /// <summary>
    /// The explosion of a travelling green wild (wildInfo: its cell and symbol): it knocks the green wilds next to it
    /// (their knock event), plays for its time, then tells the presenters it has finished.
    /// </summary>
    public class GreenWildVFXBehaviour : MonoBehaviour
    {
        public static event Action s_OnFinishPresenting;

        [SerializeField]
        private string m_KnockEventKey = "PlayHitAnimation";

        [SerializeField]
        private float m_PresentTime = 1.5f;

        public void Init(Pair<Vector2, GameObject> wildInfo, List<GameObject> neighboursToKnock)
        {
            foreach (GameObject neighbour in neighboursToKnock)
            {
                ReelObjectSymbol symbol = neighbour.GetComponent<ReelObjectSymbol>();
                if (symbol != null)
                {
                    symbol.FireEvent(m_KnockEventKey);
                }
            }

            StartCoroutine(FinishPresenting());
        }

        private IEnumerator FinishPresenting()
        {
            yield return new WaitForSeconds(m_PresentTime);

            if (s_OnFinishPresenting != null)
            {
                s_OnFinishPresenting();
            }
        }
    }
}
