namespace ValbeTia.Utils
{
    /// <summary>The steps of a feature's pop-ups and transitions that PopUpManagerV2 announces (OnPopupEvent).</summary>
    public enum PopupEvent
    {
        PreEnterTransition,
        PostEnterTransition,
        ShowEnterPopup,
        HideEnterPopup,
        ShowExitPopup,
        HideExitPopup,
        ExitTransition
    }
}
