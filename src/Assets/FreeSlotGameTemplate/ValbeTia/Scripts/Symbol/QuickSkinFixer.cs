/*
 * Edit-mode helpers that reach every SymbolManager in the scene to swap or read the tk2d animation
 * library on each symbol's tk2dSpriteAnimator or rescale its sprite. They also move the sprites
 * under a chosen GameObject from one tk2d sprite collection to another, matching by sprite name.
 * The animator field is scratch state that each loop reassigns per symbol. ChangeSpriteCollection
 * records objects it could not move in errorGameObject, and SwitchSpriteCollection swaps the two
 * collection fields so a second run moves the sprites back.
 */
namespace ValbeTia.Utils
{
	using System.Collections.Generic;
	using UnityEngine;
	using ValbeTia.SlotMachine;

	[ExecuteInEditMode]
	public class QuickSkinFixer : MonoBehaviour
	{
		public float symbolScale = 1;
		public tk2dSpriteAnimation spriteAnimation;
		public string defaultSpriteName = "1";
		public float symbolDistanceY = 0;

		public bool repositionToggle = false;

		//For Sprite Change
		public GameObject targetGO;
		public tk2dSpriteCollectionData originalSpriteCollection;
		public tk2dSpriteCollectionData newSpriteCollection;

		// tk2d sprite animator
		private tk2dSpriteAnimator animator;

		[SerializeField]
		public List<GameObject> errorGameObject;
		public void ChangeSymbol()
		{
			int defaultSpriteIndex;

			// Change to default sprite
			if (spriteAnimation.GetClipByName(defaultSpriteName) != null)
			{
				defaultSpriteIndex = spriteAnimation.GetClipByName(defaultSpriteName).frames[0].spriteId;
			}
			else
			{
				// The fallback reads the default clip of whatever animator the last loop over
				// symbols left in the field.
				defaultSpriteIndex = animator.Library.clips[animator.DefaultClipId].frames[0].spriteId;
				Debug.LogError("Sprite name not found : " + defaultSpriteName);
			}

			foreach (SymbolManager symbol in FindObjectsOfType<SymbolManager>())
			{
				animator = symbol.GetSymbolObject().GetComponent<tk2dSpriteAnimator>();
				if (animator != null)
				{
					// The collection comes from the new library's default clip, and the sprite id
					// is the defaultSpriteIndex worked out once above, so every symbol shows the
					// same sprite.
					animator.Library = spriteAnimation;
					// We had to set sprite to default sprite index
					animator.Sprite.SetSprite(animator.Library.clips[animator.DefaultClipId].frames[0].spriteCollection, defaultSpriteIndex);
				}
			}
		}

		/// <summary>
		/// Returns the library of the first symbol found that has a tk2dSpriteAnimator, or null if
		/// none has one.
		/// </summary>
		public tk2dSpriteAnimation GetCurrentSymbolAnimation()
		{
			// Get symbol animation
			foreach (SymbolManager symbol in FindObjectsOfType<SymbolManager>())
			{
				animator = symbol.GetSymbolObject().GetComponent<tk2dSpriteAnimator>();

				if (animator != null)
				{
					return animator.Library;
				}
			}

			return null;
		}

		/// <summary>
		/// Scales uniformly, so symbolScale 2 gives (2, 2, 2).
		/// </summary>
		public void ScaleSymbol()
		{
			foreach (SymbolManager symbol in FindObjectsOfType<SymbolManager>())
			{
				animator = symbol.GetSymbolObject().GetComponent<tk2dSpriteAnimator>();

				if (animator != null)
				{
					animator.Sprite.scale = Vector3.one * symbolScale;
				}
			}
		}

		public void ChangeSpriteCollection(GameObject bottomBar)
		{
			if (targetGO == null || originalSpriteCollection == null || newSpriteCollection == null)
			{
				Debug.LogError("Target Game Object, original sprite collection, and new  sprite collection cannot be null");

				return;
			}

			tk2dSprite tk2dsprite = null;

			string thisSpriteName = "";
			// Reset on each call, so it lists only the failures of the latest run.
			errorGameObject = new List<GameObject>();
			List<GameObject> allChildren = GetChildRecursively(targetGO);

			// The target itself is converted along with its descendants.
			allChildren.Add(targetGO);

			foreach (GameObject child in allChildren)
			{
				tk2dsprite = child.GetComponent<tk2dSprite>();

				if (tk2dsprite != null && tk2dsprite.Collection == originalSpriteCollection)
				{
					thisSpriteName = tk2dsprite.CurrentSprite.name;
					tk2dsprite.Collection = newSpriteCollection;

					// If the new collection has no sprite with this name, the sprite goes back to
					// the original collection and the object is listed in errorGameObject.
					if (!tk2dsprite.SetSprite(thisSpriteName))
					{
						tk2dsprite.Collection = originalSpriteCollection;
						tk2dsprite.SetSprite(thisSpriteName);
						errorGameObject.Add(child);
					}
				}
			}
		}

		public void SwitchSpriteCollection()
		{
			tk2dSpriteCollectionData tmp = newSpriteCollection;

			newSpriteCollection = originalSpriteCollection;
			originalSpriteCollection = tmp;
		}

		/// <summary>
		/// Depth-first: each child is followed directly by its own descendants, and a child with no
		/// children adds an empty list.
		/// </summary>
		private List<GameObject> GetChildRecursively(GameObject target)
		{
			List<GameObject> arrObj = new List<GameObject>();

			for (int i = 0; i < target.transform.childCount; i++)
			{
				arrObj.Add(target.transform.GetChild(i).gameObject);

				if (target.transform.childCount > 0)
				{
					arrObj.AddRange(GetChildRecursively(target.transform.GetChild(i).gameObject));
				}
			}

			return arrObj;
		}
	}
}
