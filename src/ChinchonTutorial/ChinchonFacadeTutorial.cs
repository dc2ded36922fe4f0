/*
 * Runs a scripted two-player chinchón tutorial round. StartGame builds a table of tutorial state
 * objects keyed by ChinchonStatesEnum and enters START_GAME, and Update then runs the current
 * state's OnUpdate every frame. States hand control back through ChangeStateAndOnEnter, which
 * swaps the state, calls its OnEnter and then adjusts the UI for the state being entered or left,
 * remembering which player closed the round. Player 0 is the human and player 1 the CPU
 * throughout. In SELECT_HAND and CALCULATION the UI callbacks AddRemoveCardToMatchContainer and
 * ContinueToNextState gate and advance play, and END_GAME then adds round scores to
 * MatchConfiguration and decides whether the match is won. Tutorial states poll CurrentCase, which
 * Clicked advances, to hold each step until its message is dismissed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Chinchon;
using Chinchon.IA;
using DG.Tweening;
using Interfaces;
using Scripts.Alvimex;
using Scripts.Utils;
using ScriptableObjects;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ChinchonTutorial
{
    public class ChinchonFacadeTutorial : MonoBehaviour, IGame
    {
        /// <summary>
        /// Maps each phase to its single state object. GetCurrentEnumState and ShowCurrentPlayer
        /// compare states by reference against these entries, so each enum value must keep the same
        /// instance for the whole game.
        /// </summary>
        private Dictionary<ChinchonStatesEnum, ChinchonStateMachine> _statesTable = new Dictionary<ChinchonStatesEnum, ChinchonStateMachine>();
        public Deck NewDeck;
        public GameObject ScreenBlocker;
        public Toggle PlayerCloseToggle;
        public Transform MainPanel;
        public Transform CalculationPanels;
        private Transform CalculationPanel1;
        private Transform CalculationPanel1Bottom;
        private Transform CalculationPanel2;
        private Transform CalculationPanel2Bottom;
        public GameObject ContinueButton;
        public GameObject EndPanel;
        public List<GameObject> PhysicalsContainers;
        public List<GameObject> PlayersBGs;
        public List<TextMeshProUGUI> PlayersLabels;
        [HideInInspector]
        public int _closingPlayer { get; set; }
        /// <summary>
        /// Set to the closing player when one of their match containers holds all seven cards. A
        /// value of -1 means no chinchón this round, and any other value ends the match in
        /// END_GAME.
        /// </summary>
        private int _chinchonWinner;
        /// <summary>
        /// Set to the closing player when they laid every card without a seven-card match. That
        /// player's round value becomes -10 in END_GAME.
        /// </summary>
        private int _less10Winner;
        public string CurrentStateEnum;
        [Header("Hidden Vars")] [HideInInspector] [SerializeField]
        private Animations _animations;

        /// <summary>
        /// State run by Update each frame; it is replaced only through ChangeState.
        /// </summary>
        private ChinchonStateMachine _currentState;

        //Tutorial vars
        
        [Header("Tutorial Vars")]
        public GameObject TutorialPanel;
        public Button TutorialButton;
        public TextMeshProUGUI TutorialText;
        /// <summary>
        /// Tutorial step counter polled by the states. It starts at -1, so the first Clicked brings
        /// it to 0, which is the step StartStateChinchonTutorial waits for.
        /// </summary>
        public int CurrentCase=-1;

        public void StartGame()
        {
            // Names are indexed by label position, so the configuration must hold at least as many
            // names as there are PlayersLabels.
            IList<string> players = MatchConfiguration.GetInstance().GetPlayersNames();
            List<int> playerNumbers = new List<int>();
            // Row i+1 of the score table belongs to player i, and END_GAME uses the same offset
            // when it writes scores.
            Transform scoreTable = EndPanel.transform.GetChild(1);
            // -1 marks that no closer and no winner exist yet.
            _closingPlayer = _chinchonWinner = _less10Winner = -1;
            for (int i = 0; i < PlayersLabels.Count; i++)
            {
                PlayersLabels[i].text = players[i];
                scoreTable.GetChild(i + 1).gameObject.SetActive(true);
                scoreTable.GetChild(i + 1).GetChild(0).GetComponent<TextMeshProUGUI>().text = players[i];
                // One player number per label, 0..n-1; it only sizes the per-player data in
                // ChinchonOperations.
                playerNumbers.Add(i);
            }

            // CalculationPanels children are expected in this order: the two match panels, which
            // CALCULATION indexes by player number, followed by their bottom anchor targets.
            CalculationPanel1 = CalculationPanels.GetChild(0);
            CalculationPanel2 = CalculationPanels.GetChild(1);
            CalculationPanel1Bottom = CalculationPanels.GetChild(2);
            CalculationPanel2Bottom = CalculationPanels.GetChild(3);
            DisableBackgrounds();
            // InitializateStates uses Dictionary.Add, so calling StartGame twice on one instance
            // throws on the duplicate keys.
            InitializateStates();
            ChinchonOperations.ReSetOperations(MainPanel, this, playerNumbers);
            _animations = GetComponent<Animations>();
            // Only START_GAME receives Initialization here, and only after ChangeState has pointed
            // _currentState at it. OnEnter must follow Initialization because the start state uses
            // the deck and the physical containers.
            ChangeState(ChinchonStatesEnum.START_GAME);
            _currentState.Initialization(NewDeck, PhysicalsContainers, _animations, this, ScreenBlocker);
            _currentState.OnEnter();
        }

        /// <summary>
        /// Creates one instance per phase. The discard state gets the close toggle and player 0,
        /// and the CPU state wraps EasyIAChinchon for player 1.
        /// </summary>
        private void InitializateStates()
        {
            //First row has the two phases before passing to express state
            _statesTable.Add(ChinchonStatesEnum.START_GAME, new StartStateChinchonTutorial());
            //First row -> PLayer choices, cpu has its specific state probably going to be merged with player ones
            _statesTable.Add(ChinchonStatesEnum.PLAYER_DRAW, new PlayerDrawStateChinchonTutorial());
            _statesTable.Add(ChinchonStatesEnum.PLAYER_DISCARD, new PlayerDiscardStateChinchonTutorial(PlayerCloseToggle, 0 /*Player zero humano*/));
            
            _statesTable.Add(ChinchonStatesEnum.CPU,
                new CPUStateChinchonTutorial(new EasyIAChinchon(), 1 /*Player one maquina*/));
            //First row -> End goal
            _statesTable.Add(ChinchonStatesEnum.CLOSE_GAME, new CloseGameStateChinchonTutorial());
            _statesTable.Add(ChinchonStatesEnum.SELECT_HAND, new SelectHandStateChinchonTutorial());
            _statesTable.Add(ChinchonStatesEnum.CALCULATION, new CalculationStateChinchonTutorial());
            _statesTable.Add(ChinchonStatesEnum.END_GAME, new EndGameStateChinchonTutorial());
        }

        /// <summary>
        /// Swaps the active state without calling any of its hooks, and keeps a readable copy of
        /// the state name in a public field.
        /// </summary>
        private void ChangeState(ChinchonStatesEnum NewState)
        {
            _currentState = _statesTable[NewState];
            CurrentStateEnum = NewState.ToString();
        }

        /// <summary>
        /// States call this to move on. It reads the old state before switching and enters the new
        /// one before changing any UI, so the UI code below already sees the new _currentState.
        /// </summary>
        public void ChangeStateAndOnEnter(ChinchonStatesEnum NewState)
        {
            ChinchonStatesEnum OldState = GetCurrentEnumState();
            // Leaving a turn state records that turn's player as the closer. Only these two states
            // end a turn, so when CLOSE_GAME follows, the stored value is the player who closed.
            if (OldState is ChinchonStatesEnum.PLAYER_DISCARD or ChinchonStatesEnum.CPU)
            {
                _closingPlayer = _currentState.GetPlayerNumber();
            }

            ChangeState(NewState);
            _currentState.OnEnter();
            //Switch the UI controls
            if (NewState == ChinchonStatesEnum.PLAYER_DISCARD)
            {

                // Runs after OnEnter, so the toggle is shown and made interactable after the
                // discard state locked it. The tutorial discard state disables it again on its
                // next update.
                SwitchCloseButton();
                SwitchPlayerCards();
            }
            else if (OldState == ChinchonStatesEnum.START_GAME)
            {
                //Save the AI matches after second round as per proper game's specs
                var cards = new List<Cartas_Esp>();
                // Reached when leaving START_GAME for any state other than PLAYER_DISCARD. The CPU
                // hand is read from its UI container in child order right after the deal.
                Transform containerTransform = NewDeck.HandsUIContainers[1].transform;
                for (var i = 0; i < containerTransform.childCount; ++i)
                {
                    cards.Add(containerTransform.GetChild(i).GetComponent<Cartas_Esp>());
                }

                ChinchonOperations.SaveMatchesForPlayer(cards, 1);
            }
            else if (NewState == ChinchonStatesEnum.SELECT_HAND)
            {
                CalculationPanel1.gameObject.SetActive(true);
                //Set Continue Button as non interactable as its default sate and depending on the card matching
                //Or a player with low value closing the round will be different.
                ContinueButton.SetActive(true);
                ContinueButton.GetComponent<Button>().interactable = false;
                // The SELECT_HAND state is told who closed, so it works on that player's hand.
                _currentState.SetPlayerNumber(_closingPlayer);
                var containerTransform = NewDeck.HandsUIContainers[0].transform;
                var normalColour = new Color(1.0f, 1.0f, 1.0f);
                // A CPU closer needs no layout from the user, so the button starts enabled. A
                // human closer must first lay out valid matches.
                if (_closingPlayer != 0)
                {
                    ContinueButton.GetComponent<Button>().interactable = true;
                }

                //Restore the normal colour to the other player as well as raycast target which have been disabled since second round
                for (var i = 0; i < containerTransform.childCount; ++i)
                {
                    var child = containerTransform.GetChild(i);
                    child.GetComponent<Image>().raycastTarget = true;
                    child.GetComponent<Image>().color = normalColour;
                }

                // Reveals the CPU's cards by loading each face sprite from Resources at
                // Barajas/<DeckName>/<card nombre>.
                for (int i = 0; i < NewDeck.HandsUIContainers[1].transform.childCount; ++i)
                {
                    var child = NewDeck.HandsUIContainers[1].transform.GetChild(i);
                    child.GetComponent<Image>().sprite = Resources.Load<Sprite>("Barajas/" + MatchConfiguration.GetInstance().DeckName + "/" + child.GetComponent<Cartas_Esp>().nombre);
                }
            }
            else if (NewState == ChinchonStatesEnum.CALCULATION)
            {
                CalculationPanel2.gameObject.SetActive(true);
                ContinueButton.SetActive(false);
                ContinueButton.GetComponent<Button>().interactable = false;
                _currentState.SetPlayerNumber(_closingPlayer);
                // Children 0 and 1 of CalculationPanels are the two match panels, so the closing
                // player's number picks that player's panel. Each panel holds its two match
                // containers three levels down.
                var handMatchContainers = CalculationPanels.GetChild(_closingPlayer);
                var handMatchContainer1 = handMatchContainers.GetChild(0).GetChild(0).GetChild(0);
                var handMatchContainer2 = handMatchContainers.GetChild(1).GetChild(0).GetChild(0);
                var playerUIContainer = NewDeck.HandsUIContainers[_closingPlayer];
                //Check the amount of cards left in the container
                if (playerUIContainer.transform.childCount == 0)
                {
                    if (handMatchContainer1.childCount == 7 || handMatchContainer2.childCount == 7)
                    {
                        _chinchonWinner = _closingPlayer;
                    }
                    else
                    {
                        _less10Winner = _closingPlayer;
                    }
                }
            }
            else if (NewState == ChinchonStatesEnum.END_GAME)
            {
                //First no more need to show this canvas
                MainPanel.gameObject.SetActive(false);
                //Calculate the value of the cards in each player's container in local variables
                List<int> cardValueForPlayers = new List<int> {0, 0, 0, 0, 0};
                foreach (var physicalsContainer in PhysicalsContainers)
                {
                    physicalsContainer.SetActive(false);
                }

                EndPanel.SetActive(true);
                EndPanel.transform.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().SetLocalizedText("Round", 
                    "{localeKey}: " + MatchConfiguration.GetInstance().CurrentRound);
                // lowestPlayer ends as the first player with the strictly lowest total below 200,
                // so ties keep the earlier index.
                int lowestPlayer = -1;
                int lowestScore = 200;
                for (var j = 0; j < PlayersLabels.Count; j++)
                {
                    var containerTransform = NewDeck.HandsUIContainers[j].transform;
                    for (var i = 0; i < containerTransform.childCount; ++i)
                    {
                        // A round value is the sum of numCarta over the cards still in hand; for
                        // example, cards 2, 5 and 10 give 17.
                        cardValueForPlayers[j] += containerTransform.GetChild(i).GetComponent<Cartas_Esp>().numCarta;
                    }

                    // The closer who laid every card has an empty hand and a sum of 0, which is
                    // replaced by -10.
                    if (_closingPlayer == j && _less10Winner == j)
                    {
                        cardValueForPlayers[j] = -10;
                    }

                    // Adds the round value to the running match total, then writes the round value
                    // to column 1 and the total to column 2 of the player's row.
                    MatchConfiguration.GetInstance().CurrentScores[j] += cardValueForPlayers[j];
                    EndPanel.transform.GetChild(1).GetChild(j + 1).GetChild(1).GetComponent<TextMeshProUGUI>().text = cardValueForPlayers[j].ToString();
                    EndPanel.transform.GetChild(1).GetChild(j + 1).GetChild(2).GetComponent<TextMeshProUGUI>().text = MatchConfiguration.GetInstance().CurrentScores[j].ToString();
                    if (MatchConfiguration.GetInstance().CurrentScores[j] < lowestScore)
                    {
                        lowestScore = MatchConfiguration.GetInstance().CurrentScores[j];
                        lowestPlayer = j;
                    }
                    
                }

                // A chinchón wins the match whatever the totals are.
                if (_chinchonWinner >= 0)
                    lowestPlayer = _chinchonWinner;

                for (var i = 0; i < PlayersLabels.Count; i++)
                {
                    // The match ends when any total reaches 100 or a chinchón was made. The winner
                    // shown is lowestPlayer; for example, totals of 104 and 60 crown player 1.
                    if (MatchConfiguration.GetInstance().CurrentScores[i] >= 100 ||
                        _chinchonWinner >= 0)
                    {
                        // The return at the end of this block makes the hide, message, highlight
                        // and sound happen once, however many players pass the test.
                        EndPanel.transform.GetChild(2).gameObject.SetActive(false);
                        _animations.ShowMessage("WinsMatch","{localeKey}: " + MatchConfiguration.GetInstance().GetPlayersNames()[lowestPlayer], 2f);
						
						
                        EndPanel.transform.GetChild(1).GetChild(lowestPlayer + 1).GetChild(0).GetComponent<TextMeshProUGUI>().color = 
                            Color.yellow;
                        EndPanel.transform.GetChild(1).GetChild(lowestPlayer + 1).GetChild(1).GetComponent<TextMeshProUGUI>().color =
                            Color.yellow;
                        EndPanel.transform.GetChild(1).GetChild(lowestPlayer + 1).GetChild(2).GetComponent<TextMeshProUGUI>().color = 
                            Color.yellow;
                       
									
						// The human, player 0, hears the win sound after making the chinchón, or
						// after having the lowest total when nobody made one.
						if (lowestPlayer == 0 && _chinchonWinner < 0 || _chinchonWinner == 0)
							Sonido.Instance.Play(SONIDO_NOMBRE.GANAR);
						else
							Sonido.Instance.Play(SONIDO_NOMBRE.PERDER);
						
                        return;
                    }
                }
				
				// When the match goes on, a short win or loss cue depends on whether the human
				// holds the lowest total.
				if (lowestPlayer == 0)
					Sonido.Instance.Play(SONIDO_NOMBRE.WIN_SHORT);
				else
					Sonido.Instance.Play(SONIDO_NOMBRE.LOSE_SHORT);
            }
        }
		
		

        /// <summary>
        /// Shows and enables the close toggle only when the current player's hand has droppable
        /// cards. It never hides the toggle; the discard state's OnExit does that.
        /// </summary>
        private void SwitchCloseButton()
        {
            IList<Cartas_Esp> droppableCards =
                ChinchonOperations.GetDroppableCards(GetPlayerUIHand(_currentState.GetPlayerNumber()));
            if (droppableCards.Count > 0)
            {
                PlayerCloseToggle.gameObject.SetActive(true);
                PlayerCloseToggle.interactable = true;
            }
        }

        /// <summary>
        /// When the player has chosen to close, cards that cannot be dropped are greyed and stop
        /// receiving raycasts, so only droppable cards can be picked. Otherwise every card in the
        /// hand is restored.
        /// </summary>
        public void SwitchPlayerCards()
        {
            int playerNum = _currentState.GetPlayerNumber();
            Transform containerTransform = NewDeck.HandsUIContainers[playerNum].transform;
            //If the player is closing the game, the closing card of each hand can be on its UI cards container
            if (IsPlayerClosing())
            {
                //Grey colour for deactivation
                var greyColour = new Color(0.5f, 0.5f, 0.5f);
                IList<Cartas_Esp> droppableCards = ChinchonOperations.GetDroppableCards(GetPlayerUIHand(playerNum));
                //We sweep the cards and set them as such based on the droping check
                for (var i = 0; i < containerTransform.childCount; ++i)
                {
                    var child = containerTransform.GetChild(i);
                    if (!droppableCards.Contains(child.GetComponent<Cartas_Esp>()))
                    {
                        child.GetComponent<Image>().raycastTarget = false;
                        child.GetComponent<Image>().color = greyColour;
                    }
                }
            }
            else
            {
                //Restore the normal colour and raycast target for the cards in UI container
                var normalColour = new Color(1.0f, 1.0f, 1.0f);
                for (var i = 0; i < containerTransform.childCount; ++i)
                {
                    var child = containerTransform.GetChild(i);
                    child.GetComponent<Image>().raycastTarget = true;
                    child.GetComponent<Image>().color = normalColour;
                }
            }
        }


        /// <summary>
        /// Re-evaluates the continue button from scratch on each call. The button is disabled first
        /// and re-enabled only if the current layout passes the rules below.
        /// </summary>
        public void AddRemoveCardToMatchContainer()
        {
            ChinchonStatesEnum currentState = GetCurrentEnumState();
            var playerMatchContainer1 = CalculationPanel1.GetChild(0).GetChild(0).GetChild(0);
            var playerMatchContainer2 = CalculationPanel1.GetChild(1).GetChild(0).GetChild(0);
            var playerContainerTransform = NewDeck.HandsUIContainers[0].transform;
            ContinueButton.GetComponent<Button>().interactable = false;
            //If contains three cards check that really are sequential as it has not a check method like this
            //Also rolled back
            bool fullCheckP1 = ChinchonOperations.IsHandFullMatched(playerMatchContainer1);
            bool fullCheckP2 = ChinchonOperations.IsHandFullMatched(playerMatchContainer2);
            //Check where we are in the game
            if (currentState == ChinchonStatesEnum.SELECT_HAND)
            {
                //Only for player 1 (0)
                if (_closingPlayer == 0)
                {
                    //Now all lock ups are depending on the closing player's situation
                    //If the moved card was the last one on the container and the hand is a chinchon the button must be available
                    if (playerMatchContainer1.childCount == 7 & fullCheckP1 ||
                        playerMatchContainer2.childCount == 7 & fullCheckP2)
                    {
                        ContinueButton.GetComponent<Button>().interactable = true;
                    }
                    else
                            //btn cannot be blocked as youre already out no matter which state, just move the last card
                        if (playerContainerTransform.childCount == 0)
                        {
                            // With no cards left in hand, both containers must hold 3 or 4 matched
                            // cards; for example, 3 and 4 together make seven.
                            if (playerMatchContainer1.childCount is > 2 and < 5 & fullCheckP1 &&
                                playerMatchContainer2.childCount is > 2 and < 5 & fullCheckP2)
                            {
                                ContinueButton.GetComponent<Button>().interactable = true;
                            }
                        }
                        //Check handcontainer for any 1 remaining card to enable (or disable) the continue button
                        else if (playerContainerTransform.childCount == 1)
                        {
                            // With one card left, it must be worth under 6, and the other six must
                            // form two matched groups of three or one matched group of six. For
                            // example, groups of 3 and 3 with a leftover 4 enable the button.
                            if (playerContainerTransform.GetChild(0).GetComponent<Cartas_Esp>().numCarta < 6)
                            {
                                if (playerMatchContainer1.childCount == 3 && fullCheckP1 &&
                                    playerMatchContainer2.childCount == 3 & fullCheckP2 ||
                                    ((playerMatchContainer1.childCount == 6 & fullCheckP1) ||
                                     playerMatchContainer2.childCount == 6 & fullCheckP2))
                                {
                                    ContinueButton.GetComponent<Button>().interactable = true;
                                }
                            }
                        }
                }
                //Only for player 2 (CPU)
                else
                {
                    // For a CPU closer the button is on unless a non-empty human container is not
                    // fully matched, and the checks stop at the first broken container.
                    ContinueButton.GetComponent<Button>().interactable = true;
                    //Same checks but only making the button not available instead
                    if (playerMatchContainer1.childCount > 0 && !fullCheckP1)
                    {
                        ContinueButton.GetComponent<Button>().interactable = false;
                    }
                    else if (playerMatchContainer2.childCount > 0 && !fullCheckP2)
                    {
                        ContinueButton.GetComponent<Button>().interactable = false;
                    }
                }
            }
            else if (currentState == ChinchonStatesEnum.CALCULATION)
            {
                // During CALCULATION the button stays on, and each call undoes at most one
                // misplaced card. The first container that fails its check, in the order human 1,
                // human 2, CPU 1, CPU 2, returns its newest child.
                ContinueButton.GetComponent<Button>().interactable = true;
                var cpuMatchContainer1 = CalculationPanel2.GetChild(0).GetChild(0).GetChild(0);
                var cpuMatchContainer2 = CalculationPanel2.GetChild(1).GetChild(0).GetChild(0);
                bool cpuFullCheck1 = ChinchonOperations.IsHandFullMatched(cpuMatchContainer1);
                bool cpuFullCheck2 = ChinchonOperations.IsHandFullMatched(cpuMatchContainer2);
                Transform cpuContainerTransform = NewDeck.HandsUIContainers[1].transform;
                //If any container is not full matched or any card is moved around a container to any another one
                //We move back a card to its original container
                if (!fullCheckP1)
                {
                    Transform newChild = playerMatchContainer1.GetComponent<ChildrenChange>().GetNewChildTransform();
                    SendCardBackToOriginalContainer(playerContainerTransform,
                        cpuContainerTransform, newChild);
                }
                else if (!fullCheckP2)
                {
                    Transform newChild = playerMatchContainer2.GetComponent<ChildrenChange>().GetNewChildTransform();
                    SendCardBackToOriginalContainer(playerContainerTransform,
                        cpuContainerTransform, newChild);
                }
                else if (!cpuFullCheck1)
                {
                    Transform newChild = cpuMatchContainer1.GetComponent<ChildrenChange>().GetNewChildTransform();
                    SendCardBackToOriginalContainer(playerContainerTransform,
                        cpuContainerTransform, newChild);
                }
                else if (!cpuFullCheck2)
                {
                    Transform newChild = cpuMatchContainer2.GetComponent<ChildrenChange>().GetNewChildTransform();
                    SendCardBackToOriginalContainer(playerContainerTransform,
                        cpuContainerTransform, newChild);
                }
            }
        }

        /// <summary>
        /// Returns a card to the hand it came from by tag: UI1 goes to the human hand and UI2 to
        /// the CPU hand. A null card or any other tag leaves it where it is.
        /// </summary>
        private static void SendCardBackToOriginalContainer(Transform PlayerHand, Transform Player2Hand,
            Transform NewChild)
        {
            if (NewChild != null)
            {
                if (NewChild.CompareTag("UI1"))
                {
                    NewChild.SetParent(PlayerHand);
                }
                else if (NewChild.CompareTag("UI2"))
                {
                    NewChild.SetParent(Player2Hand);
                }
            }
        }

        /// <summary>
        /// Hides the button and signals the current state through Continue. In SELECT_HAND it also
        /// freezes the layout for CALCULATION.
        /// </summary>
        public void ContinueToNextState()
        {
            ContinueButton.SetActive(false);
            if (GetCurrentEnumState() == ChinchonStatesEnum.SELECT_HAND)
            {
                _currentState.Continue = true;
                List<Cartas_Esp> matchesSorted = new List<Cartas_Esp>();
                var playerMatchContainer1 = CalculationPanel1.GetChild(0).GetChild(0).GetChild(0);
                for (var i = 0; i < playerMatchContainer1.childCount; ++i)
                {
                    matchesSorted.Add(playerMatchContainer1.GetChild(i).GetComponent<Cartas_Esp>());
                }

                // The human's two laid-out groups are saved, in container order, as player 0's
                // matches.
                ChinchonOperations.PlayersMatchs1[0] = matchesSorted;

                matchesSorted = new List<Cartas_Esp>();
                playerMatchContainer1 = CalculationPanel1.GetChild(1).GetChild(0).GetChild(0);
                for (var i = 0; i < playerMatchContainer1.childCount; ++i)
                {
                    matchesSorted.Add(playerMatchContainer1.GetChild(i).GetComponent<Cartas_Esp>());
                }

                ChinchonOperations.PlayersMatchs2[0] = matchesSorted;
                //Scale Canvas
                Animations.ScaleUIElement(CalculationPanel1.gameObject, 0.5f, 0.75f);
                Animations.MoveUIElementToAnotherPosition(CalculationPanel1.gameObject,
                    CalculationPanel1Bottom.position, 0.75f);
                //Now we put the contents of the cpu's player containers needed for the second stage
                var playerOpponent = 1;
                //Move the colliding player hand where it has to be in the current panel
                var cpuMatchContainer1 = CalculationPanel2.transform.GetChild(0).GetChild(0).GetChild(0);
                // The CPU's stored matches are pulled out of its hand into the second panel's two
                // containers.
                IList<Cartas_Esp> opponentMatch1 = ChinchonOperations.PlayersMatchs1[playerOpponent];
                var playerOpponentContainerTransform = NewDeck.HandsUIContainers[playerOpponent].transform;
                ChangeParentOnSelectedCards(cpuMatchContainer1, opponentMatch1,
                    playerOpponentContainerTransform);
                var cpuMatchContainer2 = CalculationPanel2.transform.GetChild(1).GetChild(0).GetChild(0);
                IList<Cartas_Esp> opponentMatch2 = ChinchonOperations.PlayersMatchs2[playerOpponent];
                ChangeParentOnSelectedCards(cpuMatchContainer2, opponentMatch2,
                    playerOpponentContainerTransform);
                Animations.ScaleUIElement(CalculationPanel2.gameObject, 0.5f, 0.75f);
                Animations.MoveUIElementToAnotherPosition(CalculationPanel2.gameObject,
                    CalculationPanel2Bottom.position, 0.75f);
                //Now we scan the four match containers and remove the cards's draggable script so
                // we prevent the double dragging event when operating with the next buttons.
                RemoveDraggableInChildren(CalculationPanel1.GetChild(0).GetChild(0).GetChild(0));
                RemoveDraggableInChildren(CalculationPanel1.GetChild(1).GetChild(0).GetChild(0));
                // Horizontal scrolling is turned off on all four scroll views so the laid-out
                // groups stay in place.
                CalculationPanel1.GetChild(0).GetComponent<ScrollRect>().horizontal = false;
                CalculationPanel1.GetChild(1).GetComponent<ScrollRect>().horizontal = false;
                RemoveDraggableInChildren(CalculationPanel2.GetChild(0).GetChild(0).GetChild(0));
                RemoveDraggableInChildren(CalculationPanel2.GetChild(1).GetChild(0).GetChild(0));
                CalculationPanel2.GetChild(0).GetComponent<ScrollRect>().horizontal = false;
                CalculationPanel2.GetChild(1).GetComponent<ScrollRect>().horizontal = false;
                CalculationPanel1.GetChild(0).GetChild(0).GetChild(0).tag = "Container";
                CalculationPanel1.GetChild(1).GetChild(0).GetChild(0).tag = "Container";
                CalculationPanel2.GetChild(0).GetChild(0).GetChild(0).tag = "Container";
                CalculationPanel2.GetChild(1).GetChild(0).GetChild(0).tag = "Container";
                //Remove draggable from the player's UI cards container
                for (var i = 0; i < NewDeck.HandsUIContainers.Count; ++i)
                {
                    RemoveDraggableInChildren(NewDeck.HandsUIContainers[i].transform);
                }
            }
            else if (GetCurrentEnumState() == ChinchonStatesEnum.CALCULATION)
            {
                _currentState.Continue = true;
            }
        }

        /// <summary>
        /// Unity defers Destroy to the end of the frame, so the components still exist for the rest
        /// of this frame.
        /// </summary>
        private static void RemoveDraggableInChildren(Transform Container)
        {
            for (var i = 0; i < Container.childCount; ++i)
            {
                Destroy(Container.GetChild(i).GetComponent<Draggable>());
            }
        }

        /// <summary>
        /// Copies the hand's children first because SetParent removes them from NextPlayerHand
        /// during iteration. A child moves when its identifier matches any card in MatchsList.
        /// </summary>
        private static void ChangeParentOnSelectedCards(Transform NewParent, IList<Cartas_Esp> MatchsList,
            Transform NextPlayerHand)
        {
            List<Transform> children = new List<Transform>();
            for (var i = 0; i < NextPlayerHand.childCount; i++)
                children.Add(NextPlayerHand.GetChild(i));

            foreach (var child in children)
                foreach (var item in MatchsList)
                    if (item.GetIdentifier() == child.GetComponent<Cartas_Esp>().GetIdentifier())
                        child.SetParent(NewParent);
        }

        /// <summary>
        /// Requires a recorded closer, since _closingPlayer is -1 until a turn ends.
        /// </summary>
        public string ClosingPlayerName()
        {
            return MatchConfiguration.GetInstance().GetPlayersNames()[_closingPlayer];
        }

        public ChinchonStateMachine GetCurrentState()
        {
            return _currentState;
        }

        /// <summary>
        /// Reverse lookup by reference over the table. It falls back to START_GAME when
        /// _currentState is not in the table, for example before StartGame.
        /// </summary>
        public ChinchonStatesEnum GetCurrentEnumState()
        {
            foreach (var item in _statesTable)
            {
                if (item.Value == _currentState)
                {
                    return item.Key;
                }
            }

            return ChinchonStatesEnum.START_GAME;
        }

        /// <summary>
        /// Highlights the active player first, then runs the state logic, which may switch states
        /// inside OnUpdate.
        /// </summary>
        private void Update()
        {
            ShowCurrentPlayer();
            _currentState.OnUpdate();
        }

        /// <summary>
        /// Sets every player background to 40% opacity and keeps its RGB.
        /// </summary>
        private void DisableBackgrounds()
        {
            foreach (var item in PlayersBGs)
            {
                var backgroundImage = item.GetComponent<Image>();
                backgroundImage.color = new Color(backgroundImage.color.r, backgroundImage.color.g, backgroundImage.color.b, 0.4f);
            }
        }

        /// <summary>
        /// Recomputed every frame. All backgrounds are dimmed, then the human's is raised to full
        /// opacity during draw or discard and the CPU's during the CPU state; other states leave
        /// all of them dimmed.
        /// </summary>
        private void ShowCurrentPlayer()
        {
            DisableBackgrounds();
            if (_currentState == _statesTable[ChinchonStatesEnum.PLAYER_DRAW] ||
                _currentState == _statesTable[ChinchonStatesEnum.PLAYER_DISCARD])
            {
                var backgroundImage = PlayersBGs[0].GetComponent<Image>();
                backgroundImage.color = new Color(backgroundImage.color.r, backgroundImage.color.g, backgroundImage.color.b, 1f);
            }
            else if (_currentState == _statesTable[ChinchonStatesEnum.CPU])
            {
                var backgroundImage = PlayersBGs[1].GetComponent<Image>();
                backgroundImage.color = new Color(backgroundImage.color.r, backgroundImage.color.g, backgroundImage.color.b, 1f);
            }
        }

        /// <summary>
        /// Builds the hand list from the UI container's children in display order.
        /// </summary>
        private IList<Cartas_Esp> GetPlayerUIHand(int Player)
        {
            List<Cartas_Esp> playerHand = new List<Cartas_Esp>();
            Transform containerTransform = NewDeck.HandsUIContainers[Player].transform;
            for (int i = 0; i < containerTransform.childCount; ++i)
            {
                playerHand.Add(containerTransform.GetChild(i).GetComponent<Cartas_Esp>());
            }

            return playerHand;
        }

        /// <summary>
        /// Closing counts only while the toggle is active in the hierarchy and checked.
        /// </summary>
        public bool IsPlayerClosing()
        {
            return PlayerCloseToggle.gameObject.activeInHierarchy && PlayerCloseToggle.isOn;
        }

        /// <summary>
        /// Hands the dropped card to the current state; the discard state waits for it to become
        /// non-null.
        /// </summary>
        public void SetThrownCard(Cartas_Esp Card)
        {
            _currentState.ThrownCard = Card;
        }

        #region TutorialCode

        /// <summary>
        /// Dismisses the tutorial panel and advances the step that the states poll.
        /// </summary>
        public void Clicked()
        {
            TutorialPanel.SetActive(false);
            
            CurrentCase++;
        }
        
        /// <summary>
        /// Text is a localisation key. The panel is shown only when Activate is true, and states
        /// call this every frame while they wait on a step.
        /// </summary>
        public void SetTutoMessage(string Text, bool Activate = false)
        {
            if(Activate)
                TutorialPanel.SetActive(true);
            
            TutorialText.SetLocalizedText(Text, "{localeKey}");
        }
        #endregion
        
    }
}
