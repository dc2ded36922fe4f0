/*
 * Turn step in which the human draws a card by clicking one of the piles. A click ray that hits an
 * object tagged Deck draws from that pile, with a different flag for the first physical container
 * than for the other. If the first container is then empty, the second is shuffled back into it
 * before the state passes on to the discard step.
 */
using Scripts.Alvimex;
using UnityEngine;


/**
 * Clase que representa el estado de robado de carta para el jugador humano. Trata los clicks para robar carta y la reposicion de la baraja cuando no hay cartas
 * en el Mazo.
 */

namespace Chinchon
{
    public class PlayerDrawStateChinchon : ChinchonStateMachine
    {
        private Sleep _sleep;

        public override void OnEnter()
        {
            _sleep = new Sleep();
        }

        public override void OnUpdate()
        {
            switch (_sleep.GetCurrentCase())
            {
                case 0:
                    _sleep.Load(1, 0f);
                    break;
                case 1:
                    // Checked once per update, so one press starts at most one draw. Case 2 is
                    // reached only after a hit that qualifies.
                    if (Input.GetMouseButtonDown(0))
                    {
                        // The human is always seat 0 here, so _playerNumber is not used.
                        int playerId = 0;
                        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                        if (Physics.Raycast(ray, out RaycastHit hit,
                            100f)) //calculamos a que estamos apuntando
                        {
                            GameObject HitObj = hit.collider.gameObject;
                            // Accepts the click when there is no touch, or when the first touch
                            // has just begun. This keeps a held finger from drawing again.
                            if (HitObj != null && HitObj.tag.Equals("Deck") && (Input.touchCount == 0 ||
                                    (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))) //Toqueteamos mazo
                            {
                                float Time = 0f;
                                // Only the first container counts as the main pile for DrawACard;
                                // any other Deck-tagged object is drawn from with the flag set to
                                // false.
                                if (HitObj.Equals(PhysicalsContainers[0]))
                                {
                                    Time = MainDeck.DrawACard(HitObj, playerId, true, true, 0.5f);
                                }
                                else
                                {
                                    Time = MainDeck.DrawACard(HitObj, playerId, false, true, 0.5f);
                                }
                                _sleep.Load(2, Time);
                            }
                        }
                    }
                    break;
                case 2:
                    // After the draw finishes, an empty first container is refilled from the
                    // second. The state waits for the shuffle's returned duration before leaving.
                    if (PhysicalsContainers[0].transform.childCount > 0)
                    {
                        _sleep.Load(3, 0f);
                    }
                    else
                    {
                        _sleep.Load(3, MainDeck.ChinchonShuffle(PhysicalsContainers[0].transform,
                            PhysicalsContainers[1].transform));
                    }

                    break;
                case 3:
                    _sleep.Stop();
                    OnExit();
                    break;
            }
        }

        public override void OnExit()
        {
            OnExitCommonCode(ChinchonStatesEnum.PLAYER_DISCARD);
        }
    }
}
