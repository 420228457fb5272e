/*
 * Forwards clicks on a button to the selection manager, tagged with this handler's position in the
 * manager's handler array. Awake fills in the clickable object (first child) and the manager
 * (first found in the scene) when they are unassigned. It then subscribes to the button and lets
 * the manager supply the callback by reference.
 */
using UnityEngine;
using UnityEngine.UI;

using System;

namespace ValbeTia.SlotMachine.UnityUI
{
    public class Room4400_JackpotSelectionHandler : MonoBehaviour
    {
        [SerializeField] private int  m_EnemyIndex = -1;

        public GameObject       Clickable;
        public Room4400_JackpotSelectionManager MyManager;

        private Action<GameObject, int> m_ManagerCallback;

        [HideInInspector]
        public bool                             bInteactable;

        void Awake()
        {
            if (Clickable == null)
            {
                Clickable = transform.GetChild(0).gameObject;
            }

            Clickable.GetComponent<Button>().onClick.AddListener(OnClickedOnEnemy);

            if (MyManager == null)
            {
                MyManager = GameObject.FindObjectOfType<Room4400_JackpotSelectionManager>();
            }

            // Gives -1 if this handler is not in AllSelectionHandler; the index is read only once,
            // here.
            m_EnemyIndex = Array.IndexOf(MyManager.AllSelectionHandler, this);
            // The manager assigns the delegate through the ref; until it does, clicks are ignored.
            MyManager.RegisterOnClickedForEnemy(ref m_ManagerCallback);
        }

        void OnDestroy()
        {
            // The field is static, so destroying any instance resets it for all.
            s_Index = -1;
        }

        void OnClickedOnEnemy()
        {
            if (m_ManagerCallback != null)
            {
                m_ManagerCallback.Invoke(Clickable, m_EnemyIndex);
            }
        }

        public void EnableClickable(bool bShouldEnable)
        {
            // An inactive object's button gets no clicks.
            Clickable.SetActive(bShouldEnable);
        }

        private static int s_Index = -1;
    }
}
