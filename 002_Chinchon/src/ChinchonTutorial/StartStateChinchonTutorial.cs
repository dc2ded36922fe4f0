using Chinchon;

namespace ChinchonTutorial
{
    /// <summary>
    /// Deals through the shared start code, then leaves for PLAYER_DRAW on the first update.
    /// </summary>
    public class StartStateChinchonTutorial : ChinchonStateMachine
    {
        public override void OnEnter()
        {
            //First code use
            InitiateGameCode();
        }

        public override void OnUpdate()
        {
            // Called twice: once directly and again through OnExit; the shared method also runs
            // the current state's exit.
            OnExitCommonCode(ChinchonStatesEnum.PLAYER_DRAW);
            OnExit();
        }

        public override void OnExit()
        {
            //Second code use, which will also call the current's state onExit.
            OnExitCommonCode(ChinchonStatesEnum.PLAYER_DRAW);
        }
    }
}
