/*
 * Pushes inspector-assigned sprites into the scene's UI, both onto plain Image components and onto
 * language-dependent sprite changers. Execute visits every public Sprite field and uses a string
 * key spelled like that field to ask referenceComponent for two arrays: the Images and the
 * LanguageDependentSpriteChanger components filed under that key. AssignImageAsset puts the sprite
 * on each Image, resizes it, centers its anchors and toggles its GameObject twice.
 * AssignlanguageImageReference passes the sprite with a locale to each changer, using CN for _CN
 * fields and EN for all others. Nothing here runs on its own, so a caller must invoke Execute.
 */
using UnityEngine;
using UnityEngine.UI;
using BriveMex.Language;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    /// <summary>
    /// Holds one serialized Sprite slot per UI element, grouped in the inspector by the Header and
    /// Space attributes. A slot only reaches the scene when Execute runs, so editing a slot later
    /// has no visible effect until Execute is called again.
    /// </summary>
    public class SpriteAssignerHelper : MonoBehaviour
    {
        /// <summary>
        /// The lookup source for every key Execute uses. It has to be assigned before Execute runs,
        /// because each of the paired calls dereferences it. Both helpers accept a null array from
        /// either lookup and then do nothing for that key.
        /// </summary>
        [SerializeField] private SceneItemReference referenceComponent;
        [System.Serializable]
        public class SpriteAssetReference
        {
            public AssetKey assetKey;
            public Sprite sprite;
        }

        // NORMAL MODE

        [Header("Normal Mode")]
        public Sprite Background_Normal;
        /// <summary>
        /// Each field in these groups is looked up by a string literal in Execute that matches the
        /// field's name. The compiler does not link the two, so renaming a field changes only the
        /// identifier and the sprite keeps going to the old key. Unity also drops the sprite stored
        /// in the inspector under the old name.
        /// </summary>
        public Sprite Reel_Backdrop_Full_Normal;
        public Sprite PlayBar_Normal_Background;

        /// <summary>
        /// The spin and stop buttons each have a background sprite and a separate text sprite. Only
        /// the text sprite has a _CN twin further down. The background sprite reaches the changers
        /// under LocaleType.EN only.
        /// </summary>
        public Sprite PlayBar_Normal_SpinButton_Background;
        public Sprite PlayBar_Normal_SpinButton_Text;
        public Sprite PlayBar_Normal_StopButton_Background;
        public Sprite PlayBar_Normal_StopButton_Text;
        /// <summary>
        /// These three bet controls each have a single sprite. Of them, only MaxBetButton has a _CN
        /// twin, so the increase and decrease sprites reach the changers under LocaleType.EN alone.
        /// </summary>
        public Sprite PlayBar_Normal_MaxBetButton;
        public Sprite PlayBar_Normal_IncreaseBetButton;
        public Sprite PlayBar_Normal_DecreaseBetButton;
        public Sprite PlayBar_Normal_BetPanel_Background;
        public Sprite PlayBar_Normal_BetPanel_Wording;

        /// <summary>
        /// The background and the win remark are separate slots under separate keys. Only the
        /// remark has a _CN twin.
        /// </summary>
        public Sprite PlayBar_Normal_InfoPanel_Background;
        public Sprite PlayBar_Normal_InfoPanel_WinRemark;

        public Sprite PlayBar_Normal_AutoSpinButton;
        public Sprite PlayBar_Normal_AutoSpin_Node;
        public Sprite PlayBar_Normal_StopAutoSpinButton;

        /// <summary>
        /// These are two sprites for the fast-spin control, one per state, each under its own key.
        /// Execute does not choose between them; both are assigned every time it runs, each to its
        /// own Images.
        /// </summary>
        public Sprite PlayBar_Normal_FastSpin_Normal;
        public Sprite PlayBar_Normal_FastSpin_Checked;

        /// <summary>
        /// Each _CN field has an unsuffixed twin above. Execute sends it to the Images under its
        /// own _CN key, which get the sprite with no locale check. It also sends it to the changers
        /// under that key, tagged LocaleType.CN.
        /// </summary>
        public Sprite PlayBar_Normal_SpinButton_Text_CN;
        public Sprite PlayBar_Normal_StopButton_Text_CN;
        public Sprite PlayBar_Normal_MaxBetButton_CN;
        public Sprite PlayBar_Normal_BetPanel_Wording_CN;

        public Sprite PlayBar_Normal_InfoPanel_WinRemark_CN;

        public Sprite PlayBar_Normal_AutoSpinButton_CN;
        public Sprite PlayBar_Normal_StopAutoSpinButton_CN;

        public Sprite PlayBar_Normal_FastSpin_Normal_CN;
        public Sprite PlayBar_Normal_FastSpin_Checked_CN;

        //FREESPIN MODE
        [Space(10)]
        [Header("FreeSpin Mode")]
        public Sprite Background_FreeSpin;
        /// <summary>
        /// These mirror the normal-mode set for free spins. They add StartButton, TotalWinPanel and
        /// SpinCountPanel slots and have no max-bet, bet-adjust, auto-spin or fast-spin slots. Each
        /// still goes out under a key equal to its own name.
        /// </summary>
        public Sprite Reel_Backdrop_Full_FreeSpin;
        public Sprite PlayBar_FreeSpin_Background;
        public Sprite PlayBar_FreeSpin_StartButton_Background;
        public Sprite PlayBar_FreeSpin_StartButton_Text;
        public Sprite PlayBar_FreeSpin_SpinButton_Background;
        public Sprite PlayBar_FreeSpin_SpinButton_Text;
        public Sprite PlayBar_FreeSpin_StopButton_Background;
        public Sprite PlayBar_FreeSpin_StopButton_Text;
        public Sprite PlayBar_FreeSpin_BetPanel_Background;
        public Sprite PlayBar_FreeSpin_BetPanel_Wording;

        public Sprite PlayBar_FreeSpin_InfoPanel_Background;
        public Sprite PlayBar_FreeSpin_InfoPanel_WinRemark;

        /// <summary>
        /// The total-win and spin-count panels follow the same background-plus-wording split. Only
        /// the wording sprites get _CN twins.
        /// </summary>
        public Sprite PlayBar_FreeSpin_TotalWinPanel_Background;
        public Sprite PlayBar_FreeSpin_TotalWinPanel_Wording;

        public Sprite PlayBar_FreeSpin_SpinCountPanel_Background;
        public Sprite PlayBar_FreeSpin_SpinCountPanel_Wording;

        /// <summary>
        /// These are the free-spin _CN twins, covering only the text and wording sprites. The
        /// free-spin backgrounds reach the changers under LocaleType.EN only.
        /// </summary>
        public Sprite PlayBar_FreeSpin_StartButton_Text_CN;
        public Sprite PlayBar_FreeSpin_SpinButton_Text_CN;
        public Sprite PlayBar_FreeSpin_StopButton_Text_CN;
        public Sprite PlayBar_FreeSpin_BetPanel_Wording_CN;

        public Sprite PlayBar_FreeSpin_InfoPanel_WinRemark_CN;

        public Sprite PlayBar_FreeSpin_TotalWinPanel_Wording_CN;

        public Sprite PlayBar_FreeSpin_SpinCountPanel_Wording_CN;

        // LOADING
        [Space(10)]
        [Header("Loading")]
        public Sprite Loading_Background;
        /// <summary>
        /// Loading_Background has no _CN twin. Title and Feature each have one below, sent under
        /// LocaleType.CN.
        /// </summary>
        public Sprite Loading_Title;
        public Sprite Loading_Feature;

        public Sprite Loading_Title_CN;
        public Sprite Loading_Feature_CN;

        // PAYTABLE
        [Space(10)]
        [Header("Paytable")]
        public Sprite Paytable_Background;
        /// <summary>
        /// Only the jackpot title has a _CN twin. The background and the two paging buttons reach
        /// the changers under LocaleType.EN only.
        /// </summary>
        public Sprite Paytable_NextButton;
        public Sprite Paytable_PreviousButton;
        public Sprite Paytable_ProgressiveJackpotTitle;

        public Sprite Paytable_ProgressiveJackpotTitle_CN;

        /// <summary>
        /// Runs four regions that match the inspector headers. For every field there are two calls
        /// with the same key: AssignImageAsset first, then AssignlanguageImageReference with a
        /// locale picked by hand. Each call touches only the arrays returned for its own key, so
        /// pairs do not depend on one another. If the same component is returned under two keys,
        /// the later key's sprite is the one left on it.
        /// </summary>
        public void Execute()
        {
            #region Normal Mode

            // Example: for the key "Background_Normal", each Image filed under it gets the
            // Background_Normal sprite at native size with centered anchors. If the slot is empty,
            // null is passed through and those Images end up with no sprite.
            AssignImageAsset(referenceComponent.GetImageReference("Background_Normal"), Background_Normal);
            // For the same key, each changer receives the pair (LocaleType.EN, Background_Normal).
            // The locale argument is the only thing that differs between the EN and CN call
            // shapes.
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("Background_Normal"), LocaleType.EN, Background_Normal);

            AssignImageAsset(referenceComponent.GetImageReference("Reel_Backdrop_Full_Normal"), Reel_Backdrop_Full_Normal);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("Reel_Backdrop_Full_Normal"), LocaleType.EN, Reel_Backdrop_Full_Normal);

            AssignImageAsset(referenceComponent.GetImageReference("PlayBar_Normal_Background"), PlayBar_Normal_Background);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("PlayBar_Normal_Background"), LocaleType.EN, PlayBar_Normal_Background);

            AssignImageAsset(referenceComponent.GetImageReference("PlayBar_Normal_SpinButton_Background"), PlayBar_Normal_SpinButton_Background);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("PlayBar_Normal_SpinButton_Background"), LocaleType.EN, PlayBar_Normal_SpinButton_Background);

            AssignImageAsset(referenceComponent.GetImageReference("PlayBar_Normal_SpinButton_Text"), PlayBar_Normal_SpinButton_Text);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("PlayBar_Normal_SpinButton_Text"), LocaleType.EN, PlayBar_Normal_SpinButton_Text);

            AssignImageAsset(referenceComponent.GetImageReference("PlayBar_Normal_StopButton_Background"), PlayBar_Normal_StopButton_Background);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("PlayBar_Normal_StopButton_Background"), LocaleType.EN, PlayBar_Normal_StopButton_Background);

            AssignImageAsset(referenceComponent.GetImageReference("PlayBar_Normal_StopButton_Text"), PlayBar_Normal_StopButton_Text);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("PlayBar_Normal_StopButton_Text"), LocaleType.EN, PlayBar_Normal_StopButton_Text);

            AssignImageAsset(referenceComponent.GetImageReference("PlayBar_Normal_MaxBetButton"), PlayBar_Normal_MaxBetButton);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("PlayBar_Normal_MaxBetButton"), LocaleType.EN, PlayBar_Normal_MaxBetButton);

            AssignImageAsset(referenceComponent.GetImageReference("PlayBar_Normal_IncreaseBetButton"), PlayBar_Normal_IncreaseBetButton);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("PlayBar_Normal_IncreaseBetButton"), LocaleType.EN, PlayBar_Normal_IncreaseBetButton);

            AssignImageAsset(referenceComponent.GetImageReference("PlayBar_Normal_DecreaseBetButton"), PlayBar_Normal_DecreaseBetButton);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("PlayBar_Normal_DecreaseBetButton"), LocaleType.EN, PlayBar_Normal_DecreaseBetButton);

            AssignImageAsset(referenceComponent.GetImageReference("PlayBar_Normal_BetPanel_Background"), PlayBar_Normal_BetPanel_Background);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("PlayBar_Normal_BetPanel_Background"), LocaleType.EN, PlayBar_Normal_BetPanel_Background);

            AssignImageAsset(referenceComponent.GetImageReference("PlayBar_Normal_BetPanel_Wording"), PlayBar_Normal_BetPanel_Wording);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("PlayBar_Normal_BetPanel_Wording"), LocaleType.EN, PlayBar_Normal_BetPanel_Wording);

            AssignImageAsset(referenceComponent.GetImageReference("PlayBar_Normal_InfoPanel_Background"), PlayBar_Normal_InfoPanel_Background);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("PlayBar_Normal_InfoPanel_Background"), LocaleType.EN, PlayBar_Normal_InfoPanel_Background);

            AssignImageAsset(referenceComponent.GetImageReference("PlayBar_Normal_InfoPanel_WinRemark"), PlayBar_Normal_InfoPanel_WinRemark);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("PlayBar_Normal_InfoPanel_WinRemark"), LocaleType.EN, PlayBar_Normal_InfoPanel_WinRemark);

            AssignImageAsset(referenceComponent.GetImageReference("PlayBar_Normal_AutoSpinButton"), PlayBar_Normal_AutoSpinButton);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("PlayBar_Normal_AutoSpinButton"), LocaleType.EN, PlayBar_Normal_AutoSpinButton);


            // The auto-spin node follows the same pair pattern. Like the other unsuffixed keys, it
            // is tagged LocaleType.EN.
            AssignImageAsset(referenceComponent.GetImageReference("PlayBar_Normal_AutoSpin_Node"), PlayBar_Normal_AutoSpin_Node);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("PlayBar_Normal_AutoSpin_Node"), LocaleType.EN, PlayBar_Normal_AutoSpin_Node);

            AssignImageAsset(referenceComponent.GetImageReference("PlayBar_Normal_StopAutoSpinButton"), PlayBar_Normal_StopAutoSpinButton);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("PlayBar_Normal_StopAutoSpinButton"), LocaleType.EN, PlayBar_Normal_StopAutoSpinButton);

            AssignImageAsset(referenceComponent.GetImageReference("PlayBar_Normal_FastSpin_Normal"), PlayBar_Normal_FastSpin_Normal);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("PlayBar_Normal_FastSpin_Normal"), LocaleType.EN, PlayBar_Normal_FastSpin_Normal);

            AssignImageAsset(referenceComponent.GetImageReference("PlayBar_Normal_FastSpin_Checked"), PlayBar_Normal_FastSpin_Checked);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("PlayBar_Normal_FastSpin_Checked"), LocaleType.EN, PlayBar_Normal_FastSpin_Checked);

            // This is the first _CN pair. The key "PlayBar_Normal_SpinButton_Text_CN" is sent with
            // LocaleType.CN, while its twin "PlayBar_Normal_SpinButton_Text" was sent with
            // LocaleType.EN. A new field must follow this suffix rule in both the key literal and
            // the locale argument.
            AssignImageAsset(referenceComponent.GetImageReference("PlayBar_Normal_SpinButton_Text_CN"), PlayBar_Normal_SpinButton_Text_CN);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("PlayBar_Normal_SpinButton_Text_CN"), LocaleType.CN, PlayBar_Normal_SpinButton_Text_CN);

            AssignImageAsset(referenceComponent.GetImageReference("PlayBar_Normal_StopButton_Text_CN"), PlayBar_Normal_StopButton_Text_CN);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("PlayBar_Normal_StopButton_Text_CN"), LocaleType.CN, PlayBar_Normal_StopButton_Text_CN);

            AssignImageAsset(referenceComponent.GetImageReference("PlayBar_Normal_MaxBetButton_CN"), PlayBar_Normal_MaxBetButton_CN);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("PlayBar_Normal_MaxBetButton_CN"), LocaleType.CN, PlayBar_Normal_MaxBetButton_CN);

            AssignImageAsset(referenceComponent.GetImageReference("PlayBar_Normal_BetPanel_Wording_CN"), PlayBar_Normal_BetPanel_Wording_CN);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("PlayBar_Normal_BetPanel_Wording_CN"), LocaleType.CN, PlayBar_Normal_BetPanel_Wording_CN);

            AssignImageAsset(referenceComponent.GetImageReference("PlayBar_Normal_InfoPanel_WinRemark_CN"), PlayBar_Normal_InfoPanel_WinRemark_CN);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("PlayBar_Normal_InfoPanel_WinRemark_CN"), LocaleType.CN, PlayBar_Normal_InfoPanel_WinRemark_CN);

            AssignImageAsset(referenceComponent.GetImageReference("PlayBar_Normal_AutoSpinButton_CN"), PlayBar_Normal_AutoSpinButton_CN);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("PlayBar_Normal_AutoSpinButton_CN"), LocaleType.CN, PlayBar_Normal_AutoSpinButton_CN);

            AssignImageAsset(referenceComponent.GetImageReference("PlayBar_Normal_StopAutoSpinButton_CN"), PlayBar_Normal_StopAutoSpinButton_CN);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("PlayBar_Normal_StopAutoSpinButton_CN"), LocaleType.CN, PlayBar_Normal_StopAutoSpinButton_CN);

            AssignImageAsset(referenceComponent.GetImageReference("PlayBar_Normal_FastSpin_Normal_CN"), PlayBar_Normal_FastSpin_Normal_CN);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("PlayBar_Normal_FastSpin_Normal_CN"), LocaleType.CN, PlayBar_Normal_FastSpin_Normal_CN);

            AssignImageAsset(referenceComponent.GetImageReference("PlayBar_Normal_FastSpin_Checked_CN"), PlayBar_Normal_FastSpin_Checked_CN);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("PlayBar_Normal_FastSpin_Checked_CN"), LocaleType.CN, PlayBar_Normal_FastSpin_Checked_CN);

            #endregion

            #region FreeSpin Mode

            // The free-spin region repeats the pattern. The EN or CN choice again comes only from
            // the _CN suffix, written into each second call by hand.
            AssignImageAsset(referenceComponent.GetImageReference("Background_FreeSpin"), Background_FreeSpin);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("Background_FreeSpin"), LocaleType.EN, Background_FreeSpin);

            AssignImageAsset(referenceComponent.GetImageReference("Reel_Backdrop_Full_FreeSpin"), Reel_Backdrop_Full_FreeSpin);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("Reel_Backdrop_Full_FreeSpin"), LocaleType.EN, Reel_Backdrop_Full_FreeSpin);

            AssignImageAsset(referenceComponent.GetImageReference("PlayBar_FreeSpin_Background"), PlayBar_FreeSpin_Background);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("PlayBar_FreeSpin_Background"), LocaleType.EN, PlayBar_FreeSpin_Background);

            AssignImageAsset(referenceComponent.GetImageReference("PlayBar_FreeSpin_StartButton_Background"), PlayBar_FreeSpin_StartButton_Background);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("PlayBar_FreeSpin_StartButton_Background"), LocaleType.EN, PlayBar_FreeSpin_StartButton_Background);

            AssignImageAsset(referenceComponent.GetImageReference("PlayBar_FreeSpin_StartButton_Text"), PlayBar_FreeSpin_StartButton_Text);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("PlayBar_FreeSpin_StartButton_Text"), LocaleType.EN, PlayBar_FreeSpin_StartButton_Text);

            AssignImageAsset(referenceComponent.GetImageReference("PlayBar_FreeSpin_SpinButton_Background"), PlayBar_FreeSpin_SpinButton_Background);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("PlayBar_FreeSpin_SpinButton_Background"), LocaleType.EN, PlayBar_FreeSpin_SpinButton_Background);

            AssignImageAsset(referenceComponent.GetImageReference("PlayBar_FreeSpin_SpinButton_Text"), PlayBar_FreeSpin_SpinButton_Text);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("PlayBar_FreeSpin_SpinButton_Text"), LocaleType.EN, PlayBar_FreeSpin_SpinButton_Text);

            AssignImageAsset(referenceComponent.GetImageReference("PlayBar_FreeSpin_StopButton_Background"), PlayBar_FreeSpin_StopButton_Background);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("PlayBar_FreeSpin_StopButton_Background"), LocaleType.EN, PlayBar_FreeSpin_StopButton_Background);

            AssignImageAsset(referenceComponent.GetImageReference("PlayBar_FreeSpin_StopButton_Text"), PlayBar_FreeSpin_StopButton_Text);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("PlayBar_FreeSpin_StopButton_Text"), LocaleType.EN, PlayBar_FreeSpin_StopButton_Text);

            AssignImageAsset(referenceComponent.GetImageReference("PlayBar_FreeSpin_BetPanel_Background"), PlayBar_FreeSpin_BetPanel_Background);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("PlayBar_FreeSpin_BetPanel_Background"), LocaleType.EN, PlayBar_FreeSpin_BetPanel_Background);

            AssignImageAsset(referenceComponent.GetImageReference("PlayBar_FreeSpin_BetPanel_Wording"), PlayBar_FreeSpin_BetPanel_Wording);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("PlayBar_FreeSpin_BetPanel_Wording"), LocaleType.EN, PlayBar_FreeSpin_BetPanel_Wording);

            AssignImageAsset(referenceComponent.GetImageReference("PlayBar_FreeSpin_InfoPanel_Background"), PlayBar_FreeSpin_InfoPanel_Background);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("PlayBar_FreeSpin_InfoPanel_Background"), LocaleType.EN, PlayBar_FreeSpin_InfoPanel_Background);

            AssignImageAsset(referenceComponent.GetImageReference("PlayBar_FreeSpin_InfoPanel_WinRemark"), PlayBar_FreeSpin_InfoPanel_WinRemark);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("PlayBar_FreeSpin_InfoPanel_WinRemark"), LocaleType.EN, PlayBar_FreeSpin_InfoPanel_WinRemark);

            // The total-win panel background and wording are separate keys. Only the wording has a
            // CN pair further down, at the end of this region.
            AssignImageAsset(referenceComponent.GetImageReference("PlayBar_FreeSpin_TotalWinPanel_Background"), PlayBar_FreeSpin_TotalWinPanel_Background);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("PlayBar_FreeSpin_TotalWinPanel_Background"), LocaleType.EN, PlayBar_FreeSpin_TotalWinPanel_Background);

            AssignImageAsset(referenceComponent.GetImageReference("PlayBar_FreeSpin_TotalWinPanel_Wording"), PlayBar_FreeSpin_TotalWinPanel_Wording);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("PlayBar_FreeSpin_TotalWinPanel_Wording"), LocaleType.EN, PlayBar_FreeSpin_TotalWinPanel_Wording);

            AssignImageAsset(referenceComponent.GetImageReference("PlayBar_FreeSpin_SpinCountPanel_Background"), PlayBar_FreeSpin_SpinCountPanel_Background);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("PlayBar_FreeSpin_SpinCountPanel_Background"), LocaleType.EN, PlayBar_FreeSpin_SpinCountPanel_Background);

            AssignImageAsset(referenceComponent.GetImageReference("PlayBar_FreeSpin_SpinCountPanel_Wording"), PlayBar_FreeSpin_SpinCountPanel_Wording);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("PlayBar_FreeSpin_SpinCountPanel_Wording"), LocaleType.EN, PlayBar_FreeSpin_SpinCountPanel_Wording);

            // These are the free-spin CN pairs. Images under these keys receive the _CN sprites
            // directly, whatever the current language.
            AssignImageAsset(referenceComponent.GetImageReference("PlayBar_FreeSpin_StartButton_Text_CN"), PlayBar_FreeSpin_StartButton_Text_CN);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("PlayBar_FreeSpin_StartButton_Text_CN"), LocaleType.CN, PlayBar_FreeSpin_StartButton_Text_CN);

            AssignImageAsset(referenceComponent.GetImageReference("PlayBar_FreeSpin_SpinButton_Text_CN"), PlayBar_FreeSpin_SpinButton_Text_CN);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("PlayBar_FreeSpin_SpinButton_Text_CN"), LocaleType.CN, PlayBar_FreeSpin_SpinButton_Text_CN);

            AssignImageAsset(referenceComponent.GetImageReference("PlayBar_FreeSpin_StopButton_Text_CN"), PlayBar_FreeSpin_StopButton_Text_CN);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("PlayBar_FreeSpin_StopButton_Text_CN"), LocaleType.CN, PlayBar_FreeSpin_StopButton_Text_CN);

            AssignImageAsset(referenceComponent.GetImageReference("PlayBar_FreeSpin_BetPanel_Wording_CN"), PlayBar_FreeSpin_BetPanel_Wording_CN);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("PlayBar_FreeSpin_BetPanel_Wording_CN"), LocaleType.CN, PlayBar_FreeSpin_BetPanel_Wording_CN);

            AssignImageAsset(referenceComponent.GetImageReference("PlayBar_FreeSpin_InfoPanel_WinRemark_CN"), PlayBar_FreeSpin_InfoPanel_WinRemark_CN);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("PlayBar_FreeSpin_InfoPanel_WinRemark_CN"), LocaleType.CN, PlayBar_FreeSpin_InfoPanel_WinRemark_CN);

            AssignImageAsset(referenceComponent.GetImageReference("PlayBar_FreeSpin_TotalWinPanel_Wording_CN"), PlayBar_FreeSpin_TotalWinPanel_Wording_CN);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("PlayBar_FreeSpin_TotalWinPanel_Wording_CN"), LocaleType.CN, PlayBar_FreeSpin_TotalWinPanel_Wording_CN);

            AssignImageAsset(referenceComponent.GetImageReference("PlayBar_FreeSpin_SpinCountPanel_Wording_CN"), PlayBar_FreeSpin_SpinCountPanel_Wording_CN);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("PlayBar_FreeSpin_SpinCountPanel_Wording_CN"), LocaleType.CN, PlayBar_FreeSpin_SpinCountPanel_Wording_CN);

            #endregion

            #region Loading

            // The loading region follows the same pattern. Loading_Background is sent with EN
            // only.
            AssignImageAsset(referenceComponent.GetImageReference("Loading_Background"), Loading_Background);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("Loading_Background"), LocaleType.EN, Loading_Background);

            AssignImageAsset(referenceComponent.GetImageReference("Loading_Title"), Loading_Title);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("Loading_Title"), LocaleType.EN, Loading_Title);

            AssignImageAsset(referenceComponent.GetImageReference("Loading_Feature"), Loading_Feature);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("Loading_Feature"), LocaleType.EN, Loading_Feature);

            // These are the loading _CN pairs for Title and Feature, sent with LocaleType.CN.
            AssignImageAsset(referenceComponent.GetImageReference("Loading_Title_CN"), Loading_Title_CN);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("Loading_Title_CN"), LocaleType.CN, Loading_Title_CN);

            AssignImageAsset(referenceComponent.GetImageReference("Loading_Feature_CN"), Loading_Feature_CN);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("Loading_Feature_CN"), LocaleType.CN, Loading_Feature_CN);

            #endregion

            #region Paytable

            // The paytable region follows the same pattern. Only the jackpot title gets a CN pair.
            AssignImageAsset(referenceComponent.GetImageReference("Paytable_Background"), Paytable_Background);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("Paytable_Background"), LocaleType.EN, Paytable_Background);

            AssignImageAsset(referenceComponent.GetImageReference("Paytable_NextButton"), Paytable_NextButton);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("Paytable_NextButton"), LocaleType.EN, Paytable_NextButton);

            AssignImageAsset(referenceComponent.GetImageReference("Paytable_PreviousButton"), Paytable_PreviousButton);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("Paytable_PreviousButton"), LocaleType.EN, Paytable_PreviousButton);

            AssignImageAsset(referenceComponent.GetImageReference("Paytable_ProgressiveJackpotTitle"), Paytable_ProgressiveJackpotTitle);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("Paytable_ProgressiveJackpotTitle"), LocaleType.EN, Paytable_ProgressiveJackpotTitle);


            // This is the last pair Execute makes. No further step runs after it, so whatever
            // state the components are in at this point is the final result.
            AssignImageAsset(referenceComponent.GetImageReference("Paytable_ProgressiveJackpotTitle_CN"), Paytable_ProgressiveJackpotTitle_CN);
            AssignlanguageImageReference(referenceComponent.GetImageLanguageReference("Paytable_ProgressiveJackpotTitle_CN"), LocaleType.CN, Paytable_ProgressiveJackpotTitle_CN);

            #endregion

        }

        /// <summary>
        /// Puts one sprite on every Image filed under a key. Each one is left sized to that sprite
        /// and anchored to its parent's center. A null array means there are no Images for the key
        /// and the method returns at once.
        /// </summary>
        void AssignImageAsset(Image[] imageComponents, Sprite sprite)
        {
            if (imageComponents == null)
                return;

            // Null entries are skipped, so an array with empty slots still updates the rest, in
            // array order.
            for (int index = 0; index < imageComponents.Length; index++)
            {
                if (imageComponents[index] != null)
                {
                    imageComponents[index].sprite = sprite;

                    // This runs after the sprite is set, so the RectTransform is resized to the
                    // new sprite rather than the previous one. Any size set on the Image in the
                    // editor is replaced each time.
                    imageComponents[index].SetNativeSize();

                    // Both anchors are placed on (0.5, 0.5), so the rect's size comes from
                    // sizeDelta alone and anchoredPosition is measured from the parent's center.
                    // Example: sizeDelta (200, 80) with anchoredPosition (0, 0) gives a 200 by 80
                    // rect centered on the parent. anchoredPosition keeps its old value, so an
                    // Image that was anchored elsewhere can move.
                    imageComponents[index].rectTransform.anchorMax = Vector2.one * 0.5f;
                    imageComponents[index].rectTransform.anchorMin = Vector2.one * 0.5f;

                    // Flipping activeSelf twice ends in the starting state: an active object goes
                    // inactive and back, and an inactive one goes active and back. The round trip
                    // makes the object's components run their disable and enable callbacks, or the
                    // reverse, when the parent hierarchy is active. Both lines are needed, because
                    // one alone would leave the object flipped.
                    imageComponents[index].gameObject.SetActive(!imageComponents[index].gameObject.activeSelf);
                    imageComponents[index].gameObject.SetActive(!imageComponents[index].gameObject.activeSelf);
                }
            }
        }

        /// <summary>
        /// Gives the same locale and sprite to each changer filed under a key, in array order. What
        /// a changer then does with them is decided inside UpdatePropertiesSprite. A null array
        /// returns at once.
        /// </summary>
        void AssignlanguageImageReference(LanguageDependentSpriteChanger[] components, LocaleType locale, Sprite sprite)
        {
            if (components == null)
                return;

            for (int i = 0; i < components.Length; i++)
            {
                LanguageDependentSpriteChanger curComponent = components[i];
                // The locale comes from the call site in Execute, EN for unsuffixed keys and CN
                // for _CN keys. This method reads no current language setting, so the same sprite
                // and locale reach every changer under the key.
                curComponent.UpdatePropertiesSprite(locale, sprite);
            }
        }
    }
}
