/*
 * Checks the card model on mock Spanish cards: the name and identifier each card gets from its
 * number and suit, the Brisca points and rank that asignar fills in, the masValor comparison,
 * equality by value across separate mock sets, and ordering by suit. Each test calls Engine.Reset
 * before building its mocks.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class CardsTests
    {
        [Fact]
        public void CardValuesFollowItsNumberAndSuit()
        {
            Engine.Reset();
            var cards = new SpaCardsMocks();
            Assert.Equal("E7", cards.Swords7.nombre);
            Assert.Equal(207, cards.Swords7.GetIdentifier());
            Assert.Equal(Palos_Esp.BASTOS, cards.Wands12.palo);

            // Brisca's points and order: the ace and the three lead, the 2 is the lowest.
            foreach (var (card, puntos, valor) in new[] { (cards.Golds1, 11, 12), (cards.Golds3, 10, 11), (cards.Golds12, 4, 10), (cards.Golds10, 2, 8), (cards.Golds7, 0, 5), (cards.Golds2, 0, 1) })
            {
                // puntos and valor are read only after asignar, which fills them in from the
                // number.
                card.asignar();
                Assert.Equal((puntos, valor), (card.puntos, card.valor));
            }
            // masValor compares by rank: the ace (valor 12) over the three (11) gives 1, and the
            // two (1) under the three gives -1.
            Assert.Equal(1, cards.Golds1.masValor(cards.Golds3.gameObject));
            Assert.Equal(-1, cards.Golds2.masValor(cards.Golds3.gameObject));

            // Same number and suit on another object counts as the same card.
            Assert.Equal(cards.Golds5, new SpaCardsMocks().Golds5);
            Assert.NotEqual(cards.Golds5, cards.Cups5);
        }

        [Fact]
        public void SortListBySuitAscGroupsSuitsInEnumOrder()
        {
            Engine.Reset();
            var c = new SpaCardsMocks();
            var sorted = Cartas_Esp.SortListBySuitAsc(new[] { c.Wands1, c.Golds7, c.Swords2, c.Golds3, c.Cups12 });
            // The expected order puts golds first, then cups, swords and wands, and within golds
            // the 3 comes before the 7.
            Assert.Equal(new[] { "O3", "O7", "C12", "E2", "B1" }, sorted.Select(x => x.nombre));
        }
    }
}
