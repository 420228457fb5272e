/*
 * Drives a UITransitionHandler's transform move from inspector-defined sets of key/value strings,
 * chosen by index, or toward a given destination. Awake takes the handler from the same GameObject
 * when none is assigned. Execute selects an entry and dispatches on its transition type; only
 * TransformMove is handled, and it needs a "startPos" and an "endPos" string, each of three
 * comma-separated floats. These are parsed with the invariant culture and passed to
 * ModifyTransformMove.
 */
namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    using ValbeTia.Utils.UI;
    using UnityEngine;

    public class UITransitionHandlerHelper : MonoBehaviour
    {
        [System.Serializable]
        public class HelperProperties
        {
            [System.Serializable]
            public class Properties
            {
                public string key;
                public string value;
            }

            public UITransitionHandler.TransitionType transitionType;
            public Properties[] propertieses;
        }

        [SerializeField] UITransitionHandler transitionComponent;
        [SerializeField] HelperProperties[] helperPropertieses;

        /// <summary>
        /// Execute and SetTransformMoveToDestination rely on transitionComponent being resolved
        /// here; if none is found, only an error is logged.
        /// </summary>
        void Awake()
        {
            if (this.transitionComponent == null)
                this.transitionComponent = this.GetComponent<UITransitionHandler>();

            if (this.transitionComponent == null)
            {
                Debug.LogError("on " + gameObject.name + " -> UITransitionHandlerHelper, transitionComponent is missing!");
                return;
            }
        }

        public void Execute(int propertiesIndex)
        {
            // A missing array, or an index equal to or past its length, logs an error and does
            // nothing.
            if (this.helperPropertieses == null || this.helperPropertieses.Length <= propertiesIndex)
            {
                Debug.LogError("on " + gameObject.name + " -> UITransitionHandlerHeler, unable to find properties that matched the properties index!");
                return;
            }

            var targetProperties = this.GetProperties(propertiesIndex);

            var type = targetProperties.transitionType;
            if (type == UITransitionHandler.TransitionType.TransformMove)
                this.TransformMoveHandling(targetProperties.propertieses);
            else
                Debug.LogError("Target transition type: " + targetProperties.transitionType + " handler methods is not yet implemented ");
        }

        /// <summary>
        /// The move starts from the current local position, not from any configured startPos.
        /// </summary>
        public void SetTransformMoveToDestination(Vector3 destination)
        {
            this.transitionComponent.ModifyTransformMove(this.transform.localPosition, destination);
        }

        HelperProperties GetProperties(int index)
        {
            return this.helperPropertieses[index];
        }

        /// <summary>
        /// Anything other than exactly three parts, e.g. "1,2", logs an error and yields
        /// Vector3.zero.
        /// </summary>
        Vector3 ParseVector3(string data)
        {
            var resultComponents = data.Split(',');

            if (resultComponents.Length != 3)
            {
                Debug.LogError("ParseVector3 received valid value!");
                return Vector3.zero;
            }

            return new Vector3(this.ParseFloat(resultComponents[0]), this.ParseFloat(resultComponents[1]), this.ParseFloat(resultComponents[2]));
        }

        /// <summary>
        /// " 2.5f" becomes "2.5" and parses to 2.5 with a dot decimal whatever the locale;
        /// non-numeric text makes float.Parse throw.
        /// </summary>
        float ParseFloat(string data)
        {
            return float.Parse(data.Trim().TrimEnd('f', 'F'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
        }

        void TransformMoveHandling(HelperProperties.Properties[] propertieses)
        {
            // Order matters: startPos must be the first entry and endPos the second, with no other
            // entries.
            if (propertieses.Length != 2 ||
                propertieses[0].key != "startPos" ||
                propertieses[1].key != "endPos")
            {
                Debug.LogError("Invalid format for TransformMoveHandling, sample of correct format : [{\"startPos\":\"1.0f, 2.0f, 3.0f\"},{\"endPos\":\"3.0f, 2.0f, 1.0f\"}]");
                return;
            }

            var startPos = this.ParseVector3(propertieses[0].value);
            var endPos = this.ParseVector3(propertieses[1].value);

            this.transitionComponent.ModifyTransformMove(startPos, endPos);
        }
    }
}
