/*
 * Runs the About pop-up: a set of content pages flipped with previous and next buttons, a version
 * line, and a hidden disk cache label revealed by repeated taps. It builds on PopUpMonoBehaviour,
 * starting hidden through SetViewClickable(false). Through LanguageManager registration it also
 * receives ChangeLanguage calls, which swap fonts and texts by locale index. Paging shrinks the
 * current page to zero, and the tween's completion grows the new page. aboutContentPage is
 * advanced before that tween ends, so ShowAboutDetails reads the new index.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.Lobby
{
    public class LobbyAbout : PopUpMonoBehaviour, ILanguageManager
    {

        [Header("About Pop Up")]
        public Button nextButton;
        public Button preButton;
        public Text versionNumberTxt;
        public GameObject[] aboutContent;

        /// <summary>
        /// Kept fully transparent rather than inactive; it turns white on the tenth tap and goes
        /// transparent again on every page change.
        /// </summary>
        [SerializeField] private Text secretDiskCacheInfo;

        [SerializeField] private Button secretDiskCacheButton;


        /// <summary>
        /// Tap counter kept modulo 10; after a reveal it sits at 0, so another reveal needs ten
        /// more taps.
        /// </summary>
        [ReadOnly]
        private int secretClickCount;

        [Header("Font Type")]
        public Font[] fontType;

        private NewLobbyAudioManager audioManager;

        /// <summary>
        /// Index of the page in view, starting at 0 and wrapped to stay within aboutContent.
        /// </summary>
        private int aboutContentPage;

        private void Awake()
        {
            // A NewLobbyAudioManager must exist in the scene, since AboutButtonClicked plays
            // through it directly.
            audioManager = FindObjectOfType<NewLobbyAudioManager>();
        }

        protected override void Start()
        {
            // base.Start must run first, because it fetches the CanvasGroup that SetViewClickable
            // writes to.
            base.Start();
            LanguageManager.Register(this);

            SetViewClickable(false);
            secretDiskCacheInfo.color = new Color(0f, 0f, 0f, 0f);

            preButton.onClick.AddListener(() => AboutButtonClicked(-1));
            nextButton.onClick.AddListener(() => AboutButtonClicked(1));

            // Every page but the first starts scaled to zero, matching the initial index of 0.
            for (int i = 1; i < aboutContent.Length; i++)
            {
                aboutContent[i].transform.localScale = new Vector3(0f, 0f, 0f);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Bound here and removed in OnDisable, so re-enabling the object does not stack
            // duplicate handlers.
            secretDiskCacheButton.onClick.AddListener(SecretButtonTriggerDiskCacheInfo);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            secretDiskCacheButton.onClick.RemoveListener(SecretButtonTriggerDiskCacheInfo);
        }

        private void AboutButtonClicked(int direction)
        {
            audioManager.PlaySfx(audioManager.generalClick);
            // This shrinks the page that is current now; its completion callback fires after the
            // index below has changed, so ShowAboutDetails grows the new page.
            LeanTween.scale(aboutContent[aboutContentPage], new Vector3(0f, 0f, 0f), 0.1f).setEase(LeanTweenType.easeOutBounce).setOnComplete(ShowAboutDetails);
            aboutContentPage += direction;
            // Wrap example with 5 pages: previous from 0 gives -1, which becomes 4; next from 4
            // gives 5, which becomes 0.
            if (aboutContentPage < 0) {
                aboutContentPage = aboutContent.Length - 1;
            } else if (aboutContentPage > aboutContent.Length - 1) {
                aboutContentPage = 0;
            }
        }

        public void ShowAboutDetails()
        {
            LeanTween.scale(aboutContent[aboutContentPage], new Vector3(1f, 1f, 1f), 0.1f).setEase(LeanTweenType.easeOutBounce);
            secretDiskCacheInfo.color = new Color(0f, 0f, 0f, 0f);
        }

        public void ChangeLanguage(LanguageData data)
        {
            // localeCodeId indexes fontType directly, so fontType needs an entry for every locale
            // id in use.
            int index = data.localeCodeId;

            if (versionNumberTxt != null)
            {
                versionNumberTxt.font = fontType[index];
                string envText = "";
                if (Shell.Data.Configuration.Instance.CurrentEnvironment != Shell.Data.Environment.PROD)
                {
                    envText = " (" + Shell.Data.Configuration.Instance.CurrentEnvironment + ")";
                }
                // 1065 + envText is string concatenation: "1065" in PROD, otherwise 1065 followed
                // by the environment name in parentheses. This fills the second placeholder of
                // titleVersionCode, after the version.
                versionNumberTxt.text = string.Format(data.titleVersionCode, "4.0", 1065 + envText);
            }

            // Pages 0 to 4 are filled by fixed index, so aboutContent needs at least five entries,
            // each carrying a Text component.
            if (aboutContent[0] != null)
            {
                aboutContent[0].GetComponent<Text>().font = fontType[index];
                aboutContent[0].GetComponent<Text>().text = data.titleTextTnC1;
            }
            if (aboutContent[1] != null)
            {
                aboutContent[1].GetComponent<Text>().font = fontType[index];
                aboutContent[1].GetComponent<Text>().text = data.titleTextTnC2;
            }
            if (aboutContent[2] != null)
            {
                aboutContent[2].GetComponent<Text>().font = fontType[index];
                aboutContent[2].GetComponent<Text>().text = data.titleTextTnC3;
            }
            if (aboutContent[3] != null)
            {
                aboutContent[3].GetComponent<Text>().font = fontType[index];
                aboutContent[3].GetComponent<Text>().text = data.titleTextTnC4;
            }
            if (aboutContent[4] != null)
            {
                aboutContent[4].GetComponent<Text>().font = fontType[index];
                aboutContent[4].GetComponent<Text>().text = data.titleTextTnC5;
            }
            if (nextButton != null)
            {
                // Each button's caption is the Text on its first child.
                nextButton.transform.GetChild(0).GetComponent<Text>().font = fontType[index];
                nextButton.transform.GetChild(0).GetComponent<Text>().text = data.titleNextBtn;
            }
            if (preButton != null)
            {
                preButton.transform.GetChild(0).GetComponent<Text>().font = fontType[index];
                preButton.transform.GetChild(0).GetComponent<Text>().text = data.titlePreviousBtn;
            }
        }

        private void SecretButtonTriggerDiskCacheInfo()
        {
            // The count runs 1 to 9 and then wraps to 0: taps 7, 8 and 9 log the countdown, and
            // the tenth tap reveals the label.
            secretClickCount = (secretClickCount + 1) % 10;
            if (10 - secretClickCount == 3) Debug.Log("You're 3 steps away");
            if (10 - secretClickCount == 2) Debug.Log("You're 2 steps away");
            if (10 - secretClickCount == 1) Debug.Log("You're 1 steps away");
            if (secretClickCount == 0)
            {
                Debug.Log("display disk cache info");
                secretDiskCacheInfo.color = Color.white;
            }

        }

    }

}
