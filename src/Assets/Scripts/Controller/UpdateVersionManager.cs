/*
 * Runs an app-update popup. ShowUpdatePopup stores the url and new version number, fills in the
 * localized texts and tweens the popup to the origin. Clicking the update button switches the
 * popup into a downloading state: the button is hidden, the indicator group is shown and two
 * indicator objects spin without end. Start registers the component with LanguageManager so its
 * texts follow language changes. The click listener is added in OnEnable and removed in OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Controller
{
    public class UpdateVersionManager : MonoBehaviour, ILanguageManager
    {
        [SerializeField]
        GameObject updateButton;
        Button updateBtn;
        string updateURL;
        /// <summary>
        /// This stays at -1 until ShowUpdatePopup supplies a value, and it is the number formatted
        /// into the title description.
        /// </summary>
        int newVersionInfo = -1;
        [SerializeField]
        GameObject titleUpdateDescription;

        [SerializeField]
        GameObject buttonText;
        [SerializeField]
        GameObject background;

        [SerializeField][Header("Indicator")]
        GameObject indicatorsParentObject;
        [SerializeField]
        GameObject animationObj;
        [SerializeField]
        GameObject animationObj2;
        [SerializeField]
        GameObject percentage;

        bool hasPreparedToDownloadAndroid = false;
        bool hasDisplayedDownloadCompleted = false;

        void Awake()
        {
            indicatorsParentObject.SetActive(false);
            updateButton.SetActive(true);

            // The button is cached here because OnEnable, which Unity runs after Awake, attaches
            // the click listener to it.
            updateBtn = updateButton.GetComponent<Button>();
        }

        void Start()
        {
            LanguageManager.Register(this);
        }

        void AndroidOnlyFixedUpdateFunction()
        {
        }

        void FixedUpdate()
        {
            AndroidOnlyFixedUpdateFunction();
        }

        private void OnEnable()
        {
            updateBtn.onClick.AddListener(OpenUpdate);
        }

        private void OnDisable()
        {
            updateBtn.onClick.RemoveListener(OpenUpdate);
        }

        void PreparingAndroidDownloadingState()
        {
            // This overwrites the title with the updating text, but a later ChangeLanguage call
            // would put the update description back.
            titleUpdateDescription.GetComponent<Text>().text = LanguageManager.CurrentLocaleData().appUpdating;
            updateButton.SetActive(false);
            indicatorsParentObject.SetActive(true);

            // setRepeat(-1) loops the tween indefinitely. Using forward and back axes makes the
            // two objects turn in opposite directions, one full turn per second.
            LeanTween.rotateAround(animationObj, Vector3.forward, 360f, 1f).setRepeat(-1);
            LeanTween.rotateAround(animationObj2, Vector3.back, 360f, 1f).setRepeat(-1);
        }

        public void ShowUpdatePopup(string url, int newVersionInfo = -1)
        {
            this.newVersionInfo = newVersionInfo;

            updateURL = url;

            // ChangeLanguage is called here so the version number just stored is formatted into
            // the title.
            ChangeLanguage(LanguageManager.CurrentLocaleData());

            LeanTween.move(gameObject, Vector3.zero, 0.3f).setEase(LeanTweenType.easeOutBack);
        }

        private void OpenUpdate()
        {
            Debug.Log("Click to update the APP.");

            hasPreparedToDownloadAndroid = true;
            PreparingAndroidDownloadingState();
        }

        public void ChangeLanguage(LanguageData manager)
        {
            if(titleUpdateDescription != null)
            {
                // The localized description acts as a format string, so any {0} in it receives
                // newVersionInfo. For example, 12 becomes "12", and -1 appears if no version was
                // given.
                titleUpdateDescription.GetComponent<Text>().text = string.Format(manager.titleUpdateDescription, newVersionInfo);
            }
            if(buttonText != null)
            {
                buttonText.GetComponent<Text>().text = manager.titleUpdate;
            }
        }
    }
}
