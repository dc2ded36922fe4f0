/*
 * Scores the end of a tutorial round by laying each player's leftover cards onto any matched group
 * they complete. OnEnter builds one pair of match containers per player from the
 * "CalculationPanels" hierarchy and finds the continue button. OnUpdate then steps through cases
 * via Sleep. It holds at case 1, showing a tutorial message, until the tutorial facade reaches
 * step 6. It then starts an async pass that moves cards with pauses between them. That pass and
 * the frame loop run side by side and meet through the Continue flag: when the pass sets it, the
 * button appears with a 30-second countdown. Pressing the button or running out of time ends the
 * state with END_GAME.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Scripts.Utils;
using MatchConfiguration = ScriptableObjects.MatchConfiguration;

namespace ChinchonTutorial
{
    public class CalculationStateChinchonTutorial : Chinchon.ChinchonStateMachine
    {
        //Even in the tutorial, this class works as is
        private Sleep _sleep;
        /// <summary>
        /// One entry per player, each holding the two containers of that player's matched groups.
        /// </summary>
        private IList<MatchContainers> _matchingPanels;
        private GameObject _continueButton;
        private int _waitTime = 1;

        //Continue countdowns
        private readonly int _maxTime = 30;
        /// <summary>
        /// Time.time at which the continue button was shown, the base for the countdown in case 3.
        /// </summary>
        private float _countdown = 0;

        private ChinchonFacadeTutorial Tutorial;
        
        //-- Main states (Entrance)
        public override void OnEnter()
        {
            Tutorial = GameObject.Find("Scripter").GetComponent<ChinchonFacadeTutorial>();
            _matchingPanels = new List<MatchContainers>();
            // Task.Delay takes milliseconds, so the one-second wait becomes 1000.
            _waitTime *= 1000;
            //-----------------------
            //Initial state
            _sleep = new Sleep();
            _sleep.Load(0, 0);
        
            // GetPlayersNames always returns two names, so two panel pairs are built.
            int playersCount = MatchConfiguration.GetInstance().GetPlayersNames().Count;

            Transform calcPanel = GameObject.Find("CalculationPanels").transform;
        
            //We get the continue button
            Transform principal = GameObject.Find("Principal").transform;
            // Keeps the first child of "Principal" named "ContinueBtn"; if there is none the field
            // stays null.
            for (int i = 0; i < principal.childCount; i++)
            {
                if (principal.GetChild(i).name == "ContinueBtn")
                {
                    _continueButton = principal.GetChild(i).gameObject;
                    break;
                }
            }
        
            //Creating matching templates
            for (int i = 0; i < playersCount; i++)
            {
                var matchingPanel = new MatchContainers();

                // Each player's panel must have this fixed shape: child 0 leads down three levels
                // to the first match container and child 1 to the second.
                matchingPanel.Matchs1 = calcPanel
                    .GetChild(i)
                    .GetChild(0)
                    .GetChild(0)
                    .GetChild(0);
                
                matchingPanel.Matchs2 = calcPanel
                    .GetChild(i)
                    .GetChild(1)
                    .GetChild(0)
                    .GetChild(0);

                _matchingPanels.Add(matchingPanel);
            }
        }
    
        //-- Updates every frame
        public override void OnUpdate()
        {
            switch (_sleep.GetCurrentCase())
            {
                case 0:
                    _sleep.Load(1, 0.25f);
                    break;
                
                case 1:
                    //Game algorithm trying to match all the remaining cards
                    if (Tutorial.CurrentCase == 6)
                    {
                        // Not awaited: case 2 is loaded straight away and waits on the Continue
                        // flag that this method sets when it finishes.
                        TryingToMatchAllRemainingsCards();
                        _sleep.Load(2, 1f);
                    } else
                        Tutorial.SetTutoMessage("ChinchonTutorial7", true);
                    break;
                
                case 2:
                    if (Continue)
                    {
                        // Cleared right after use so that it is set again only by whatever answers
                        // the continue button.
                        Continue = false;
                        _continueButton.SetActive(true);
                        _continueButton.GetComponent<UnityEngine.UI.Button>().interactable = true;
                        _countdown = Time.time;
                        _sleep.Load(3, 0);
                    }
                    break;

                case 3:
                    // For example, shown at Time.time 100 and now at 112.4, it gives 100 + 30 -
                    // 112.4 = 17.6, displayed as 17.
                    var remainingTime = _countdown + _maxTime - Time.time;
                    _continueButton.transform.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().SetLocalizedText("Continue", "{localeKey} (" + ((int) remainingTime).ToString() + ")");

                    // Ends on either the Continue flag or the countdown going below zero, so the
                    // state leaves after about 30 seconds with no input.
                    if (Continue || remainingTime < 0)
                    {
                        _sleep.Load(4, 0);
                    }
                    break;
                
                case 4:
                    _sleep.Stop();
                    OnExit();
                    break;
            }
        }

        /// <summary>
        /// Works through the cards in every hand and tests each card against both match containers
        /// of every panel. A test copies the container's cards, adds the candidate and asks
        /// IsHandFullMatched whether the result is fully matched. On the first fit the card is
        /// moved, the method waits _waitTime, and it goes on to the next card index. A move can
        /// make other cards fit and shifts the following cards down one index, so any move triggers
        /// another full pass. The loop stops when a pass moves nothing or all hands are empty.
        /// </summary>
        private async void TryingToMatchAllRemainingsCards()
        {
            bool AnotherRound;
            do
            {
                if (AreAllHandsEmpty()) //Game ended, skip!
                {
                    break;
                }

                AnotherRound = false;
                List<GameObject> PlayersHands = MainDeck.HandsUIContainers;
                //Cycling all players
                foreach (var PlayerHand in PlayersHands) //Each player
                {
                    for (int i = 0; i < PlayerHand.transform.childCount; i++) //Card management
                    {
                        Cartas_Esp CurrentCard = PlayerHand.transform.GetChild(i).GetComponent<Cartas_Esp>();
                        for (int j = 0; j < _matchingPanels.Count; j++) //Trying to match with any compatibility
                        {
                            var Match1WithCurrentCard = Chinchon.ChinchonOperations.TransformChildrenToCardsList(_matchingPanels[j].Matchs1);
                            var Match2WithCurrentCard = Chinchon.ChinchonOperations.TransformChildrenToCardsList(_matchingPanels[j].Matchs2);
                            Match1WithCurrentCard.Add(CurrentCard);
                            Match2WithCurrentCard.Add(CurrentCard);

                            bool IsMatching1WithCurrentCard = Chinchon.ChinchonOperations.IsHandFullMatched(Match1WithCurrentCard);
                            bool IsMatching2WithCurrentCard = Chinchon.ChinchonOperations.IsHandFullMatched(Match2WithCurrentCard);

                            //Once we have the bool value we can access to the container and add the card
                            if (IsMatching1WithCurrentCard)
                            {
                                AnotherRound = true;
                                MoveCardToContainer(PlayerHand.transform.GetChild(i), _matchingPanels[j].Matchs1);
                                await Task.Delay(_waitTime);
                                break;
                            }

                            if (IsMatching2WithCurrentCard)
                            {
                                AnotherRound = true;
                                MoveCardToContainer(PlayerHand.transform.GetChild(i), _matchingPanels[j].Matchs2);
                                await Task.Delay(_waitTime);
                                break;
                            }
                        }
                    }
                }
            } while (AnotherRound);

            // Signals case 2 that card moving has finished.
            Continue = true;
        }

        private void MoveCardToContainer(Transform CardToMove, Transform ContainerTo)
        {
            // The 0.3f is passed as the scale for the moved card.
            MainDeck.MoveUIElementToUIContainerAndScale(CardToMove, ContainerTo, 0.3f);
        }

        //Checking is any hand contains a card
        private bool AreAllHandsEmpty()
        {
            // Sums the card counts of all hands; with zero hands the sum is also zero and the
            // method returns true.
            int HandsSize = 0;
            for (int i = 0; i < MainDeck.HandsUIContainers.Count; i++)
            {
                HandsSize += MainDeck.HandsUIContainers[i].transform.childCount;
            }

            if (HandsSize > 0) return false;
            return true;
        }

        //-- Exit
        public override void OnExit()
        {
            OnExitCommonCode(Chinchon.ChinchonStatesEnum.END_GAME);
        }
    }
}
