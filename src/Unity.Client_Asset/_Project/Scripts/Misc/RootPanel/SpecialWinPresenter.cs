/*
 * Base for bonus-round presenters. ExecutePresentation stores the completion callback before
 * calling the subclass's HandlePresentation. The subclass calls NotifyCompleted when it is done,
 * which runs that callback if one was given.
 */
using System;
using UnityEngine;

namespace MinoDex.Fish10
{
	public abstract class SpecialWinPresenter : MonoBehaviour
	{
        private Action onCompletedCallback;

        public void ExecutePresentation(int betAmount, double winAmount, Action onCompletedCallback)
        {
            this.onCompletedCallback = onCompletedCallback;
            HandlePresentation(betAmount, winAmount);
        }

        protected abstract void HandlePresentation(int betAmount, double winAmount);

        public abstract void Setup();

        protected void NotifyCompleted()
        {
            if(onCompletedCallback != null)
            {
                onCompletedCallback.Invoke();
            }
        }

	}
}
