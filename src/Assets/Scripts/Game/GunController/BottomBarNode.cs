/*
 * A single bottom-bar toggle that stores its type and an activated flag, shows an optional
 * highlight object to match, and reports clicks on its Button to the callback given in Setup,
 * passing its own type. It never changes its own state on click; the owner decides and calls
 * SetActivation.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish10
{
    public class BottomBarNode : MonoBehaviour
    {
        public enum NodeType
        {
             None, AutoShoot, LockTarget
        }

        public bool Activated
        {
            get
            {
                return activated;
            }
        }

        [SerializeField]
        private GameObject nodeActivatedObject;
        [SerializeField]
        private Button buttonObject;

        private System.Action<NodeType> onNodeClicked;
        private NodeType nodeType;

        private bool activated;

        /// <summary>
        /// Each call adds a further onClick listener, so one click invokes the callback once per
        /// Setup call.
        /// </summary>
        public void Setup(NodeType nodeType, System.Action<NodeType> onNodeClicked)
        {
            this.nodeType = nodeType;
            this.onNodeClicked = onNodeClicked;
            activated = false;

            if(buttonObject != null)
            {
                buttonObject.onClick.AddListener(OnButtonClicked);
            }
        }

        public void SetActivation(bool toActivate)
        {
            activated = toActivate;

            if(nodeActivatedObject != null)
            {
                nodeActivatedObject.SetActive(toActivate);
            }
        }

        private void OnButtonClicked()
        {
            if(onNodeClicked != null)
            {
                onNodeClicked(nodeType);
            }
        }
    }
}
