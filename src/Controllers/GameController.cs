/*
 * Starts the game through the IGame component on the same object, found in Awake and started in
 * Start.
 */
using Interfaces;
using ScriptableObjects;
using UnityEngine;


namespace Controllers
{
    public class GameController : MonoBehaviour
    {
        private IGame _game;
        
        void Awake()
        {
            if (gameObject == null) { throw new UnityException("ERR: Not attached to any game object."); }
            _game = gameObject.GetComponent<IGame>();
        }

        private void Start()
        {
            _game.StartGame();
        }

    }
}
