/*
 * Runs one Chinchon round between a human (player 0) and a CPU (player 1) as a table of state
 * objects keyed by ChinchonStatesEnum. StartGame fills the labels and score rows, builds the
 * table, resets ChinchonOperations and enters START_GAME; after that, Unity's Update highlights
 * the active player and calls OnUpdate on the current state each frame. ChangeStateAndOnEnter is
 * the shared transition point: it records who just played, runs the new state's OnEnter, then does
 * UI setup for that state. During SELECT_HAND and CALCULATION, cards are dragged into match
 * containers, AddRemoveCardToMatchContainer decides whether Continue is allowed, and
 * ContinueToNextState commits the layout; END_GAME scores the hands and picks a winner.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Scripts.Alvimex;
using TMPro;
using System.Linq;
using Interfaces;
using Scripts.Utils;

namespace Chinchon
{
    /// <summary>
    /// Hand containers in NewDeck are indexed by player number, so index 0 is the human hand and
    /// index 1 the CPU hand throughout this class.
    /// </summary>
    public class ChinchonFacade: MonoBehaviour, IGame
    {
        public Deck NewDeck;
        /// <summary>
        /// Only handed to the START_GAME state's Initialization; it is not used anywhere else in
        /// this class.
        /// </summary>
        public GameObject ScreenBlocker;
        /// <summary>
        /// Shown by SwitchCloseButton only when the current hand has droppable cards;
        /// IsPlayerClosing reads it to decide whether the human is closing.
        /// </summary>
        public Toggle PlayerCloseToggle;
        public Transform MainPanel;
        public Transform CalculationPanels;
        /// <summary>
        /// Children 0 to 3 of CalculationPanels, assigned in StartGame: panel 1 holds the human's
        /// groups and panel 2 the CPU's, and the Bottom transforms are the targets the panels slide
        /// to after SELECT_HAND.
        /// </summary>
        Transform CalculationPanel1, CalculationPanel1Bottom, CalculationPanel2, CalculationPanel2Bottom;
        public GameObject ContinueButton;
        public GameObject EndPanel;
        public List<GameObject> PhysicalsContainers;
        public List<GameObject> PlayersBGs;
        public List<TextMeshProUGUI> PlayersLabels;
        /// <summary>
        /// Player number of the last player to leave a PLAYER_DISCARD or CPU state, or -1 before
        /// any turn ends; it is overwritten on every such transition, so when SELECT_HAND starts it
        /// names the player who closed.
        /// </summary>
        [HideInInspector]
        public int _closingPlayer
        {
            get; set;
        }
        /// <summary>
        /// Each holds -1 or the closing player's number, set in the CALCULATION branch when that
        /// player's hand is empty, and read when END_GAME scores the round.
        /// </summary>
        int _chinchonWinner, _less10Winner;
        [Header("Hidden Vars")]
        [HideInInspector]
        [SerializeField]
        Animations _animations;
        /// <summary>
        /// One state instance per enum value, reused for the whole round; GetCurrentEnumState finds
        /// the current key by matching the instance reference.
        /// </summary>
        Dictionary<ChinchonStatesEnum, ChinchonStateMachine> _statesTable = new Dictionary<ChinchonStatesEnum, ChinchonStateMachine>();
        ChinchonStateMachine _currentState;
        /// <summary>
        /// Text copy of the current state's enum name, rewritten by ChangeState on every switch.
        /// </summary>
        public string CurrentStateEnum;       
        public void StartGame()
        {
            // Names are indexed by player number, so the list must have at least as many entries
            // as PlayersLabels.
            var PlayersNames = ScriptableObjects.MatchConfiguration.GetInstance().GetPlayersNames();
            List<int> PlayerNumbers = new List<int>();
            // EndPanel child 1 is the scores grid; each player's row sits at child i+1, and within
            // a row child 0 is the name, child 1 the round score and child 2 the running total.
            var EndPanelScoresGrid = EndPanel.transform.GetChild(1);
            // Resets the winner and closer markers to -1 so nothing from an earlier round leaks
            // into the CALCULATION and END_GAME checks.
            _closingPlayer = _chinchonWinner = _less10Winner = -1;
            for (int i = 0; i < PlayersLabels.Count; i++)
            {
                PlayersLabels[i].text = PlayersNames[i];
                EndPanelScoresGrid.GetChild(i+1).gameObject.SetActive(true);
                EndPanelScoresGrid.GetChild(i+1).GetChild(0).GetComponent<TextMeshProUGUI>().text = PlayersNames[i];
                // One player number per label, 0..n-1.
                PlayerNumbers.Add(i);
            }
            // The children of CalculationPanels are expected in this order: panel 1, panel 2,
            // bottom anchor 1, bottom anchor 2.
            CalculationPanel1 = CalculationPanels.GetChild(0);
            CalculationPanel2 = CalculationPanels.GetChild(1);
            CalculationPanel1Bottom = CalculationPanels.GetChild(2);
            CalculationPanel2Bottom = CalculationPanels.GetChild(3);
            DisableBackgrounds();
            // Dictionary.Add throws on a duplicate key, so the table can be built only once per
            // component, and StartGame can therefore run only once.
            InitializateStates();
            ChinchonOperations.ReSetOperations(MainPanel, this, PlayerNumbers);
            // Must happen before the Initialization call below, which receives _animations.
            _animations = GetComponent<Animations>();
            // Uses the plain ChangeState, so none of ChangeStateAndOnEnter's closer tracking or
            // per-state UI setup runs for START_GAME.
            ChangeState(ChinchonStatesEnum.START_GAME);
            _currentState.Initialization(NewDeck, PhysicalsContainers, _animations, this, ScreenBlocker);
            _currentState.OnEnter();
        }

        void InitializateStates()
        {
            _statesTable.Add(ChinchonStatesEnum.START_GAME, new StartStateChinchon());
            _statesTable.Add(ChinchonStatesEnum.PLAYER_DRAW, new PlayerDrawStateChinchon());
            // The discard state is built for player 0 and the CPU state for player 1, matching the
            // hand container indices.
            _statesTable.Add(ChinchonStatesEnum.PLAYER_DISCARD, new PlayerDiscardStateChinchon(PlayerCloseToggle, 0));
            if (ScriptableObjects.MatchConfiguration.GetInstance().IALevel == IALevelEnum.EASY)
                _statesTable.Add(ChinchonStatesEnum.CPU, new CPUStateChinchon(new Chinchon.IA.EasyIAChinchon(), 1));
            else if(ScriptableObjects.MatchConfiguration.GetInstance().IALevel == IALevelEnum.NORMAL)
                _statesTable.Add(ChinchonStatesEnum.CPU, new CPUStateChinchon(new Chinchon.IA.NormalIAChinchon(), 1));
            _statesTable.Add(ChinchonStatesEnum.CLOSE_GAME, new CloseGameStateChinchon());
            _statesTable.Add(ChinchonStatesEnum.SELECT_HAND, new SelectHandStateChinchon());
            _statesTable.Add(ChinchonStatesEnum.CALCULATION, new CalculationStateChinchon());
            _statesTable.Add(ChinchonStatesEnum.END_GAME, new EndGameStateChinchon());
        }

        void ChangeState(ChinchonStatesEnum NewState)
        {
            // The indexer throws if NewState has no entry in the table.
            _currentState = this._statesTable[NewState];
            CurrentStateEnum = NewState.ToString();
        }

        public void ChangeStateAndOnEnter(ChinchonStatesEnum NewState)
        {
            // Read before switching so that both the closer tracking and the START_GAME branch
            // below can see which state is being left.
            ChinchonStatesEnum LastState = GetCurrentEnumState();
            if (LastState == ChinchonStatesEnum.PLAYER_DISCARD || LastState == ChinchonStatesEnum.CPU)
            {
                // Leaving a turn state stores that turn's player, so a move into SELECT_HAND right
                // after a discard or CPU turn knows who closed.
                _closingPlayer = _currentState.GetPlayerNumber();               
            }
            ChangeState(NewState);
            // OnEnter runs before the UI branches below, and only one branch runs: a move into
            // PLAYER_DISCARD is checked first, then leaving START_GAME regardless of the target,
            // then the specific targets.
            _currentState.OnEnter();
            if (NewState == ChinchonStatesEnum.PLAYER_DISCARD)
            {
                // The toggle is shown first, so SwitchPlayerCards can then use its state to grey
                // out cards that cannot be dropped.
                SwitchCloseButton();
                SwitchPlayerCards(); //Update cards interactable
            }
            else if(LastState == ChinchonStatesEnum.START_GAME)
            {
                // After the deal, the CPU hand (container 1) is read in child order and its
                // matches are stored for player 1.
                List<Cartas_Esp> PlayerCards = new List<Cartas_Esp>();
                Transform Player1Hand = NewDeck.HandsUIContainers[1].transform;
                for (int i = 0; i < Player1Hand.childCount; i++)
                {
                    PlayerCards.Add(Player1Hand.GetChild(i).GetComponent<Cartas_Esp>());
                }
                ChinchonOperations.SaveMatchesForPlayer(PlayerCards, 1);
            }
            else if (NewState == ChinchonStatesEnum.SELECT_HAND)
            {
                CalculationPanel1.gameObject.SetActive(true);
                ContinueButton.SetActive(true);
                ContinueButton.GetComponent<Button>().interactable = false;
                // Gives the select-hand state the closer's number, so it works on that player's
                // arrangement.
                _currentState.SetPlayerNumber(_closingPlayer);
                Transform PlayerHand = NewDeck.HandsUIContainers[0].transform;
                Color PlayerCardsColor = new Color(255f / 255f, 255f / 255f, 255f / 255f);
                // If the CPU closed, the human can continue at once; if the human closed, the
                // button stays disabled until AddRemoveCardToMatchContainer finds a valid
                // arrangement.
                if(_closingPlayer != 0)
                {
                    ContinueButton.GetComponent<Button>().interactable = true;
                }
                // Resets every human card to white and clickable, undoing any greying
                // SwitchPlayerCards applied while the human was closing.
                for (int i = 0; i < PlayerHand.childCount; i++)
                {
                    Transform Child = PlayerHand.GetChild(i);
                    Child.GetComponent<Image>().raycastTarget = true;
                    Child.GetComponent<Image>().color = PlayerCardsColor;
                }
                for (int i = 0; i < NewDeck.HandsUIContainers[1].transform.childCount; i++)
                {
                    var Child = NewDeck.HandsUIContainers[1].transform.GetChild(i);
                    // Replaces each CPU card's sprite with one loaded from Resources at
                    // Barajas/<configured DeckName>/<card nombre>.
                    Child.GetComponent<Image>().sprite = Resources.Load<Sprite>("Barajas/" + ScriptableObjects.MatchConfiguration.GetInstance().DeckName + "/"+ Child.GetComponent<Cartas_Esp>().nombre);
                }
            }
            else if (NewState == ChinchonStatesEnum.CALCULATION)
            {
                CalculationPanel2.gameObject.SetActive(true);
                ContinueButton.SetActive(false);
                ContinueButton.GetComponent<Button>().interactable = false;
                _currentState.SetPlayerNumber(_closingPlayer);
                // Picks the closer's panel by child index, so closer 0 gets CalculationPanel1 and
                // closer 1 gets CalculationPanel2.
                Transform CurrentCalculationPanel = CalculationPanels.GetChild(_closingPlayer);
                Transform MatchsContainer1 = CurrentCalculationPanel.GetChild(0).GetChild(0).GetChild(0), 
                    MatchsContainer2 = CurrentCalculationPanel.GetChild(1).GetChild(0).GetChild(0);
                GameObject PlayerHand = NewDeck.HandsUIContainers[_closingPlayer];
                // An empty hand means every card was placed into a group.
                if(PlayerHand.transform.childCount == 0)
                {
                    // A single 7-card group counts as chinchon; any other empty-hand layout, for
                    // example groups of 3 and 4, makes the closer the less-10 winner.
                    if(MatchsContainer1.childCount == 7 || MatchsContainer2.childCount == 7)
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
                MainPanel.gameObject.SetActive(false);
                foreach (var obj in PhysicalsContainers)
                {
                    obj.SetActive(false);
                }
                EndPanel.SetActive(true);
                // Five zero slots, so up to five players can be scored.
                List<int> TempScores = new List<int> { 0, 0, 0, 0, 0 };
                EndPanel.transform.GetChild(0).GetChild(0).GetComponent<TextMeshProUGUI>().SetLocalizedText("Round", "{localeKey}: " + ScriptableObjects.MatchConfiguration.GetInstance().CurrentRound.ToString());
				// 200 is a starting bound, so only a total below 200 can become the lowest; the
				// index stays -1 until one does.
				int minimunScoreIndex = -1, minimumScore = 200;
                for (int i = 0; i < PlayersLabels.Count; i++)
                {
                    Transform PlayerHand = NewDeck.HandsUIContainers[i].transform;
                    for (int j = 0; j < PlayerHand.childCount; j++)
                    {
                        // A round score is the sum of numCarta over the cards still in the hand,
                        // not over those placed in groups.
                        TempScores[i] += PlayerHand.GetChild(j).GetComponent<Cartas_Esp>().numCarta;
                    }
                    // A less-10 closer scores -10 instead of the sum; for example, an empty hand
                    // sums to 0 and is replaced by -10, so a total of 35 becomes 25.
                    if (_closingPlayer == i && _less10Winner == i)
                    {
                        TempScores[i] = -10;
                    }
                    ScriptableObjects.MatchConfiguration.GetInstance().CurrentScores[i] += TempScores[i];
                    EndPanel.transform.GetChild(1).GetChild(i+1).GetChild(1).GetComponent<TextMeshProUGUI>().text = TempScores[i].ToString();
                    EndPanel.transform.GetChild(1).GetChild(i + 1).GetChild(2).GetComponent<TextMeshProUGUI>().text = ScriptableObjects.MatchConfiguration.GetInstance().CurrentScores[i].ToString();
                    
                    // Strict less-than keeps the first player on a tie in totals.
                    if(ScriptableObjects.MatchConfiguration.GetInstance().CurrentScores[i] < minimumScore)
                    {
                        minimumScore = ScriptableObjects.MatchConfiguration.GetInstance().CurrentScores[i];
                        minimunScoreIndex = i;
                    }
                }
                // A chinchon decides the winner outright, whatever the totals are.
                if (_chinchonWinner >= 0)
                    minimunScoreIndex = _chinchonWinner;
                for (int i = 0; i < PlayersLabels.Count; i++)
                {
                    // The match ends as soon as any total reaches 100 or a chinchon happened; the
                    // winner shown is the lowest total, or the chinchon player.
                    if(ScriptableObjects.MatchConfiguration.GetInstance().CurrentScores[i] >= 100 || _chinchonWinner >= 0)
                    {
                        EndPanel.transform.GetChild(2).gameObject.SetActive(false);
                        _animations.ShowMessage("WinsMatch", "{localeKey}: " + ScriptableObjects.MatchConfiguration.GetInstance().GetPlayersNames()[minimunScoreIndex], 2);
                        EndPanel.transform.GetChild(1).GetChild(minimunScoreIndex + 1).GetChild(0).GetComponent<TextMeshProUGUI>().color = Color.yellow;
                        EndPanel.transform.GetChild(1).GetChild(minimunScoreIndex + 1).GetChild(1).GetComponent<TextMeshProUGUI>().color = Color.yellow;
                        EndPanel.transform.GetChild(1).GetChild(minimunScoreIndex + 1).GetChild(2).GetComponent<TextMeshProUGUI>().color = Color.yellow;
                        // The && is evaluated before the ||: the human has won if they hold the
                        // lowest total with no chinchon, or if they made the chinchon.
                        if (minimunScoreIndex == 0 && _chinchonWinner < 0 || _chinchonWinner == 0)
                            Sonido.Instance.Play(SONIDO_NOMBRE.GANAR);
                        else
                            Sonido.Instance.Play(SONIDO_NOMBRE.PERDER);
                        // Returning after the first player who meets the condition makes the
                        // highlight, message and sound happen once; otherwise the short
                        // round-result sound below plays.
                        return;
                    }
                }
                if (minimunScoreIndex == 0)
                    Sonido.Instance.Play(SONIDO_NOMBRE.WIN_SHORT);
                else
                    Sonido.Instance.Play(SONIDO_NOMBRE.LOSE_SHORT);
            }
        }

        void SwitchCloseButton()
        {
            // Only turns the toggle on; nothing in this method hides it when no cards can be
            // dropped.
            var PlayerHand = GetPlayerUIHand(_currentState.GetPlayerNumber());
            var DroppableCards = ChinchonOperations.GetDroppableCards(PlayerHand);
            if (DroppableCards.Count > 0)
            {
                PlayerCloseToggle.gameObject.SetActive(true);
                PlayerCloseToggle.interactable = true;
            }
        }

        public void SwitchPlayerCards()
        {
            int PlayerNumber = _currentState.GetPlayerNumber();
            Transform PlayerHand = NewDeck.HandsUIContainers[PlayerNumber].transform;
            // While closing, cards not in the droppable list are greyed and stop receiving
            // raycasts, so only droppable cards can be dragged.
            if (IsPlayerClosing())
            {
                Color NotDraggableColor = new Color(0.5f, 0.5f, 0.5f);
                var DroppableCardsList = ChinchonOperations.GetDroppableCards(GetPlayerUIHand(PlayerNumber));
                for (int i = 0; i < PlayerHand.childCount; i++)
                {
                    Transform ChildTransform = PlayerHand.GetChild(i);
                    if(!DroppableCardsList.Contains(ChildTransform.GetComponent<Cartas_Esp>()))
                    {
                        ChildTransform.GetComponent<Image>().raycastTarget = false;
                        ChildTransform.GetComponent<Image>().color = NotDraggableColor;
                    }
                }
            }
            else
            {
                // When not closing, all cards are restored to white and clickable.
                Color PlayerCardsColor = new Color(255f / 255f, 255f / 255f, 255f / 255f);
                for (int i = 0; i < PlayerHand.childCount; i++)
                {
                    Transform Child = PlayerHand.GetChild(i);
                    Child.GetComponent<Image>().raycastTarget = true;
                    Child.GetComponent<Image>().color = PlayerCardsColor;
                }
            }
        }

        public void AddRemoveCardToMatchContainer()
        {
            var CurrentEnumState = GetCurrentEnumState();
            Transform MatchsContainer1 = CalculationPanel1.GetChild(0).GetChild(0).GetChild(0),
                MatchsContainer2 = CalculationPanel1.GetChild(1).GetChild(0).GetChild(0),
                PlayerHandContainer = NewDeck.HandsUIContainers[0].transform;
            // Disabling the button first means each call recomputes whether it is usable from
            // scratch, based on the current container contents.
            ContinueButton.GetComponent<Button>().interactable = false;
            bool MatchsIsFullMatched1 = ChinchonOperations.IsHandFullMatched(MatchsContainer1),
                MatchsIsFullMatched2 = ChinchonOperations.IsHandFullMatched(MatchsContainer2);
            if(CurrentEnumState == ChinchonStatesEnum.SELECT_HAND)
            {
                if(_closingPlayer == 0)
                {
                    // A valid human close is one of three layouts: a fully matched 7-card group;
                    // an empty hand with two fully matched groups of 3 or 4 cards each; or one
                    // leftover card below 6 with either two fully matched 3-card groups or one
                    // fully matched 6-card group.
                    if((MatchsContainer1.childCount == 7 && MatchsIsFullMatched1 || MatchsContainer2.childCount == 7 && MatchsIsFullMatched2) )
                    {
                        ContinueButton.GetComponent<Button>().interactable = true;
                    }
                    else
                    {
                        if(PlayerHandContainer.childCount == 0)
                        {
                            if(MatchsContainer1.childCount > 2 && MatchsContainer1.childCount < 5 && MatchsIsFullMatched1 
                               && MatchsContainer2.childCount > 2 && MatchsContainer2.childCount < 5 && MatchsIsFullMatched2 )
                            {
                                ContinueButton.GetComponent<Button>().interactable = true;
                            }
                        }
                        else if(PlayerHandContainer.childCount == 1)
                        {
                            if( PlayerHandContainer.GetChild(0).GetComponent<Cartas_Esp>().numCarta < 6)
                            {
                                // Grouped by precedence as (3 and 3 both matched) || (6 in group
                                // 1, matched) || (6 in group 2, matched); for example, a leftover
                                // 5 with two matched 3-card groups enables Continue, while a
                                // leftover 6 never does.
                                if(MatchsContainer1.childCount == 3 && MatchsIsFullMatched1 && MatchsContainer2.childCount == 3 && MatchsIsFullMatched2
                                    ||
                                   MatchsContainer1.childCount == 6 && MatchsIsFullMatched1 || MatchsContainer2.childCount == 6 && MatchsIsFullMatched2)
                                {
                                    ContinueButton.GetComponent<Button>().interactable = true;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // When the CPU closed, the human may continue unless a non-empty group is not
                    // fully matched.
                    ContinueButton.GetComponent<Button>().interactable = true;
                    if(MatchsContainer1.childCount > 0 && !MatchsIsFullMatched1)
                    {
                        ContinueButton.GetComponent<Button>().interactable = false;
                    }
                    else if(MatchsContainer2.childCount > 0 && !MatchsIsFullMatched2)
                    {
                        ContinueButton.GetComponent<Button>().interactable = false;
                    }
                }                
            }
            else if (CurrentEnumState == ChinchonStatesEnum.CALCULATION)
            {
                // Containers are checked in a fixed order: human group 1, human group 2, CPU group
                // 1, CPU group 2. Only the first one that is not fully matched has its newest card
                // sent back, so each call undoes at most one placement.
                ContinueButton.GetComponent<Button>().interactable = true;
                Transform MatchsContainer2_1 = CalculationPanel2.GetChild(0).GetChild(0).GetChild(0),
                MatchsContainer2_2 = CalculationPanel2.GetChild(1).GetChild(0).GetChild(0);
                bool MatchsIsFullMatched2_1 = ChinchonOperations.IsHandFullMatched(MatchsContainer2_1),
                    MatchsIsFullMatched2_2 = ChinchonOperations.IsHandFullMatched(MatchsContainer2_2);
                Transform Player2HandContainer = NewDeck.HandsUIContainers[1].transform;
                if (!MatchsIsFullMatched1)
                {
                    Transform NewChild = MatchsContainer1.GetComponent<ChildrenChange>().GetNewChildTransform();
                    SendCardBackToOriginalContainer(PlayerHandContainer, Player2HandContainer, NewChild);
                }
                else if(!MatchsIsFullMatched2)
                {
                    // Human group 2 is only handled while it is active in the hierarchy.
                    if (MatchsContainer2.gameObject.activeInHierarchy)
                    {
                        Transform NewChild = MatchsContainer2.GetComponent<ChildrenChange>().GetNewChildTransform();
                        SendCardBackToOriginalContainer(PlayerHandContainer, Player2HandContainer, NewChild);
                    }
                }
                else if (!MatchsIsFullMatched2_1)
                {
                    Transform NewChild = MatchsContainer2_1.GetComponent<ChildrenChange>().GetNewChildTransform();
                    SendCardBackToOriginalContainer(PlayerHandContainer, Player2HandContainer, NewChild);
                }
                else if (!MatchsIsFullMatched2_2)
                {
                    Transform NewChild = MatchsContainer2_2.GetComponent<ChildrenChange>().GetNewChildTransform();
                    SendCardBackToOriginalContainer(PlayerHandContainer, Player2HandContainer, NewChild);
                }
            }
        }

        /// <summary>
        /// The card's tag records where it came from: UI1 returns it to the human hand and UI2 to
        /// the CPU hand; a null card or any other tag leaves it in place.
        /// </summary>
        static void SendCardBackToOriginalContainer(Transform PlayerHand, Transform Player2Hand, Transform NewChild)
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

        public void ContinueToNextState()
        {
            ContinueButton.SetActive(false);
            
            if (GetCurrentEnumState() == ChinchonStatesEnum.SELECT_HAND)
            {
                // Setting Continue signals the current state that the player has confirmed.
                _currentState.Continue = true;
                // Each human group is copied into a new list and stored as player 0's entry,
                // replacing any earlier list.
                List<Cartas_Esp> Container = new List<Cartas_Esp>();
                Transform MatchsContainer1 = CalculationPanel1.GetChild(0).GetChild(0).GetChild(0);
                for (int i = 0; i < MatchsContainer1.childCount; i++)
                {
                    Container.Add(MatchsContainer1.GetChild(i).GetComponent<Cartas_Esp>());
                }
                ChinchonOperations.PlayersMatchs1[0] = Container;
                Container = new List<Cartas_Esp>();
                MatchsContainer1 = CalculationPanel1.GetChild(1).GetChild(0).GetChild(0);
                for (int i = 0; i < MatchsContainer1.childCount; i++)
                {
                    Container.Add(MatchsContainer1.GetChild(i).GetComponent<Cartas_Esp>());
                }
                ChinchonOperations.PlayersMatchs2[0] = Container;
                // Panel 1 shrinks and slides to its bottom anchor over 0.75 seconds.
                Animations.ScaleUIElement(CalculationPanel1.gameObject, 0.5f, 0.75f);
                Animations.MoveUIElementToAnotherPosition(CalculationPanel1.gameObject, CalculationPanel1Bottom.position, 0.75f);
                // The CPU's stored matches for groups 1 and 2 are pulled out of its hand into
                // panel 2's two containers, matched by card identifier.
                int PlayerNumber = 1;
                var NewParent = CalculationPanel2.transform.GetChild(0).GetChild(0).GetChild(0);
                var MatchsList = ChinchonOperations.PlayersMatchs1[PlayerNumber];
                var NextPlayerHand = NewDeck.HandsUIContainers[PlayerNumber].transform;     
                ChangeParentOnSelectedCards(NewParent, MatchsList, NextPlayerHand);
                NewParent = CalculationPanel2.transform.GetChild(1).GetChild(0).GetChild(0);
                MatchsList = ChinchonOperations.PlayersMatchs2[PlayerNumber];
                ChangeParentOnSelectedCards(NewParent, MatchsList, NextPlayerHand); 

                Animations.ScaleUIElement(CalculationPanel2.gameObject, 0.5f, 0.75f);
                Animations.MoveUIElementToAnotherPosition(CalculationPanel2.gameObject, CalculationPanel2Bottom.position, 0.75f);
                // All drag handling is removed from the groups and hands: Draggable components are
                // destroyed, horizontal scrolling is turned off, and the containers are retagged
                // "Container", so the shown layout can no longer be edited.
                RemoveDraggableInChildren(CalculationPanel1.transform.GetChild(0).GetChild(0).GetChild(0));
                RemoveDraggableInChildren(CalculationPanel1.transform.GetChild(1).GetChild(0).GetChild(0));
                CalculationPanel1.transform.GetChild(0).GetComponent<ScrollRect>().horizontal = false;
                CalculationPanel1.transform.GetChild(1).GetComponent<ScrollRect>().horizontal = false;
                RemoveDraggableInChildren(CalculationPanel2.transform.GetChild(0).GetChild(0).GetChild(0));
                RemoveDraggableInChildren(CalculationPanel2.transform.GetChild(1).GetChild(0).GetChild(0));
                CalculationPanel2.transform.GetChild(0).GetComponent<ScrollRect>().horizontal = false;
                CalculationPanel2.transform.GetChild(1).GetComponent<ScrollRect>().horizontal = false;
                CalculationPanel1.transform.GetChild(0).GetChild(0).GetChild(0).tag = "Container";
                CalculationPanel1.transform.GetChild(1).GetChild(0).GetChild(0).tag = "Container";
                CalculationPanel2.transform.GetChild(0).GetChild(0).GetChild(0).tag = "Container";
                CalculationPanel2.transform.GetChild(1).GetChild(0).GetChild(0).tag = "Container";
                for (int i = 0; i < NewDeck.HandsUIContainers.Count; i++)
                {
                    RemoveDraggableInChildren(NewDeck.HandsUIContainers[i].transform);
                }
            }
            else if(GetCurrentEnumState() == ChinchonStatesEnum.CALCULATION)
            {
                // In CALCULATION, Continue only sets the flag; the state itself moves on.
                _currentState.Continue = true;
            }
        }

        static void RemoveDraggableInChildren(Transform Container)
        {
            for (int i = 0; i < Container.childCount; i++)
            {
                // Unity's Destroy removes the component at the end of the frame, not immediately.
                Destroy(Container.GetChild(i).GetComponent<Draggable>());
            }
        }

        /// <summary>
        /// NewParent: Combinaciones, MatchsList: 0 = matches jugador 1, 1 = Matches jugador2 ...,
        /// NextPlayerHand es el panel de las cartas a quitar
        /// </summary>
        static void ChangeParentOnSelectedCards(Transform NewParent, IList<Cartas_Esp> MatchsList, Transform NextPlayerHand)
        {
            // Children are copied to a list first because SetParent removes a card from
            // NextPlayerHand, which would shift the child indices during a direct loop.
            List<Transform> List = new List<Transform>();
            for (int i = 0; i < NextPlayerHand.childCount; i++)
                List.Add(NextPlayerHand.GetChild(i));
            foreach (var child in List)
            {
                // A card is compared against every match entry, so a card whose identifier appears
                // twice is reparented to the same parent twice.
                foreach (var match in MatchsList)
                    if (match.GetIdentifier() == child.GetComponent<Cartas_Esp>().GetIdentifier())
                        child.SetParent(NewParent);
            }
        }

        public string ClosingPlayerName()
        {
            // Uses _closingPlayer directly as the index into the players' names.
            return ScriptableObjects.MatchConfiguration.GetInstance().GetPlayersNames()[_closingPlayer];
        }

        public ChinchonStateMachine GetCurrentState()
        {
            return _currentState;
        }

        public ChinchonStatesEnum GetCurrentEnumState()
        {
            // Reverse lookup by reference over the small table; if no entry matches, START_GAME is
            // returned.
            Dictionary<ChinchonStatesEnum, ChinchonStateMachine>.Enumerator StateEnumerator = _statesTable.GetEnumerator();
            while (StateEnumerator.MoveNext())
            {
                if (StateEnumerator.Current.Value == _currentState)
                {
                    return StateEnumerator.Current.Key;
                }
            }
            return ChinchonStatesEnum.START_GAME;
        }

        private void Update()
        {            
            // Runs every frame, so StartGame must already have built the table and set a current
            // state.
            ShowCurrentPlayer();
            _currentState.OnUpdate();
        }

        private void DisableBackgrounds()
        {
            foreach (var obj in PlayersBGs)
            {
                Image ColorComponent = obj.GetComponent<Image>();
                // Keeps each background's RGB and sets alpha to 0.4, the dimmed look used for
                // inactive players.
                ColorComponent.color = new Color(ColorComponent.color.r, ColorComponent.color.g, ColorComponent.color.b, 0.4f);
            }
        }

        private void ShowCurrentPlayer()
        {            
            // All backgrounds are dimmed first, and then only the acting player is raised to full
            // alpha: player 0 during the draw and discard states, player 1 during the CPU state,
            // and nobody in any other state.
            DisableBackgrounds();
            if (this._currentState == this._statesTable[ChinchonStatesEnum.PLAYER_DRAW])
            {
                Image ColorComponent = PlayersBGs[0].GetComponent<Image>();
                ColorComponent.color = new Color(ColorComponent.color.r, ColorComponent.color.g, ColorComponent.color.b, 1f);
            }
            else if (this._currentState == this._statesTable[ChinchonStatesEnum.PLAYER_DISCARD])
            {
                Image ColorComponent = PlayersBGs[0].GetComponent<Image>();
                ColorComponent.color = new Color(ColorComponent.color.r, ColorComponent.color.g, ColorComponent.color.b, 1f);
            }
            else if (this._currentState == this._statesTable[ChinchonStatesEnum.CPU])
            {
                Image ColorComponent = PlayersBGs[1].GetComponent<Image>();
                ColorComponent.color = new Color(ColorComponent.color.r, ColorComponent.color.g, ColorComponent.color.b, 1f);
            }
        }

        IList<Cartas_Esp> GetPlayerUIHand(int Player)
        {
            // Builds a new list of the hand's cards in child order, so later changes to the list
            // do not affect the UI.
            List<Cartas_Esp> PlayerUIHand = new List<Cartas_Esp>();
            Transform PlayerHand = NewDeck.HandsUIContainers[Player].transform;
            for (int i = 0; i < PlayerHand.childCount; i++)
            {
                PlayerUIHand.Add(PlayerHand.GetChild(i).GetComponent<Cartas_Esp>());
            }
            return PlayerUIHand;
        }

        public bool IsPlayerClosing()
        {
            // A toggle that is hidden counts as not closing, even if its isOn value is still true
            // from before.
            return PlayerCloseToggle.gameObject.activeInHierarchy && PlayerCloseToggle.isOn;
        }
        public void SetThrownCard(Cartas_Esp Card)
        {
            // The card is stored on whichever state is current at the moment of the call.
            _currentState.ThrownCard = Card;
        }
    }
}
