/*
 * Contract for a computer player: it takes a hand and a player number, chooses which deck to draw
 * from, and picks a card to discard.
 */
using System.Collections.Generic;

namespace Chinchon.IA
{
    public interface IChinchonIA
    {
        void SetHand(IList<Cartas_Esp> Cards);
        bool DrawFromMainDeck(Cartas_Esp DiscardDeckTopCard);
        Cartas_Esp CardToBeDiscarded();
        bool IsCPUEnded();
        void SetPlayerNumber(int AsignedNumber);
    }
}
