/*
 * Turn step in which the human throws the card they must discard. It waits until outside code sets
 * ThrownCard, then moves that card onto the second physical container, passing a different flag
 * depending on whether the close toggle is on. After a one-second wait, it rebuilds the player's
 * hand from the UI container and checks it for a chinchon. It then hands the turn to the CPU, or
 * goes to the closing state if the player chose to close.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Scripts.Alvimex;
using static Scripts.Alvimex.ForTransform;
using ScriptableObjects;

/**
 * Clase que representa el estado de descarte del jugador humano de la Maquina de Estados del Chinchon en la que
 * se trata el descarte de la única carta que ha robado el jugador y la comprobación status de mano para el estado siguiente de la carta
 * o nivel de cerrar de la mano.
 */
namespace Chinchon
{
    public class PlayerDiscardStateChinchon : ChinchonStateMachine
    {
        private Sleep _sleep;

        /// <summary>
        /// The toggle and seat are fixed at construction, unlike the shared references that
        /// Initialization supplies.
        /// </summary>
        public PlayerDiscardStateChinchon(Toggle CloseToggle, int NumPlayer = 0)
        {
            PlayerCloseToggle = CloseToggle;
            _playerNumber = NumPlayer;
        }

        public override void OnEnter()
        {
            _sleep = new Sleep();
        }

        public override void OnUpdate()
        {
            switch (_sleep.GetCurrentCase())
            {
                // OnEnter loads no case here; this case only moves on to case 1 with no delay.
                case 0:

                    {
                        _sleep.Load(1, 0f);
                        break;
                    }

                case 1:
                    {
                        // Each update polls until a card has been thrown. Locking the toggle at
                        // that point stops the closing choice from changing during the discard.
                        if (ThrownCard != null)
                        {
                            this.PlayerCloseToggle.interactable = false;
                            if (!IsPlayerClosing())
                            {
                                MainDeck.DiscardACardInADeck(PhysicalsContainers[1], _playerNumber, ThrownCard, true, 0.5f);
                            }
                            else
                            {
                                MainDeck.DiscardACardInADeck(PhysicalsContainers[1], _playerNumber, ThrownCard, false, 0.5f);
                            }

                            // Waits one second so the 0.5-second discard move can finish before
                            // the hand is read.
                            _sleep.Load(2, 1f);
                        }

                        break;
                    }

                case 2:
                    {
                        List<Cartas_Esp> playerCurrentHand = new List<Cartas_Esp>();

                        // The hand is taken from the children of this seat's UI container, so it
                        // reflects the cards left after the discard.
                        ForTransform.ForEachChild(MainDeck.HandsUIContainers[_playerNumber].transform,
                            child => { playerCurrentHand.Add(child.GetComponent<Cartas_Esp>()); });

                        // On a chinchon, a child of the first calculation panel, found through the
                        // object named Scripter, is hidden.
                        if (ChinchonOperations.GotAChinchon(playerCurrentHand))
                        {
                            GameObject.Find("Scripter").GetComponent<ChinchonFacade>()
                                .CalculationPanels.GetChild(0).transform.GetChild(1).gameObject.SetActive(false);
                        }

                        // Clearing ThrownCard keeps a stale card from triggering a discard the
                        // next time this state runs.
                        ThrownCard = null;
                        _sleep.Stop();
                        OnExit();
                        break;
                    }
            }
        }

        public override void OnExit()
        {
            // The closing choice is read before the toggle is hidden. IsPlayerClosing needs the
            // toggle to be active in the hierarchy, so reading it afterwards would always give
            // false.
            bool Closing = IsPlayerClosing();
            this.PlayerCloseToggle.gameObject.SetActive(false);
            if (!Closing)
                OnExitCommonCode(ChinchonStatesEnum.CPU);
            else
                OnExitCommonCode(ChinchonStatesEnum.CLOSE_GAME);
        }
    }
}
