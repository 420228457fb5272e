/*
 * On pointer release over this area, moves a marker to where the release landed and raises an
 * event. Awake subscribes to the SelectableEventReactor's pointer-up callback. It then reparents
 * the marker under this object at its origin, so the marker's local position shares the rect's
 * coordinate space.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace ValbeTia.SlotMachine.UnityUI.Utils{
	public class PressAreaPointCapturer : MonoBehaviour
	{
		[SerializeField]
		private SelectableEventReactor selectableComponent;
		[SerializeField]
		private UnityEvent onPressedEvent;
		[SerializeField]
		private Transform transformApplier;

		private RectTransform rectTransform;

		private void Awake ()
		{
			if (this.selectableComponent == null)
				this.selectableComponent = GetComponent<SelectableEventReactor> ();

			this.rectTransform = GetComponent<RectTransform> ();
			this.selectableComponent.RegisterEventCallback (SelectableEventReactor.EventType.OnPointerUp, this.PointUpListener);
			// Without reparenting, the local point assigned on release would be read in the
			// marker's old parent space.
			this.transformApplier.transform.SetParent (this.transform);
			this.transformApplier.transform.localPosition = Vector3.zero;
		}

		private void PointUpListener (SelectableEventReactor reactor, object[] parameters)
		{
			// The reactor's first parameter must be PointerEventData, or the cast throws.
			PointerEventData ped = (PointerEventData)parameters [0];
			Vector2 localPoint;
			// Converts the release position into this rect's local space using the press camera,
			// which is null for screen-space overlay canvases.
			RectTransformUtility.ScreenPointToLocalPointInRectangle (this.rectTransform, ped.position, ped.pressEventCamera, out localPoint);
			this.transformApplier.localPosition = localPoint;
			this.onPressedEvent.Invoke ();
		}
	}

}
