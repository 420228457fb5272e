/*
 * Moves, rotates and rescales one target Transform through small setters, each of which changes a
 * single channel of position, rotation or scale and writes back the other channels unchanged.
 * Awake uses this object's own Transform when none is assigned, so the setters depend on Awake
 * having run first. ExecuteProperties applies a named preset from the serialized array. It sets
 * either the RectTransform anchored position and size or the plain local position and scale, and
 * then sets the rotation.
 */
using System;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils{
	public class LocalTransformHelper : MonoBehaviour
	{
		[Serializable]
		public class TransformProperties
		{
			public string key;
			public bool useAnchored;
			public Vector3 localPosition;
			public Vector3 euler;
			public Vector3 size;
			public AnchoredProperties anchoredProperties;

			[Serializable]
			public class AnchoredProperties
			{
				public bool enabled;
				public Vector2 anchoredMin;
				public Vector2 anchoredMax;
			}
		}

		[SerializeField ]
		private Transform targetTransform;

		[SerializeField ]
		private TransformProperties[] transformPropertieses;

		private void Awake ()
		{
			if (this.targetTransform == null) {
				this.targetTransform = GetComponent<Transform> ();
			}
		}


		public void ApplyWorldPosition (Vector3 destination)
		{
			this.targetTransform.position = destination;
		}

		public void ApplyLookAt (Vector3 destination)
		{
			// Only x and y of the direction feed the angle, so the turn is about z alone;
			// subtracting 90 makes local +Y face the destination, e.g. a destination straight to
			// the right gives diff (1,0), atan2 0°, rotation z -90°.
			Vector3 diff = destination - this.targetTransform.position;
			diff.Normalize ();

			float rotate_z = Mathf.Atan2 (diff.y, diff.x) * Mathf.Rad2Deg;
			this.targetTransform.rotation = Quaternion.Euler (0F, 0F, rotate_z - 90F);
		}

		public void ResetLocalPosition ()
		{
			this.targetTransform.localPosition = Vector3.zero;
		}

		public void ApplyLocalXPos (float value)
		{
			this.targetTransform.localPosition = new Vector3 (value, this.targetTransform.localPosition.y, this.targetTransform.localPosition.z);
		}

		public void ApplyLocalYPos (float value)
		{
			this.targetTransform.localPosition = new Vector3 (this.targetTransform.localPosition.x, value, this.targetTransform.localPosition.z);
		}

		public void ApplyYEuler (float yEuler)
		{
			this.targetTransform.localEulerAngles = new Vector3 (this.targetTransform.localEulerAngles.x, yEuler, this.targetTransform.localEulerAngles.z);
		}

		public void ApplyEuler (float zEuler)
		{
			this.targetTransform.localEulerAngles = new Vector3 (this.targetTransform.localEulerAngles.x, this.targetTransform.localEulerAngles.y, zEuler);
		}

		public void ApplyLocalScale (float value)
		{
			// Sets all three axes to the same value, so any earlier per-axis scale from the two
			// methods below is overwritten.
			this.targetTransform.localScale = new Vector3 (value, value, value);
		}

		public void ApplyLocalXScale (float value)
		{
			this.targetTransform.localScale = new Vector3 (value, this.targetTransform.localScale.y, this.targetTransform.localScale.z);
		}

		public void ApplyLocalYScale (float value)
		{
			this.targetTransform.localScale = new Vector3 (this.targetTransform.localScale.x, value, this.targetTransform.localScale.z);
		}

		public void ExecuteProperties (string key)
		{
			// Linear search by key: the first match is applied and the loop stops, so later
			// entries with the same key are never used, and an unknown key changes nothing.
			for (int i = 0; i < this.transformPropertieses.Length; i++) {
				if (this.transformPropertieses [i].key == key) {
					TransformProperties	tp = this.transformPropertieses [i];
					if (tp.useAnchored) {
						// This branch needs a RectTransform on the target; here size becomes
						// sizeDelta, whereas the other branch writes size into localScale.
						RectTransform	rectTransform = this.targetTransform.GetComponent<RectTransform> ();
						rectTransform.anchoredPosition = tp.localPosition;
						rectTransform.sizeDelta = tp.size;

						// Anchors are replaced only when the nested settings exist and are
						// enabled; otherwise the current anchors stay.
						if (tp.anchoredProperties != null)
							if (tp.anchoredProperties.enabled) {
								rectTransform.anchorMin = tp.anchoredProperties.anchoredMin;
								rectTransform.anchorMax = tp.anchoredProperties.anchoredMax;
							}
					} else {
						this.targetTransform.localScale = tp.size;
						this.targetTransform.localPosition = tp.localPosition;
					}
					// Rotation is applied in both branches, after position and size.
					this.targetTransform.localEulerAngles = tp.euler;
					break;
				}
			}
		}
	}



}
