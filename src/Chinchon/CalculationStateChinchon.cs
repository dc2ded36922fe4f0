/*
 * Settles the end of a round: cards left in players' hands are moved one by one onto the meld
 * panels they complete, then a Continue button with a countdown lets the player go on to END_GAME.
 * OnEnter finds the button and two meld panels per player, and OnUpdate steps through Sleep cases.
 * Case 1 starts the matching as an async method without waiting for it. The shared Continue flag
 * tells case 2 that matching has finished, and case 3 then watches the same flag or a 30 second
 * timeout.
 */
using Chinchon.IA;
using Scripts;
using Scripts.Utils;
using ScriptableObjects;
using System.Collections.Generic;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Chinchon.ChinchonOperations;

namespace Chinchon
{
    public class CalculationStateChinchon : ChinchonStateMachine
    {
        private Sleep _sleep;
        /// <summary>
        /// Holds seconds until OnEnter multiplies it by 1000 for Task.Delay, so 1 becomes a 1000 ms
        /// pause between card moves.
        /// </summary>
        private int _waitTime = 1;
        private readonly int _maxTime = 30;
        private IList<MatchContainers> _matchingPanels;
        private GameObject _continueButton;
        private float _countdown = 0;


        public override void OnEnter()
        {
            this._matchingPanels = new List<MatchContainers>();
            this._waitTime *= 1000;//Ahora esta en milisegundos
            this._sleep = new Sleep();
            this._sleep.Load(0, 0);
            int NumPlayers = MatchConfiguration.GetInstance().GetPlayersNames().Count;

            // These lookups go by scene object name, so CalculationPanels, Principal and
            // ContinueBtn must exist under those names when the state starts.
            Transform MatchesPanelsContainer = GameObject.Find("CalculationPanels").transform;
            //Localizamos Continue
            Transform paneles = GameObject.Find("Principal").transform;
            for (int i = 0;i<paneles.childCount;i++)
            {
                if (paneles.GetChild(i).name == "ContinueBtn")
                {
                    this._continueButton = paneles.GetChild(i).gameObject;
                    break;
                }
            }

            //Localizamos HandsPanel
            for (int i = 0; i< NumPlayers; i++)
            {
                MatchContainers MatchesContainers = default(MatchContainers);

                MatchesContainers.Matchs1 = MatchesPanelsContainer.GetChild(i).GetChild(0).GetChild(0).GetChild(0);
                MatchesContainers.Matchs2 = MatchesPanelsContainer.GetChild(i).GetChild(1).GetChild(0).GetChild(0);

                _matchingPanels.Add(MatchesContainers);
            }
        }

        public override void OnUpdate()
        {
            switch (this._sleep.GetCurrentCase())
            {
                case 0:
                    this._sleep.Load(1, 1);
                    break;
                case 1:
                    this.TryingToMatchAllRemainingsCards();
                    this._sleep.Load(2, 1);
                    break;
                case 2:
                    //Una vez he intentado hacer todos los Matchs, doy la opción al player para seguir
                    if (Continue)
                    {
                        this.Continue = false;
                        this._continueButton.SetActive(true);
                        this._continueButton.GetComponent<Button>().interactable = true;
                        this._countdown = Time.time;
                        _sleep.Load(3, 0);
                    }
                    break;
                case 3:
                    // Counts down from when the button appeared: if it was shown at 10 s and
                    // Time.time is now 25, then 10 + 30 - 25 = 15 is displayed as (15).
                    float RemainingTime = this._countdown + this._maxTime - Time.time;
                    this._continueButton.transform.GetChild(0)
                        .GetComponent<TextMeshProUGUI>()
                        .SetLocalizedText("Continue", "{localeKey} (" + ((int)RemainingTime)+")");

                    // Negative remaining time ends the wait even if the player never acts.
                    if (this.Continue || RemainingTime < 0)
                    {
                        this._sleep.Load(4, 0);
                    }
                    break;
                case 4:
                    this._sleep.Stop();
                    this.OnExit();
                    break;
            }
        }

        private async void TryingToMatchAllRemainingsCards() 
        {
            bool AnotherRound;
            // Rounds repeat while any card moved, because a placed card can let another card fit a
            // panel; the loop ends when a full pass moves nothing or every hand is empty.
            do
            {
                if (AreAllHandsEmpty())
                {
                    break;
                }

                AnotherRound = false;
                List<GameObject> PlayersHands = this.MainDeck.HandsUIContainers;
                foreach (var PlayerHand in PlayersHands)
                {
                    for (int i = 0; i < PlayerHand.transform.childCount; i++)
                    {
                        Cartas_Esp CurrentCard = PlayerHand.transform.GetChild(i).GetComponent<Cartas_Esp>();
                        for (int j = 0; j < this._matchingPanels.Count; j++)
                        {
                            IList<Cartas_Esp> Match1WithCurrentCard = TransformChildrenToCardsList(_matchingPanels[j].Matchs1);
                            IList<Cartas_Esp> Match2WithCurrentCard = TransformChildrenToCardsList(_matchingPanels[j].Matchs2);

                            // Each panel's current cards plus the candidate are tested as a
                            // complete meld; Matchs1 is tried before Matchs2, and the first panel
                            // that accepts the card takes it.
                            Match1WithCurrentCard.Add(CurrentCard);
                            Match2WithCurrentCard.Add(CurrentCard);

                            bool IsMatching1WithCurrentCard = IsHandFullMatched(Match1WithCurrentCard);
                            bool IsMatching2WithCurrentCard = IsHandFullMatched(Match2WithCurrentCard);
                            if (IsMatching1WithCurrentCard)
                            {
                                AnotherRound = true;
                                MoveCardToContainer(PlayerHand.transform.GetChild(i), this._matchingPanels[j].Matchs1);
                                // The pause spaces the moves out on screen, and break stops
                                // checking other panels for a card that has already left the hand.
                                await Task.Delay(this._waitTime);
                                break;
                            }else if (IsMatching2WithCurrentCard)
                            {
                                AnotherRound = true;
                                MoveCardToContainer(PlayerHand.transform.GetChild(i), this._matchingPanels[j].Matchs2);
                                await Task.Delay(this._waitTime);
                                break;
                            }
                        }
                    }
                }
            } while (AnotherRound);

            // Tells case 2 of OnUpdate that matching is over.
            this.Continue = true;
        }

        private void MoveCardToContainer(Transform CardToMove, Transform ContainerTo)
        {
            this.MainDeck.MoveUIElementToUIContainerAndScale(CardToMove, ContainerTo, .3f);
        }


        private bool AreAllHandsEmpty()
        {
            int CurrentCards = 0;
            for (int i = 0; i < this.MainDeck.HandsUIContainers.Count; i++)
            {
                CurrentCards += this.MainDeck.HandsUIContainers[i].transform.childCount;
            }
            // With no hands at all, the total stays 0 and the hands count as empty.
            if (CurrentCards > 0)
                return false;
            else
                return true;
        }

        public override void OnExit()
        {
            this.OnExitCommonCode(ChinchonStatesEnum.END_GAME);
        }
    }
}
