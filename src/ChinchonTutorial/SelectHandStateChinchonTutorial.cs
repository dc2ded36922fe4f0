/*
 * Tutorial step that waits for the shared Continue flag, clears it, and then moves the state
 * machine to CALCULATION.
 */
using UnityEngine;
using UnityEngine.UI;
using Chinchon;
namespace ChinchonTutorial
{
    public class SelectHandStateChinchonTutorial : ChinchonStateMachine
	{
        private Sleep _sleep;
        public override void OnEnter()
        {
            this._sleep = new Sleep();
            this._sleep.Load(0, 0);
        }

        public override void OnUpdate()
        {
            switch (this._sleep.GetCurrentCase())
            {
                case 0:
                    if (Continue)
                    {
                        // Cleared before leaving so the next state, which also waits on Continue,
                        // does not take this step's true value as its own signal.
                        Continue = false;
                        this._sleep.Load(1, 0);
                    }
                    break;
                case 1:
                    this._sleep.Stop();
                    this.OnExit();
                    break;
            }
        }

        public override void OnExit()
        {
            this.OnExitCommonCode(ChinchonStatesEnum.CALCULATION);
        }
    }
}
