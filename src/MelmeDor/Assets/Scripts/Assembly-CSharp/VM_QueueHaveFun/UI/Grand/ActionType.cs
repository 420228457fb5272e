namespace ValbeTia.SlotMachine.UnityUI.Tournament.Grand
{
    /// <summary>
    /// What a packet that DataSender sends carries: the game server's data, a sync of the client's state, or a player's action.
    /// </summary>
    public enum ActionType
    {
        GameServerData_SlotLogin,
        GameServerData_SlotSpin,
        GameServerData_SlotFreeSpin,
        GameServerData_SlotPreFreeSpin,
        GameServerData_SlotBonus,
        GameClientSync_StartAutoSpin,
        GameClientSync_StopAutoSpin,
        GameClientSync_AutoSpinSpin,
        GameClientSync_SetLineBet,
        GameClientSync_SyncRandomPopOutSeed,
        PlayerAction_PressStopAutospinButton,
        PlayerAction_PressBaseGameSpin,
        PlayerAction_PressBaseGameStop,
        PlayerAction_PressFreeGameStart,
        PlayerAction_PressFreeGameSpin,
        PlayerAction_PressFreeGameStop,
        PlayerAction_PressSyncedButton
    }
}
