/*
 * Base type for the steps of the Chinchon turn machine. A concrete state advances through its own
 * OnUpdate cases and ends by calling OnExitCommonCode. That call asks the game object to switch to
 * the next state, then gives the new current state the same deck, containers, animations, game and
 * screen blocker. The thrown card, seat number, close toggle and Continue flag are per-state
 * values set by subclasses or by callers through their public members.
 */
using System.Collections.Generic;
using Scripts.Alvimex;
using ScriptableObjects;
using Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Chinchon
{
    /**
     * Clase abstracta que contiene los puntos de entradas, actualizacion y salida de una maquina de estados
     * Ademas nos da acceso a la carta que se discarda, el numero de jugadores.
     */
    public abstract class ChinchonStateMachine
    {
        public Cartas_Esp ThrownCard { get; set; }
        /// <summary>
        /// Stays at -1 until SetPlayerNumber or a subclass constructor assigns a seat.
        /// </summary>
        protected int _playerNumber = -1;

        public int GetPlayerNumber()
        {
            return _playerNumber;
        }

        public void SetPlayerNumber(int Number)
        {
            _playerNumber = Number;
        }

        protected Deck MainDeck;
        public List<GameObject> PhysicalsContainers;
        public Toggle PlayerCloseToggle;
        protected GameObject ScreenBlocker;
        protected Animations Animations;
        private Interfaces.IGame Game;

        /// <summary>
        /// Initialization clears this flag. States that wait on it set it back to false when they
        /// act on it, so one signal advances only one step.
        /// </summary>
        public bool Continue;

        public void Initialization(Deck _newDeck, List<GameObject> _physicalsContainers, Animations _animations,
            Interfaces.IGame _game, GameObject _screenBlocker)
        {
            MainDeck = _newDeck;
            PhysicalsContainers = _physicalsContainers;
            Animations = _animations;
            Game = _game;
            ScreenBlocker = _screenBlocker;
            Continue = false;
        }

        public abstract void OnEnter();
        public abstract void OnUpdate();
        public abstract void OnExit();

        /// <summary>
        /// Initialization runs on the new current state only after ChangeStateAndOnEnter returns.
        /// Anything that call runs on the new state sees the references that state held beforehand.
        /// </summary>
        protected void OnExitCommonCode(ChinchonStatesEnum NextState)
        {
            Game.ChangeStateAndOnEnter(NextState);
            Game.GetCurrentState().Initialization(MainDeck, PhysicalsContainers, Animations, Game, ScreenBlocker);
        }

        protected string ClosingPlayerName()
        {
            return Game.ClosingPlayerName();
        }

        protected void OnOffScreenBlocker(bool Enable)
        {
            ScreenBlocker.SetActive(Enable);
        }

        protected bool IsPlayerClosing()
        {
            // Both conditions must hold: a ticked toggle that is hidden, or that sits under an
            // inactive parent, does not count as closing.
            return (PlayerCloseToggle.gameObject.activeInHierarchy && PlayerCloseToggle.isOn);
        }
    }
}
