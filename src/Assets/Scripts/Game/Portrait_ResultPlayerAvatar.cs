/*
 * Shows exactly one of three avatar panels: dealer, default placeholder or loaded texture. A
 * non-dealer with a texture shows the loaded panel, and a null texture falls back to the
 * placeholder.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
	public class Portrait_ResultPlayerAvatar : MonoBehaviour
	{
		[SerializeField]
		private GameObject dealerAvatarContent;

		[SerializeField]
		private GameObject defaultAvatarContent;

		[SerializeField]
		private GameObject loadAvatarContent;

		[SerializeField]
		private RawImage loadAvatarObj;

		public void InsertPlayerInfo(bool isDealer, Texture avatarTex)
		{
			if (isDealer)
			{
				dealerAvatarContent.SetActive(value: true);
				defaultAvatarContent.SetActive(value: false);
				loadAvatarContent.SetActive(value: false);
			}
			else
			{
				dealerAvatarContent.SetActive(value: false);
				defaultAvatarContent.SetActive(value: true);
				loadAvatarContent.SetActive(value: false);
				// The placeholder is switched on first, so it stays visible when no texture is
				// given.
				if (avatarTex != null)
				{
					defaultAvatarContent.SetActive(value: false);
					loadAvatarContent.SetActive(value: true);
					loadAvatarObj.texture = avatarTex;
				}
			}
		}
	}
}
