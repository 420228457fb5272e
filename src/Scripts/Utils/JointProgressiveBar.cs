/*
 * Animates a RectTransform's width from one joint mark to the next. Awake picks the full width
 * (maxWidth if nonzero, else the object's starting width), turns each joint ratio into a width
 * mark and collapses the bar to zero. Each ToNextJoint starts an Update-driven curve lerp from the
 * previous joint's mark to the next one. When the lerp ends, the state reporter receives
 * "MovedToJoint" plus the target index.
 */
using System;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils{
	public class JointProgressiveBar : MonoBehaviour
	{
		[Serializable]
		public class JointProperties
		{
			public float ratio;
			[HideInInspector]
			public float lengthMark;
		}

		[SerializeField ]
		private RectTransform progressObject;
		[SerializeField]
		private JointProperties[] jointPropertieses;
		[SerializeField ]
		private AnimationCurve lerpCurve;
		[SerializeField ]
		private float lerpDuration;
		[SerializeField ]
		private float maxWidth;
		[SerializeField ]
		private GenericUnityEventTriggerHandler stateReporter;

		private int baseJointIndex;
		private int targetedJointIndex;
		private float progressObjectWidth;

		private bool movingJoint;
		private float movingJointCounter;

		private void Awake ()
		{
			if (this.maxWidth != 0F) {
				this.progressObjectWidth = this.maxWidth;
			} else {
				this.progressObjectWidth = this.progressObject.sizeDelta.x;
			}

			// Joints must be initialised after the width is chosen, because their marks are
			// derived from it.
			InitJoints ();
			ResetJoins ();
		}

		public void ResetJoins ()
		{
			this.progressObject.sizeDelta = new Vector3 (0F, this.progressObject.sizeDelta.y);
			// Only the target index is cleared here; the base index is recomputed by the next
			// ToNextJoint.
			this.targetedJointIndex = 0;
		}

		public void ToNextJoint ()
		{
			// The first call moves from joint 0 to joint 1, so joint 0's mark is the starting
			// width. Past the last joint, the target becomes the full width. With width 400 and
			// ratios 0 and 0.5, the marks are 0 and 200: the first call goes 0→200 and the second
			// goes 200→400.
			this.targetedJointIndex += 1;
			this.baseJointIndex = this.targetedJointIndex - 1;
			this.movingJoint = true;
			this.movingJointCounter = 0F;
		}

		private void Update ()
		{
			if (this.movingJoint) {

				// The counter can overshoot the duration on its last step. The completion report
				// comes on the following frame, once the counter is no longer below the duration.
				if (this.movingJointCounter < this.lerpDuration) {
					this.movingJointCounter += Time.deltaTime;
					float ratio = this.movingJointCounter / this.lerpDuration;

					float baseV = this.jointPropertieses [this.baseJointIndex].lengthMark;
					float targetedV = this.targetedJointIndex >= this.jointPropertieses.Length ? this.progressObjectWidth : this.jointPropertieses [this.targetedJointIndex].lengthMark;
					float movedV = baseV + ((targetedV - baseV) * this.lerpCurve.Evaluate (ratio));

					this.progressObject.sizeDelta = new Vector2 (movedV, this.progressObject.sizeDelta.y);


				} else {
					this.movingJoint = false;
					this.stateReporter.TriggerEvent ("MovedToJoint" + this.targetedJointIndex );
				}
			}
		}

		public void InitJoints ()
		{
			for (int i = 0; i < this.jointPropertieses.Length; i++) {
				// Marks scale with the stored width, so this must run again if that width changes.
				this.jointPropertieses [i].lengthMark = this.progressObjectWidth * this.jointPropertieses [i].ratio;
			}
		}
	}

}
