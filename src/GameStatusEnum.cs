/// <summary>
/// Stages of a match, listed in the order a match passes through them.
/// </summary>
public enum GameStatusEnum
{
    networkConfiguration,
    gameConfiguration,
    gameLevelLoading,
    gameLevelPreparation,
    gameReadyToStart,
    gameStarting,
    gamePlaying,
    gamePause,
    gameShowingEnd
}
