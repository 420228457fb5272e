/*
 * Builds one hidden LineRenderer for each winning line of each reel set, tracing the line through
 * the positions of its symbol objects. ExecuteInitiateLine sizes the result by the highest
 * reelSetIndex and copies the prefab under this object. It converts every point into this object's
 * local space and flattens it onto one z plane. It can then add fixed head and tail points and a
 * colour, both looked up by lineIndex in the serialized arrays.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Line
{
	// Generate Line by specific Gameobject.
    public class PrefabLinePresentInitiator : LineRendererPresentInitiator {
		/// <summary>
		/// Template copied once per win line; a copy keeps the prefab's own colour when lineColors
		/// has no entry for its line.
		/// </summary>
		[SerializeField]
		private LineRenderer linePrefab;
		
		/// <summary>
		/// Extra anchor points for one line, picked by lineIndex: heads go before the symbol points
		/// and tails go after them, both in array order.
		/// </summary>
		[System.Serializable]
		public class HeadTailReference
		{
			public Transform[] heads;
			public Transform[] tails;
		}

		[SerializeField]
		private HeadTailReference[] headTailReferences;

		/// <summary>
		/// Every point's z is replaced by minus this value in local space, so the default of 1
		/// gives z = -1 for all points.
		/// </summary>
		[SerializeField]
		private int lineSortZPos = 1;

		[SerializeField]
		private Color[] lineColors;

		public override List<LineRenderer>[] ExecuteInitiateLine(LineResultPresentExecutor.LinePresentProperties presentProperties)
		{
			// Despite its name, this holds the largest reelSetIndex, not a count. The result gets
			// one more slot than it, so indexes 0 and 2 give three slots. With no entries it stays
			// 0 and one slot is made.
			int maxReelCount = 0;
			for (int i = 0; i < presentProperties.winLineShowPropertiesSet.Length; i++)
			{
				if (presentProperties.winLineShowPropertiesSet[i].reelSetIndex > maxReelCount)
				{
					maxReelCount = presentProperties.winLineShowPropertiesSet[i].reelSetIndex;
				}
			}

			#region 선 생성

			var generatedRendererses = new List<LineRenderer>[maxReelCount + 1];
			for (int reelSetIndex = 0; reelSetIndex < generatedRendererses.Length; reelSetIndex++)
			{
				var generatedRenderers = new List<LineRenderer>();
				var propertiesSet = presentProperties.GetLinePropertiesSet(reelSetIndex);
				// A reel set with no line data still gets an empty list, so every slot of the
				// returned array is non-null.
				if (propertiesSet == null)
				{
					generatedRendererses[reelSetIndex] = generatedRenderers;
					continue;
				}

				for (int i = 0; i < propertiesSet.properties.Length; i++)
				{
					var generatedRenderer = Instantiate<LineRenderer>(linePrefab).GetComponent<LineRenderer>();
					// The points are computed relative to this transform by GetRelativePos, so the
					// copy is placed at this object's origin with unit scale.
					generatedRenderer.transform.SetParent(this.transform);
					generatedRenderer.transform.localPosition = Vector3.zero;
					generatedRenderer.transform.localScale = Vector3.one;
					var winShowProperties = presentProperties.GetWinLineShowPropertiesSet(reelSetIndex).properties[i];

					List<Vector3> positions = new List<Vector3>();

					for (int j = 0; j < propertiesSet.properties[i].pointObjects.Length; j++)
					{
						var pos = GetRelativePos(propertiesSet.properties[i].pointObjects[j].symbolObject.transform.position);
						pos = OffsetPos(pos);
						positions.Add(pos);
					}

					// 라인 연출 보정
					if (headTailReferences != null && headTailReferences.Length > winShowProperties.lineIndex)
					{
						var lineReference = headTailReferences[winShowProperties.lineIndex];
						// Heads are walked backwards while inserting at index 0, which keeps them
						// in array order: heads [A, B] before points [P1, P2] give A, B, P1, P2.
						for (int j = lineReference.heads.Length - 1; j >= 0; j--)
						{
							positions.Insert(0, OffsetPos(GetRelativePos(lineReference.heads[j].position)));
						}

						for (int j = 0; j < lineReference.tails.Length; j++)
						{
							positions.Add(OffsetPos(GetRelativePos(lineReference.tails[j].position)));
						}
					}

					generatedRenderer.positionCount = positions.Count;
					generatedRenderer.SetPositions(positions.ToArray());
					// Lines start inactive; nothing in this method turns them on.
					generatedRenderer.gameObject.SetActive(false);
					ApplyColor(generatedRenderer, winShowProperties.lineIndex);
					generatedRenderers.Add(generatedRenderer);
				}

				generatedRendererses[reelSetIndex] = generatedRenderers;
			} 
			#endregion

			return generatedRendererses;
		}
		
		private Vector3 GetRelativePos(Vector3 worldPos)
		{
			return transform.InverseTransformPoint(worldPos);
		}

		private Vector3 OffsetPos(Vector3 relativePos)
		{
			return new Vector3(relativePos.x, relativePos.y, -lineSortZPos);
		}

		private void ApplyColor(LineRenderer generatedRenderer, int lineIndex)
		{
			// With no colour for this lineIndex the renderer is left as copied from the prefab.
			if (lineColors == null || lineIndex >= lineColors.Length)
			{
				return;
			}

			var color = lineColors[lineIndex];
			generatedRenderer.startColor = color;
			generatedRenderer.endColor = color;
		}
	}
}
