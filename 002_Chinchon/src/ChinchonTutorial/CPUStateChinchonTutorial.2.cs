using Chinchon;
using Chinchon.IA;
using Scripts.Utils;

namespace ChinchonTutorial
{
    /// <summary>
    /// CPU turn: waits 2 s, discards, then either closes at once or waits another 2 s to draw. The
    /// draw comes after the discard in this tutorial order.
    /// </summary>
    public class CPUStateChinchonTutorial : ChinchonStateMachine
    {
        public CPUStateChinchonTutorial(IChinchonIA IA, int PlayerNumber)
        {
            _IA = IA;
            _sleep = new Sleep();
            _sleep.Load(0);
            SetPlayerNumber(PlayerNumber);
        }

        private Sleep _sleep;

        private IChinchonIA _IA;

        public override void OnEnter()
        {
            // Reset on each entry so a stale Continue from an earlier turn is not reused.
            _turnStages = TurnStages.DRAW;
            Continue = false;
            _sleep.Load(0, 2f);
        }

        public override void OnUpdate()
        {
            switch (_sleep.GetCurrentCase())
            {
                case 0:
                    ChinchonOperations.CPUDiscard(_playerNumber, _IA);
                    //Check the immediate closing posibilities. If true close the game.
                    if (ChinchonOperations.ShouldCPUClose(_IA))
                    {
                        _sleep.Load(2);
                    }
                    else
                    {
                        _sleep.Load(1, 2f);
                    }

                    break;
                case 1:
                    _sleep.Stop();
                    ChinchonOperations.CPUDraw(_playerNumber, _IA);
                    OnExit();
                    break;
                //The application is set to play only one close. There's no
                // _turnStages = TurnStages.DISCARD check following
                case 2:
                    _sleep.Stop();
                    OnExit();
                    break;
            }
        }

        public override void OnExit()
        {
            OnExitCommonCode(ChinchonStatesEnum.PLAYER_DRAW);
        }
    }
}
