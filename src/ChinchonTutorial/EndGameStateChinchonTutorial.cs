/*
 * Final tutorial state. It waits for the facade's continue button to set Continue, clears the flag
 * and stops its timer. OnExit names no next state, so the game stays in END_GAME.
 */
using System.Collections.Generic;
using Chinchon;
using Chinchon.IA;
using Scripts.Utils;

namespace ChinchonTutorial
{
    public class EndGameStateChinchonTutorial : ChinchonStateMachine
    {
        private Sleep _sleep;
        private IChinchonIA _cpuIA;
        private IList<Cartas_Esp> _currentCPUCards;
        private bool _drawnFromMainDeck;

        public override void OnEnter()
        {
            _sleep = new Sleep();
            _sleep.Load(0, 0);
        }

        public override void OnUpdate()
        {
            switch (_sleep.GetCurrentCase())
            {
                case 0:
                    if (Continue)
                    {
                        // Cleared so that a single press is consumed only once.
                        Continue = false;
                        _sleep.Load(1, 0);
                    }

                    break;
                case 1:
                    _sleep.Stop();
                    OnExit();
                    break;
            }
        }

        public override void OnExit()
        {
        }
    }
}
