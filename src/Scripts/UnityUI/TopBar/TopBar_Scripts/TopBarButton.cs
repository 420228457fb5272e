/*
 * Wraps a button so that clicking it reports a TopBarButtonType to the callback given in Setup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.TopBar
{
    public class TopBarButton : MonoBehaviour
    {
        [SerializeField]
        private Button buttonReference;

        public Button ButtonReference
        {
            get { return buttonReference; }
        }

        private TopBarButtonType buttonIdentifier;

        public void Setup(TopBarButtonType buttonIdentifier, Action<TopBarButtonType> onClickedCallback)
        {
            this.buttonIdentifier = buttonIdentifier;
            
            // Each Setup call adds another listener, so calling it twice makes one click invoke
            // the callbacks twice; the lambda uses the identifier passed to Setup.
            buttonReference.onClick.AddListener(() => 
            {
                onClickedCallback.Invoke(buttonIdentifier);
            });
        }
    }
}
