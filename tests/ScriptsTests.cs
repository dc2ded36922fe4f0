/*
 * Checks the hand, drop zone and timer scripts by stepping the engine's loop directly, without the
 * menu. Each test first resets the engine, then builds its objects by hand and advances time with
 * Step, RunFor or RunUntil.
 */
using System.Collections.Generic;
using System.Linq;
using Scripts.Alvimex;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The scripts that the games stand on, run in the engine's loop.</summary>
    public class ScriptsTests
    {
        [Fact]
        public void ChildrenChangeSortsAHandBySuitWhenACardArrivesAndNamesIt()
        {
            Engine.Reset();
            var cards = new SpaCardsMocks();
            var handObject = new GameObject("Hand");
            // The card is in the hand before the component is added, and the first count of 3
            // shows that it is counted.
            cards.Golds7.transform.SetParent(handObject.transform); // held before it wakes
            var hand = handObject.AddComponent<ChildrenChange>();
            var counts = new List<int>();
            hand.OnChildrenCountChange.AddListener(counts.Add);
            foreach (var card in new[] { cards.Wands1, cards.Cups3 }) card.transform.SetParent(hand.transform);
            Engine.Step();
            // Golds come before cups, cups before wands, and values rise within a suit, as O2
            // before O7 shows later.
            Assert.Equal(new[] { "O7", "C3", "B1" }, Names(hand.transform));
            // When two cards arrive in one step, C3, the last one attached, is reported as new.
            Assert.Equal("C3", hand.GetNewChildTransform().name);

            cards.Golds2.transform.SetParent(hand.transform);
            Engine.Step();
            Assert.Equal(new[] { "O2", "O7", "C3", "B1" }, Names(hand.transform));
            Assert.Equal("O2", hand.GetNewChildTransform().name);

            // A card leaving keeps the order and tells of no new card.
            cards.Golds7.transform.SetParent(null);
            Engine.Step();
            Assert.Equal(new[] { "O2", "C3", "B1" }, Names(hand.transform));
            Assert.Null(hand.GetNewChildTransform());
            // The listener fires once per step in which the count changed.
            Assert.Equal(new[] { 3, 4, 3 }, counts);
        }

        [Theory]
        [InlineData("UI1", "Container", true)]
        [InlineData("UI4", "ParentContainer", true)]
        [InlineData("Untagged", "Container", false)]
        public void DropzoneTakesOnlyCardsTaggedUI1ToUI4(string cardTag, string zoneTag, bool taken)
        {
            Engine.Reset();
            var hand = new GameObject("Hand");
            var card = new GameObject("Mano_JUG1O7") { tag = cardTag };
            card.transform.SetParent(hand.transform);
            var zone = new GameObject("Zone") { tag = zoneTag };
            zone.AddComponent<Dropzone>();
            var inner = new GameObject("Content");
            inner.transform.SetParent(zone.transform);

            UnityEngine.Input.Drag(card, zone);

            // A rejected card stays in the hand. A ParentContainer zone places the card in its
            // first child. A Container zone takes it directly.
            var expected = !taken ? hand.transform : zoneTag == "ParentContainer" ? inner.transform : zone.transform;
            Assert.Same(expected, card.transform.parent);
        }

        [Fact]
        public void SleepMovesToItsNextCaseAfterTheDelayInsideTheLoop()
        {
            Engine.Reset();
            var sleep = new Sleep();
            sleep.Load(5, 0.3f);
            // Before the delay runs out, the current case reads -123.
            Assert.Equal(-123, sleep.GetCurrentCase());
            Engine.RunFor(0.1f);
            Assert.Equal(-123, sleep.GetCurrentCase());
            Assert.True(Engine.RunUntil(() => sleep.GetCurrentCase() == 5, 2));
            // The case switches only after at least 0.3 seconds of engine time.
            Assert.True(Time.time >= 0.3f);
        }

        /// <summary>
        /// Child names in sibling order, which is the order the hand sorts into.
        /// </summary>
        static string[] Names(Transform t) => Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).name).ToArray();
    }
}
