/*
 * Base view that subclasses extend through empty virtual mode hooks and a retrigger check, plus a
 * timed show-and-hide of an optional retrigger object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Fenrivia.Slot
{

    public class BaseFreeSpinMainView : MonoBehaviour
    {

        /// <summary>
        /// Optional; when unassigned, EnableRetriggerObj does nothing.
        /// </summary>
        [SerializeField]
        protected GameObject retriggerObj;
        /// <summary>
        /// Seconds the retrigger object stays active, 2 unless set in the Inspector.
        /// </summary>
        [SerializeField]
        protected float retriggerAnimationTime = 2.0f;

        // Start is called before the first frame update
        void Start()
        {

        }

        public virtual void ChangeIntoFreeSpinMode()
        {

        }

        public virtual void ChangeIntoNormalMode()
        {

        }
        public void EnableRetriggerObj()
        {
            if (retriggerObj == null)
            {
                return;
            }

            StartCoroutine(EnableRetriggerObjIE());
        }

        protected virtual IEnumerator EnableRetriggerObjIE()
        {
            retriggerObj.SetActive(true);
            // WaitForSeconds uses scaled time; overlapping calls run separate coroutines, so the
            // earliest to finish hides the object.
            yield return new WaitForSeconds(retriggerAnimationTime);
            retriggerObj.SetActive(false);
        }

        /// <summary>
        /// Base always reports false; subclasses override to decide.
        /// </summary>
        public virtual bool CheckRetriggerNum()
        {
            return false;
        }
    }
}
