/*
 * Eight Chinchon states, passed to IGame.ChangeStateAndOnEnter and returned by
 * GetCurrentEnumState.
 */
namespace Chinchon
{
    public enum ChinchonStatesEnum
    {
        START_GAME,
        PLAYER_DRAW,
        PLAYER_DISCARD,
        CPU,
        CLOSE_GAME,
        SELECT_HAND,
        CALCULATION,
        END_GAME
    }
}
