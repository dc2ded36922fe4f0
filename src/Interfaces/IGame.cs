/*
 * Contract for the game controller: it starts a game, changes state through ChangeStateAndOnEnter,
 * exposes the current state as an object and an enum, and records thrown cards.
 */
namespace Interfaces
{
    public interface IGame
    {
        void StartGame();
        void ChangeStateAndOnEnter(Chinchon.ChinchonStatesEnum NewState);
        Chinchon.ChinchonStateMachine GetCurrentState();
        string ClosingPlayerName();
        void SwitchPlayerCards();
        void SetThrownCard(Cartas_Esp Card);
        Chinchon.ChinchonStatesEnum GetCurrentEnumState();
    }
}
