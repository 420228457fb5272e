/*
 * Base for components that show a web page. Awake records whether the lobby manager singleton
 * exists, and Start takes the page URL from it or from the inspector test URL, then hands it to
 * the subclass's LoadPage. The protected methods forward page actions such as navigation, language
 * and volume to the manager, and ShowError fills the inspector log popup.
 */
using UnityEngine;
using UnityEngine.UI;
using BriveMex;
using Integrate;
using Shell.Stucture;
using Shell;

namespace BriveMex
{
    public abstract class BaseHtmlController : MonoBehaviour
	{
        #region Inspector Methods

        [HeaderAttribute("Supporting Objects")]
        [SerializeField] string testUrl = "http://www.google.com";
        [HeaderAttribute("Log/PopUp")]
        [SerializeField] GameObject logObject;
        [SerializeField] Text message;

        #endregion

        #region System Methods

        string htmlGameUrl = string.Empty;
        HTMLType currentHTMLType = HTMLType.Game;

        /// <summary>
        /// Subclasses load the given URL; Start is the caller and passes htmlGameUrl.
        /// </summary>
        protected abstract void LoadPage(string targetURL = null);

        bool isFromLobby;

        void Awake()
        {
            // Checked in Awake so Start knows whether it runs under the lobby manager or
            // standalone with testUrl.
            isFromLobby = AdaptiveGameManager.IsAlive;
        }

        protected virtual void Start()
        {
            if (isFromLobby)
            {
                // Only HTMLType.Game sets a URL; any other type leaves htmlGameUrl empty before
                // LoadPage.
                switch (currentHTMLType)
                {
                    case HTMLType.Game:
                        {
                            htmlGameUrl = AdaptiveGameManager.Instance.LoginHtmlUrl;
                            break;
                        }
                }
            }
            else
            {
                htmlGameUrl = testUrl;
            }

            LoadPage(htmlGameUrl);
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnLoadComplete()
        {
            // Hides the shared loading overlay; overrides should call base to keep that.
            LoadingController.Instance.HideLoading();
        }

        #endregion

        #region External Calls

        protected virtual void BackLobby()
        {
            AdaptiveGameManager.Instance.BackToLobby();
        }

        protected virtual void BackToPreviousScene()
        {
            // Previous-scene and login navigation both end in the lobby scene, like BackLobby.
            AdaptiveGameManager.Instance.BackToLobby();
        }

        protected virtual void BackLogin()
        {
            AdaptiveGameManager.Instance.BackToLobby();
        }

        protected virtual void ChangeLanguage(string _code)
        {
            AdaptiveGameManager.Instance.ChangeLanguageWithLocaleID(_code);
        }

        protected virtual void SetBGMVolume(float volume)
        {
            // The manager treats volume as on/off: any value above zero turns music on.
            AdaptiveGameManager.Instance.SetMusicVolume(volume);
        }

        protected virtual void SetSFXVolume(float volume)
        {
            AdaptiveGameManager.Instance.SetSfxVolume(volume);
        }

        #endregion

        #region Helpers

        protected void ShowError( string errorMessage )
        {
            // Needs message and logObject assigned in the inspector.
            message.text = errorMessage;
            logObject.SetActive( true );
        }

        #endregion
    }
}
