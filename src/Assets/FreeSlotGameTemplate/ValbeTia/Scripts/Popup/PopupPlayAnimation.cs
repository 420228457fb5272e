/*
 * Plays a named Animator state when PopUpManagerV2 raises a popup event whose mode, event type and
 * play flag all match this component's settings, and listens only while the component is enabled.
 */
namespace ValbeTia.Utils
{
	using UnityEngine;
	using ValbeTia.SlotMachine;

	public class PopupPlayAnimation : MonoBehaviour
	{
		[Space(10)]
		public string clipName;

		[Header("Condition")]
		public EventMode eventMode;
		public PopupEvent eventType;
		public bool isPlay;

		private Animator _animator;

		/// <summary>
		/// Fetches the Animator on this GameObject on first use and caches it.
		/// </summary>
		private Animator animator
		{
			get
			{
				if (_animator == null)
				{
					_animator = gameObject.GetComponent<Animator>();
				}

				return _animator;
			}
		}

		private void OnEnable()
		{
			PopUpManagerV2.OnPopupEvent += PopupCallBack;
		}

		private void OnDisable()
		{
			PopUpManagerV2.OnPopupEvent -= PopupCallBack;
		}

		private void PopupCallBack(int eventMode, PopupEvent eventType, bool isPlay)
		{
			// The incoming mode arrives as an int; casting it to EventMode and back leaves it
			// unchanged, so this is a plain integer match.
			if ((int)(EventMode)eventMode == (int)this.eventMode && eventType == this.eventType && this.isPlay == isPlay)
			{
				animator.Play(clipName);
			}
		}

		public enum EventMode
		{
			Normal,
			FreeSpin,
			Bonus,
			Jackpot,
			Respin
		}
	}
}
