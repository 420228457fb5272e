/*
 * Maps error categories to server error codes, a panel layout and localized text, and shows a
 * prompt panel when an error is raised by category or by raw code. Setup must run first: it stores
 * the two general callbacks, builds the category table, fills every entry's text for the current
 * locale, and refills it on each locale update. FireError and HandleUnExpectedErrorCode resolve an
 * entry and pass it to CallPanel. CallPanel fires the entry's trigger action, then either runs its
 * first callback or spawns a panel. When that panel closes, PanelHided destroys it and runs the
 * callback for the pressed button.
 */
using System.Collections.Generic;
using UnityEngine;
using BriveMex.Language;

namespace ValbeTia.SlotMachine.UnityUI.ErrorMessage
{
    public class ErrorMessageController : MonoBehaviour, ILocaleUpdated
    {
        /// <summary>
        /// Serialized text table resolved in two levels, first by error category and then by
        /// locale. A category with no entry falls back to fallbackProperties for the same locale. A
        /// category that has an entry but lacks the locale falls back to that entry's
        /// fallbackLocale text. Anything still unresolved yields an empty string.
        /// </summary>
        [System.Serializable]
        public class LanguageTextReference
        {
            [System.Serializable]
            public class Properties
            {
                public ErrorMessageType errorType;
                public LanguageProperties[] languageProperties;

                /// <summary>
                /// Returns the title for targetLocale, else the one for fallbackLocale, else an
                /// empty string; when the target locale is missing but EN is the fallback and
                /// listed, the EN title comes back.
                /// </summary>
                public string GetTitleString(LocaleType targetLocale, LocaleType fallbackLocale)
                {
                    var languageProperties = GetLanguageProperties(targetLocale, fallbackLocale);
                    if (languageProperties == null)
                        return "";
                    else
                        return languageProperties.titleString;
                }

                public string GetDescriptionString(LocaleType targetLocale, LocaleType fallbackLocale)
                {
                    var languageProperties = GetLanguageProperties(targetLocale, fallbackLocale);
                    if (languageProperties == null)
                        return "";
                    else
                        return languageProperties.descriptionString;
                }

                /// <summary>
                /// The target locale is tried first so an exact match wins over the fallback; null
                /// comes back only when neither locale is listed.
                /// </summary>
                private LanguageProperties GetLanguageProperties(LocaleType targetLocale, LocaleType fallbackLocale)
                {
                    var properties = GetLanguageProperties(targetLocale);
                    if (properties != null)
                        return properties;

                    properties = GetLanguageProperties(fallbackLocale);
                    if (properties != null)
                        return properties;

                    return null;
                }

                /// <summary>
                /// Linear scan that returns the first entry with a matching locale, so if a locale
                /// is listed twice the earlier entry is used.
                /// </summary>
                private LanguageProperties GetLanguageProperties(LocaleType targetLocale)
                {
                    for (int i = 0; i < languageProperties.Length; i++)
                    {
                        if (languageProperties[i].locale == targetLocale)
                            return languageProperties[i];
                    }
                    return null;
                }
            }

            [System.Serializable]
            public class LanguageProperties
            {
                public LocaleType locale;
                public string titleString;
                public string descriptionString;
            }

            /// <summary>
            /// One entry per error category; lookup takes the first match in array order.
            /// </summary>
            public Properties[] errorTypePropertieses;

            /// <summary>
            /// Used only when a category has no entry in errorTypePropertieses, and searched by the
            /// requested locale alone, without retrying fallbackLocale.
            /// </summary>
            public LanguageProperties[] fallbackProperties;

            /// <summary>
            /// Second choice inside a category's own entry when the requested locale is missing
            /// there.
            /// </summary>
            public LocaleType fallbackLocale;

            public string GetTitleString(ErrorMessageType errorType, LocaleType locale)
            {
                var properties = GetProperties(errorType);
                // A category with no entry of its own takes the generic text for the requested
                // locale.
                if (properties == null)
                {
                    var fallBackProperties = GetFallbackProperties(locale);
                    if (fallBackProperties != null)
                        return fallBackProperties.titleString;
                    else
                        return "";
                }
                else
                {
                    return properties.GetTitleString(locale, fallbackLocale);
                }
            }

            public string GetDescriptionString(ErrorMessageType errorType, LocaleType locale)
            {
                var properties = GetProperties(errorType);
                if (properties == null)
                {
                    var fallBackProperties = GetFallbackProperties(locale);
                    if (fallBackProperties != null)
                        return fallBackProperties.descriptionString;
                    else
                        return "";
                } else
                {
                    return properties.GetDescriptionString(locale, fallbackLocale);
                }

            }

            private Properties GetProperties(ErrorMessageType errorType)
            {
                for (int i = 0; i < errorTypePropertieses.Length; i++)
                {
                    if (errorTypePropertieses[i].errorType == errorType)
                        return errorTypePropertieses[i];
                }
                return null;
            }

            private LanguageProperties GetFallbackProperties(LocaleType locale)
            {
                for (int i = 0; i < fallbackProperties.Length; i++)
                {
                    if (fallbackProperties[i].locale == locale)
                        return fallbackProperties[i];
                }
                return null;
            }
        }

        /// <summary>
        /// Runtime record per error category. It holds the codes the category answers to, the
        /// localized text filled in by ChangeLanguage, the panel layout, the per-button callbacks
        /// and an action fired each time the error is shown. Title and description start as empty
        /// strings so they are set even before any language is applied.
        /// </summary>
        public class ErrorMessageProperties
        {
            public int[] errorCodes;
            public string title = "";
            public string description = "";
            public ErrorMessageLayout layout;
            /// <summary>
            /// Indexed by the button index the panel reports on close; index 0 is also run directly
            /// for Nothing-layout errors.
            /// </summary>
            public System.Action[] callbacks;
            public System.Action onTrigger;

            public ErrorMessageProperties(int[] errorCodes, ErrorMessageLayout layout, System.Action onTrigger)
            {
                this.errorCodes = errorCodes;
                this.layout = layout;
                this.onTrigger = onTrigger;
            }

            /// <summary>
            /// The null check lets an entry carry no trigger action.
            /// </summary>
            public void FireOnTrigger()
            {
                if (onTrigger != null)
                    onTrigger();
            }
        }

        [SerializeField]
        private LanguageTextReference languageTextReference;

        [SerializeField]
        private ErrorMessageType fallbackErrorType;

        [SerializeField]
        private ErrorMessageNode errorMessageNode;

        /// <summary>
        /// Keyed by category. It is built in Setup and is null before that, which is the case
        /// ChangeLanguage checks for.
        /// </summary>
        private Dictionary<ErrorMessageType, ErrorMessageProperties> propertiesDictionary;

        /// <summary>
        /// Categories whose panel is currently open; CallPanel skips a category already listed, so
        /// one category never stacks two panels.
        /// </summary>
        private List<ErrorMessageType> triggeredError;

        private System.Action generalOnTriggerCallback;
        private System.Action generalErrorCallback;

        /// <summary>
        /// While true, CallPanel drops every error without showing it or firing its trigger action;
        /// dropped errors are not queued.
        /// </summary>
        private bool freezeErrorTrigger;

        /// <summary>
        /// Must run before FireError, RegisterErrorHandler or HandleUnExpectedErrorCode, because
        /// those index the dictionary created here.
        /// </summary>
        public void Setup(System.Action generalOnTriggerCallback, System.Action generalErrorCallback)
        {
            this.generalOnTriggerCallback = generalOnTriggerCallback;
            this.generalErrorCallback = generalErrorCallback;

            this.triggeredError = new List<ErrorMessageType>();
            propertiesDictionary = new Dictionary<ErrorMessageType, ErrorMessageProperties>();
            // The general callbacks are stored before this call because each entry copies
            // generalOnTriggerCallback when it is constructed; reversing the order would leave
            // those entries with a null trigger action.
            InitMessageType();

            // With no localization manager the text defaults to EN and this controller is not
            // registered for locale updates.
            if (Integrate.AdaptiveGameManager.mLocalizationManagerHandler != null)
            {
                Integrate.AdaptiveGameManager.mLocalizationManagerHandler.RegisterListener(this);
                ChangeLanguage(Integrate.AdaptiveGameManager.mLocalizationManagerHandler.CurrentLocale);
            }
            else
                ChangeLanguage(LocaleType.EN);
        }

        /// <summary>
        /// Adding a category twice would throw, so each category is added once here. A code may
        /// still belong to more than one category: 40001 is listed for both ForceExitGame and
        /// Tournament_ExitGame. Codes keep their array order so that FireError can pick one by
        /// index.
        /// </summary>
        private void InitMessageType()
        {
            propertiesDictionary.Add(ErrorMessageType.BadRequest, new ErrorMessageProperties(new int[] { 400, 707 }, ErrorMessageLayout.Confirm, generalOnTriggerCallback));
            propertiesDictionary.Add(ErrorMessageType.UnAuthorize, new ErrorMessageProperties(new int[] { 401 }, ErrorMessageLayout.Confirm, generalOnTriggerCallback));
            propertiesDictionary.Add(ErrorMessageType.InvalidBet, new ErrorMessageProperties(new int[] { 40701, 701, 702, 704 }, ErrorMessageLayout.Confirm, generalOnTriggerCallback));
            propertiesDictionary.Add(ErrorMessageType.InsufficientCoin, new ErrorMessageProperties(new int[] { 40703, 703 }, ErrorMessageLayout.Confirm, generalOnTriggerCallback));
            propertiesDictionary.Add(ErrorMessageType.UnsupportedProtocol, new ErrorMessageProperties(new int[] { 505, 506, 507 }, ErrorMessageLayout.Confirm, generalOnTriggerCallback));
            propertiesDictionary.Add(ErrorMessageType.IntervalServerError, new ErrorMessageProperties(new int[] { 500, 502, 705, 706 }, ErrorMessageLayout.Confirm, generalOnTriggerCallback));
            // MultipleRequest gets an empty trigger action and the Nothing layout, so raising it
            // shows no panel and calls neither general callback unless a handler is registered.
            propertiesDictionary.Add(ErrorMessageType.MultipleRequest, new ErrorMessageProperties(new int[] { 708 }, ErrorMessageLayout.Nothing, delegate () { }));
            propertiesDictionary.Add(ErrorMessageType.ForceExitGame, new ErrorMessageProperties(new int[] { 40001 }, ErrorMessageLayout.YesNo, generalOnTriggerCallback));
            propertiesDictionary.Add(ErrorMessageType.ConnectionTimeOut, new ErrorMessageProperties(new int[] { 40004, -1, 0 }, ErrorMessageLayout.Confirm, generalOnTriggerCallback));
            propertiesDictionary.Add(ErrorMessageType.UnknwonError, new ErrorMessageProperties(new int[] { 40005 }, ErrorMessageLayout.Confirm, generalOnTriggerCallback));
            propertiesDictionary.Add(ErrorMessageType.Tournament_InsufficientCoin, new ErrorMessageProperties(new int[] { 40706, 900703 }, ErrorMessageLayout.Confirm, generalOnTriggerCallback));
            propertiesDictionary.Add(ErrorMessageType.Tournament_OutOfCoin, new ErrorMessageProperties(new int[] { 40704 }, ErrorMessageLayout.Confirm, generalOnTriggerCallback));
            propertiesDictionary.Add(ErrorMessageType.Tournament_Ended, new ErrorMessageProperties(new int[] { 105800905, 800905 }, ErrorMessageLayout.Nothing, generalOnTriggerCallback));
            propertiesDictionary.Add(ErrorMessageType.Tournament_ExitGame, new ErrorMessageProperties(new int[] { 40001 }, ErrorMessageLayout.YesNo, generalOnTriggerCallback));
            propertiesDictionary.Add(ErrorMessageType.Tournament_SessionExpired, new ErrorMessageProperties(new int[] { 40021, 800701 }, ErrorMessageLayout.Confirm, generalOnTriggerCallback));
        }

        /// <summary>
        /// Replaces the entry's trigger action and its callbacks array. The callbacks are
        /// positional and are matched against the callbackIndex that PanelHided receives when a
        /// panel closes.
        /// </summary>
        public void RegisterErrorHandler(ErrorMessageType messageType, System.Action onTrigger, params System.Action[] callback)
        {
            if (!propertiesDictionary.ContainsKey(messageType))
                Debug.LogError("Couldnt find matched message type properties for message type : " + messageType + " have you specified it on init function?");

            propertiesDictionary[messageType].onTrigger = onTrigger;
            propertiesDictionary[messageType].callbacks = callback;
        }

        /// <summary>
        /// errorCodeIndex picks which of the category's codes is displayed: FireError(InvalidBet,
        /// 2) shows "702". The default -1, or an index past the end of the list, shows no code.
        /// </summary>
        public void FireError(ErrorMessageType errorType, int errorCodeIndex = -1)
        {
            if (!propertiesDictionary.ContainsKey(errorType))
                Debug.LogError("Couldnt find matched message type properties for message type : " + errorType + " have you specified it on init function?");

            var errorMsgProp = propertiesDictionary[errorType];

            string errorCode = "";
            if (errorCodeIndex != -1)
            {
                if (errorMsgProp.errorCodes != null && errorMsgProp.errorCodes.Length > errorCodeIndex)
                    errorCode = errorMsgProp.errorCodes[errorCodeIndex].ToString();
            }

            CallPanel(errorType, errorCode, errorMsgProp);
            return;
        }

        public void OnLocaleUpdated(LocaleDataAdapter langData)
        {
            // Re-resolves the stored title and description of every category for the new locale.
            ChangeLanguage(langData.GetLocaleType());
        }

        public void SetFreezeErrorTrigger(bool freeze)
        {
            this.freezeErrorTrigger = freeze;
        }

        private void ChangeLanguage(LocaleType localeType)
        {
            if (propertiesDictionary == null)
                return;

            // Visits enum values by casting 0 through count-1, so it reaches every category only
            // when ErrorMessageType values run contiguously from zero; ContainsKey skips values
            // that have no entry.
            var enumLength = System.Enum.GetValues(typeof(ErrorMessageType)).Length;
            for (int i = 0; i < enumLength; i++)
            {
                ErrorMessageType errorType = (ErrorMessageType)i;
                if (propertiesDictionary.ContainsKey(errorType))
                {
                    propertiesDictionary[errorType].title = languageTextReference.GetTitleString(errorType, localeType);
                    propertiesDictionary[errorType].description = languageTextReference.GetDescriptionString(errorType, localeType);
                }
            }
        }

        /// <summary>
        /// Resolves a raw code by scanning every category's code list. Without a match, the
        /// fallbackErrorType entry's text and callbacks are used, but the panel is tracked and
        /// closed under UnknwonError. The scan does not stop at a match, so a code listed in
        /// several categories resolves to the last one enumerated.
        /// </summary>
        public void HandleUnExpectedErrorCode(int code, bool showErrorCode)
        {
            Debug.LogError("firing Error code: " + code);
            var errorMsgProp = propertiesDictionary[fallbackErrorType];
            var matchedErrorType = ErrorMessageType.UnknwonError;

            foreach (var properties in propertiesDictionary)
            {
                for (int i = 0; i < properties.Value.errorCodes.Length; i++)
                {
                    if (properties.Value.errorCodes[i] == code)
                    {
                        errorMsgProp = properties.Value;
                        matchedErrorType = properties.Key;
                    }
                }
            }

            // When showErrorCode is false the number is hidden from the panel, but the category
            // lookup above still uses it.
            CallPanel(matchedErrorType, showErrorCode ? code.ToString() : "", errorMsgProp);
        }

        public void HandleUnExpectedErrorCode(int code)
        {
            // Shorthand that always shows the code.
            HandleUnExpectedErrorCode(code, true);
        }

        private void CallPanel(ErrorMessageType errorType, string errorCode, ErrorMessageProperties errorMessageProp)
        {
            // Checked first, so a frozen error neither fires its trigger action nor is recorded as
            // open.
            if (freezeErrorTrigger)
                return;

            if (triggeredError == null)
                triggeredError = new List<ErrorMessageType>();

            // One open panel per category: a repeat while its panel is still shown is ignored
            // entirely, including its trigger action.
            if (triggeredError.Contains(errorType))
                return;

            // The trigger action runs before the layout is checked, so it also fires for
            // Nothing-layout errors.
            errorMessageProp.FireOnTrigger();

            Debug.LogWarning("Prompt panel , code : " + errorCode + " msg " + errorMessageProp.title);
            // The Nothing layout shows no panel. It runs callbacks[0] if one is registered and
            // returns without recording the category, so such errors are never suppressed as
            // duplicates.
            if (errorMessageProp.layout == ErrorMessageLayout.Nothing)
            {
                if (errorMessageProp.callbacks != null && errorMessageProp.callbacks.Length > 0)
                    errorMessageProp.callbacks[0]();
                
                return;
            }

            // Serialized text may hold a literal backslash followed by n; each one becomes a real
            // line break here.
            var title = errorMessageProp.title.Replace("\\n", "\n");
            var description = errorMessageProp.description.Replace("\\n", "\n");

            // Clones the template and parents the copy here. Scale, position and both
            // RectTransform offsets are reset so the copy's edges sit on its anchors, wherever the
            // template was placed.
            var node = Instantiate(errorMessageNode).GetComponent<ErrorMessageNode>();
            node.transform.SetParent(transform);
            node.transform.localScale = Vector3.one;
            node.transform.localPosition = Vector3.zero;
            node.gameObject.SetActive(true);
            node.GetComponent<RectTransform>().offsetMax = Vector3.zero;
            node.GetComponent<RectTransform>().offsetMin = Vector3.zero;

            // On close the node reports itself and the pressed button index. The category is
            // removed from the open list only after PanelHided returns, so a callback that raises
            // the same category again is ignored.
            node.Setup(title, description, errorCode,errorMessageProp.layout, (nodeSelf, callbackIndex) =>
            {
                PanelHided(errorType, nodeSelf, callbackIndex);
                triggeredError.Remove(errorType);
            });
            
            // Recorded after the node is set up; the close callback above removes it again.
            triggeredError.Add(errorType);
        }



        /// <summary>
        /// Destroys the panel, then runs the registered callback for the pressed button. With no
        /// callbacks array, or no entry for the category, generalErrorCallback runs instead. An
        /// index beyond the array only logs an error, and a null slot runs nothing.
        /// </summary>
        public void PanelHided(ErrorMessageType errorType, ErrorMessageNode node, int callbackIndex)
        {
            Destroy(node.gameObject);

            if (propertiesDictionary.ContainsKey(errorType))
            {
                if (propertiesDictionary[errorType].callbacks != null)
                {
                    if (propertiesDictionary[errorType].callbacks.Length <= callbackIndex)
                        Debug.LogError("Did you setted callback for message : " + errorType + " index: " + callbackIndex + " ? ");

                    else if (propertiesDictionary[errorType].callbacks[callbackIndex] != null)
                        propertiesDictionary[errorType].callbacks[callbackIndex]();
                }
                else {
                    generalErrorCallback();
                }
            }
            else {
                generalErrorCallback();
            }
        }
    }
}
