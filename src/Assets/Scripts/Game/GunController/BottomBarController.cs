/*
 * Runs the bottom-bar toggle buttons as a mutually exclusive group and forwards the AutoShoot and
 * LockTarget states to the local player's gun view. Awake wires each node's click back to
 * OnNodeClicked and subscribes to every gun view's customize-activation callback. When that
 * callback reports false, the bar freezes and every node is switched off, and clicks are ignored
 * until it reports true again.
 */
using System;
using UnityEngine;


namespace MinoDex.Fish10
{
    public class BottomBarController : MonoBehaviour
    {
        [Serializable]
        public class NodeProperties
        {
            public BottomBarNode.NodeType nodeType;
            public BottomBarNode node;
        }

        [SerializeField]
        private FishSfxController sfxController;
        [SerializeField]
        private NodeProperties[] nodeProperties;
        [SerializeField]
        private PoolView pv;

        /// <summary>
        /// True while the gun views have disabled the bar; set only by SetControlActivationStatus.
        /// </summary>
        private bool freeze = false;

        private void Awake()
        {
            for (int i = 0; i < nodeProperties.Length; i++)
            {
                nodeProperties[i].node.Setup(nodeProperties[i].nodeType, OnNodeClicked);
            }

            // Falls back to a scene search when no PoolView was assigned in the Inspector, since
            // Awake needs it for the gun callbacks below.
            if (pv == null)
            {
                pv = FindObjectOfType<PoolView>();
            }

            foreach (var gun in pv.GetGunViews())
            {
                gun.RegisterActivateCustomizeActionCallback(SetControlActivationStatus);
            }
        }

        private void OnNodeClicked(BottomBarNode.NodeType targetNodeType)
        {
            if (freeze)
            {
                return;
            }

            // One pass both toggles the clicked type and switches off any other active node, so at
            // most one type is on after a click; for example, with AutoShoot on, clicking
            // LockTarget turns AutoShoot off and LockTarget on.
            for (int i = 0; i < nodeProperties.Length; i++)
            {
                if (nodeProperties[i].nodeType == targetNodeType)
                {
                    bool toActivate = !nodeProperties[i].node.Activated;
                    HandleNodeActivation(nodeProperties[i], toActivate);

                    if (toActivate)
                    {
                        sfxController.PlayUIClickOn();
                    }
                    else
                    {
                        sfxController.PlayUIClickOff();
                    }
                }
                else if (nodeProperties[i].node.Activated)
                {
                    HandleNodeActivation(nodeProperties[i], false);
                }
            }
        }

        private void CancelNodeActivaion()
        {
            for (int i = 0; i < nodeProperties.Length; i++)
            {
                HandleNodeActivation(nodeProperties[i], false);
            }
        }

        /// <summary>
        /// Updates the node visual, then pushes the state to the gun view of pv.ThisPlayerId; nodes
        /// of type None only change their visual.
        /// </summary>
        private void HandleNodeActivation(NodeProperties properties, bool toActivate)
        {
            properties.node.SetActivation(toActivate);

            if (properties.nodeType == BottomBarNode.NodeType.AutoShoot)
            {
                pv.GetGunView(pv.ThisPlayerId).SetAutoShoot(toActivate);
            }
            else if (properties.nodeType == BottomBarNode.NodeType.LockTarget)
            {
                pv.GetGunView(pv.ThisPlayerId).SetLockedFishMode(toActivate);
            }
        }

        /// <summary>
        /// Gun view callback: false freezes clicks and turns every node off, while true only
        /// unfreezes and does not restore earlier node states.
        /// </summary>
        private void SetControlActivationStatus(bool toActivate)
        {
            freeze = !toActivate;

            if(toActivate == false)
            {
                for (int i = 0; i < nodeProperties.Length; i++)
                {
                    HandleNodeActivation(nodeProperties[i], false);
                }
            }
        }

        /// <summary>
        /// Returns the first node registered for the type, or logs an error and returns null if
        /// none is configured.
        /// </summary>
        private BottomBarNode GetNode(BottomBarNode.NodeType targetType)
        {
            for (int i = 0; i < nodeProperties.Length; i++)
            {
                if (nodeProperties[i].nodeType == targetType)
                {
                    return nodeProperties[i].node;
                }
            }

            Debug.LogError(string.Format("Object:{0}, Function:{1}, variable:{2}, Error:{3}", gameObject.name, "GetNode",
                "nodeProperties",
                "missing props with type " + targetType));

            return null;
        }
    }
}
