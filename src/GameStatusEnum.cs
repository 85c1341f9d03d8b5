/// <summary>
/// Game session states, from network configuration through level loading, countdown, play, pause
/// and end display.
/// </summary>
public enum GameStatusEnum
{
    none,
    networkConfiguration,
    gameConfiguration,
    gameLevelLoading,
    gameLevelPreparation,
    gameReadyToStart,
    countDown,
    gameStarting,
    gamePlaying,
    gamePause,
    gameShowingEnd
}
