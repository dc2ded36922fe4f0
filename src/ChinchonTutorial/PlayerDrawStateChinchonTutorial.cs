/*
 * Runs the human's draw in the tutorial. After waiting for step 2, showing ChinchonTutorial3 until
 * then, it raycasts each mouse click into the scene and draws a card into player 0's hand when a
 * Deck-tagged object is hit. Drawing from PhysicalsContainers[0] passes true as the third
 * argument, and any other deck passes false. After the draw time, an emptied
 * PhysicalsContainers[0] is refilled by ChinchonShuffle from PhysicalsContainers[1] before moving
 * on to PLAYER_DISCARD.
 */
using Chinchon;
using UnityEngine;

namespace ChinchonTutorial
{
    public class PlayerDrawStateChinchonTutorial : ChinchonStateMachine
    {
        private Sleep _sleep;
        private ChinchonFacadeTutorial Tutorial;
        public override void OnEnter()
        {
            this.Tutorial = GameObject.Find("Scripter").GetComponent<ChinchonFacadeTutorial>();
            this._sleep = new Sleep();
        }

        public override void OnUpdate()
        {
            switch (this._sleep.GetCurrentCase())
            {
                case 0:
                    if (this.Tutorial.CurrentCase == 2)
                    {
                        this._sleep.Load(1, 0);
                    }
                    else
                        this.Tutorial.SetTutoMessage("ChinchonTutorial3", true);
                    break;
                case 1:
                    if (Input.GetMouseButtonDown(0))
                    {
                        int NumPlayer = 0;
                        Ray ray = Camera.main.ScreenPointToRay
                            (Input.mousePosition);
                        // The ray reaches 100 units, and only colliders tagged Deck accept a draw.
                        if (Physics.Raycast(ray, out RaycastHit hit, 100.0f))
                        {
                            var objectHit = hit.collider.gameObject;
                            if (objectHit != null)
                            {
                                if (objectHit.tag.Equals("Deck"))
                                {
                                    // When touches are present, only a first touch in its Began
                                    // phase accepts the draw.
                                    if (Input.touchCount == 0 || (Input.touchCount > 0
                                        && Input.GetTouch(0).phase== TouchPhase.Began))
                                    {
                                        float drawTime = 0f;
                                        if (objectHit.Equals(this.PhysicalsContainers[0]))
                                        {
                                            drawTime = this.MainDeck.DrawACard(objectHit, NumPlayer, true, true, .5f);
                                        }
                                        else
                                        {
                                            drawTime = this.MainDeck.DrawACard(objectHit, NumPlayer, false, true, .5f);
                                        }

                                        // The next case waits for the time DrawACard returned.
                                        this._sleep.Load(2, drawTime);
                                    }

                                }
                            }
                        }

                    }
                    break;
                case 2:
                    // A reshuffle is needed only once the main pile has run out, and the wait then
                    // equals the shuffle time.
                    if (PhysicalsContainers[0].transform.childCount > 0)
                    {
                        this._sleep.Load(3, 0);
                    }
                    else
                    {
                        this._sleep.Load(3, this.MainDeck.ChinchonShuffle(PhysicalsContainers[0].transform, PhysicalsContainers[1].transform));
                    }
                    break;
                case 3:
                    this._sleep.Stop();
                    this.OnExit();
                    break;
            }
        }

        public override void OnExit()
        {
            this.OnExitCommonCode(ChinchonStatesEnum.PLAYER_DISCARD);
        }
    }
}
