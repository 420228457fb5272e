namespace MinoDex.Fish4
{
    // RoundUpdate.roundPhase: a round waits (0), is played (ACTIVE), then ends (ENDING).
    public enum FishRoundPhase
    {
        ACTIVE = 1,
        ENDING = 2,
    }
}
