/*
 * Makes a UI card draggable. When a drag begins, the card is enlarged, moved out of its container
 * into the ancestor tagged "MainPanel" and stops blocking raycasts. While it moves, the card
 * follows the pointer, and at most once every 0.16 s it moves the container's shadow placeholder
 * to the sibling index of the card under the pointer. On release, the drop goes to game-specific
 * handling chosen by the match configuration's game id: discard or reorder in Chinchon, or a play
 * or sample exchange in one-player Brisca or its tutorial.
 */
using System.Collections.Generic;
using Chinchon;
using Scripts.Alvimex;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using ScriptableObjects;

public class Draggable : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    #region Variables

    /// <summary>
    /// Static, so every draggable card shares it. It is searched for again only when it is null or
    /// no longer tagged "MainPanel".
    /// </summary>
    private static Transform _canvasPanel;
    private Transform _initialParent;
    private Vector3 _initialScale;

    /// <summary>
    /// Holds the earliest Time.time at which OnDrag may move the shadows again. It starts at 0, so
    /// the first check passes at once.
    /// </summary>
    private float _temporizer;
    private const float SWITCH_POSITION_WAIT_TIME = 0.16f;
    
    private Interfaces.IGame _game;
    private ShadowsContainer _currentShadows;

    #endregion

    #region Unity Methods

    /// <summary>
    /// Saves the parent and scale before any drag, because OnBeginDrag reparents and rescales the
    /// card. The search below starts at the grandparent and needs some ancestor tagged "MainPanel".
    /// </summary>
    private void Start () {
	    _initialParent = transform.parent;
	    _initialScale = transform.localScale;
	    _game = ChinchonOperations.Game;

	    if (_canvasPanel == null || !_canvasPanel.tag.Equals("MainPanel"))
	    {
		    _canvasPanel = transform.parent;
		    do
		    {
			    _canvasPanel = _canvasPanel.parent;
		    } while (!_canvasPanel.tag.Equals("MainPanel"));
	    }
    }

    #endregion

    #region Drag and Drop

    public void OnBeginDrag(PointerEventData eventData)
    {
	    // Turning off raycast blocking makes DetectUICardList report what lies under the dragged
	    // card instead of the card itself.
	    GetComponent<CanvasGroup>().blocksRaycasts = false;
	    transform.localScale = _initialScale * 1.1f;
	    // The shadows are read from the parent before SetParent below. After that call the parent
	    // is the canvas panel.
	    _currentShadows = transform.parent.GetComponent<ShadowsContainer>();
	    
	    // Shadows Behaviour
	    if (_currentShadows != null)
	    {
		    _currentShadows.EnableShadows();
		    _currentShadows.SetShadowsSibilingIndex(transform.GetSiblingIndex());
	    }

	    // Reparenting comes last, so the sibling index used above is still the card's index in its
	    // own container.
	    transform.SetParent(_canvasPanel);
    }

    public void OnDrag(PointerEventData eventData)
    {
	    transform.position = eventData.position;

	    if (Time.time > _temporizer)
	    {
		    var goList = DetectUICardList();
		    // Reordering is allowed only while the pointer is over the original container. For
		    // example, hovering over another area hits no card of the hand, so the shadows stay
		    // put.
		    var canSwitch = goList.Contains(_initialParent.gameObject);

		    // Check our Detected objects are correct and we are in our Card container
		    for (var i = 0; i < goList.Count && canSwitch; i++)
		    {
			    // Skips containers, this container's own shadow objects, and every hit when there
			    // are no shadows. The first real card sets the new index, restarts the 0.16 s wait
			    // and returns, so at most one switch happens per interval.
			    if (goList[i].tag.Equals("Container") || _currentShadows == null || _currentShadows.IsAShadowFromHere(goList[i])) continue;

			    _currentShadows.SetShadowsSibilingIndex(goList[i].transform.GetSiblingIndex());
			    _temporizer = Time.time + SWITCH_POSITION_WAIT_TIME;
			    return;
		    }
	    }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
	    if (_currentShadows != null) _currentShadows.DisableShadows();
	    DropinAContainer();
	    GetComponent<CanvasGroup>().blocksRaycasts = true;
	    transform.localScale = _initialScale;

	    // The card ends with ignoreLayout false, so the container's layout positions it again.
	    GetComponent<LayoutElement>().ignoreLayout = true;
	    GetComponent<LayoutElement>().ignoreLayout = false;
    }

    /// <summary>
    /// Detects the UI card list.
    /// </summary>
    /// <returns></returns>
    public static List<GameObject> DetectUICardList()
    {
        // Raycasts all UI at the mouse position, not the event position, and returns every
        // non-null hit in raycast order. The list is empty when nothing is under the pointer.
        List<RaycastResult> raycastResults = new List<RaycastResult>();

        PointerEventData pointerData = new PointerEventData(
            EventSystem.current
        );
        
        List<GameObject> listGameObjetos = new List<GameObject>();

        pointerData.position = Input.mousePosition;

        EventSystem.current.RaycastAll(pointerData, raycastResults);

        if (raycastResults.Count > 0)
        {
            for (var i = 0; i < raycastResults.Count; i++)
            {
                if (raycastResults[i].gameObject != null)
                    listGameObjetos.Add(raycastResults[i].gameObject);
            }
        }

        return listGameObjetos;
    }
    

    public void DropinAContainer()
    {

        // Games other than these two have no case, so the card stays under the canvas panel.
        switch (ScriptableObjects.MatchConfiguration.GetInstance().GameId)
        {
            case GamesEnum.CHINCHON:
                DropinAContainerChinchon();
                break;
            case GamesEnum.BRISCA:
                // IS BRISCA 1J OR 1J TUTORIAL?
                if (GameObject.Find("Logica").GetComponent<Brisca1J>() != null)
                    DropInAContainerBrisca();
                else
                    DropInAContainerBriscaTutorial();
                break;
        }
    }

    private void DropInAContainerBrisca()
    {
	    int nCarta = -1;

	    // In the resolution turn, or when FirstToGo is 1 and jugada[0] is already set, the card
	    // only goes back to the hand and nothing is played.
	    if (Brisca1J.Get_Instancia().turno == Turno.Resolucion || (Brisca1J.Get_Instancia().FirstToGo == 1 && Brisca1J.Get_Instancia().jugada[0] != null))
	    {
		    transform.SetParent(_initialParent);
	    }
	    else
	    {
		    if (transform.parent.tag.Equals("Muestra"))
		    {
			    transform.SetParent(_initialParent);
			    var brisca = Brisca1J.Get_Instancia();

			    var cartas_muestra = new List<GameObject>();
			    for (var i = 0; i < transform.parent.childCount; i++)
			    {
				    cartas_muestra.Add(transform.parent.GetChild(i).gameObject);
			    }

			    // The list holds the hand's children, because the card was put back into its
			    // initial parent just above.
			    var resultado = brisca.comprobarMuestra(cartas_muestra);

			    // The exchange starts only when comprobarMuestra returns the last child's index.
			    // The card's slot is found by name, and nCarta stays -1 if no name matches.
			    if (resultado == transform.parent.childCount - 1)
			    {
				    var nomCarta = GetComponent<Cartas_Esp>().nombre;
				    for (var i = 0; i < transform.parent.childCount; i++)
					    if (transform.parent.GetChild(i).GetComponent<Cartas_Esp>().nombre == nomCarta)
					    {
						    nCarta = i;
						    break;
					    }

				    brisca.Iniciar_Cambiar_Muestra_Jugador1(nCarta);
			    }
		    }
		    else if (transform.parent != _initialParent)
		    {
			    Usar_Carta(nCarta);
		    }
		    else
		    {
			    transform.SetParent(_initialParent);
		    }

		    transform.localScale = _initialScale;
	    }
    }

    /// <summary>
    /// The argument is replaced by the index of the cartasJ1 entry whose name matches, so this
    /// card's name must be in cartasJ1. The matching entry is animated and registered as the play,
    /// then removed, and the dragged object itself is destroyed before the turn is set.
    /// </summary>
    private void Usar_Carta(int CardNumberPosition)
    {
	    var cartas = Brisca1J.Get_Instancia().cartasJ1;
	    var nomCarta = GetComponent<Cartas_Esp>().nombre;
	    for (var i = 0; i < cartas.Count; i++)
		    if (cartas[i].GetComponent<Cartas_Esp>().nombre.Equals(nomCarta)) 
			{
				CardNumberPosition = i;
				break;
			}


	    cartas[CardNumberPosition].GetComponent<Animator>().Play("LanzarJug1");
	    Sonido.Instance.Play(SONIDO_NOMBRE.JUGARCARTA);

	    Brisca1J.Set_Jugada(cartas[CardNumberPosition]);

	    cartas.RemoveAt(CardNumberPosition);
	    Destroy(gameObject);

	    if (Brisca1J.Ir_a_resolucion())
		    Brisca1J.Set_Turno(Turno.Resolucion);
	    else
		    Brisca1J.Set_Turno(Turno.JUG2);
    }

    /// <summary>
    /// Same flow as DropInAContainerBrisca, but with no turn check. The sample slot is matched by
    /// numCarta alone, so the first child with the same number, in any suit, gives the index.
    /// </summary>
    private void DropInAContainerBriscaTutorial()
    {
	    var nCarta = -1;

	    if (transform.parent.tag.Equals("Muestra"))
	    {
		    transform.SetParent(_initialParent);
		    var tutorial = BriscaTutorial.BriscaTutorial.Get_Instancia();

		    var cartas_muestra = new List<GameObject>();
		    for (var i = 0; i < transform.parent.childCount; i++)
		    {
			    cartas_muestra.Add(transform.parent.GetChild(i).gameObject);
		    }

		    var resultado = tutorial.comprobarMuestra(cartas_muestra);

		    if (resultado == transform.parent.childCount - 1)
		    {
			    var num = GetComponent<Cartas_Esp>().numCarta;
			    for (var i = 0; i < transform.parent.childCount; i++)
				    if (transform.parent.GetChild(i).GetComponent<Cartas_Esp>().numCarta == num)
				    {
					    nCarta = i;
					    break;
				    }

			    tutorial.Iniciar_Cambiar_Muestra_Jugador1(nCarta);
		    }
	    }
	    else if (transform.parent != _initialParent)
	    {
		    Usar_CartaTutorial(nCarta);
	    }
	    else
	    {
		    transform.SetParent(_initialParent);
	    }

	    transform.localScale = _initialScale;
    }

    private void Usar_CartaTutorial(int CardNumberPosition)
    {
	    var cartas = BriscaTutorial.BriscaTutorial.Get_Instancia().cartasJ1;
	    var nomCarta = GetComponent<Cartas_Esp>().nombre;
	    for (var i = 0; i < cartas.Count; i++)
		    if (cartas[i].GetComponent<Cartas_Esp>().nombre.Equals(nomCarta))
		    {
			    CardNumberPosition = i;
			    break;
		    }


	    cartas[CardNumberPosition].GetComponent<Animator>().Play("LanzarJug1");
	    Sonido.Instance.Play(SONIDO_NOMBRE.JUGARCARTA);

	    BriscaTutorial.BriscaTutorial.Set_Jugada(cartas[CardNumberPosition]);

	    cartas.RemoveAt(CardNumberPosition);
	    Destroy(gameObject);

	    if (BriscaTutorial.BriscaTutorial.Ir_a_resolucion())
		    BriscaTutorial.BriscaTutorial.Set_Turno(Turno.Resolucion);
	    else
		    BriscaTutorial.BriscaTutorial.Set_Turno(Turno.JUG2);
    }

    /// <summary>
    /// In PLAYER_DISCARD, a card whose parent changed goes back to the hand and is reported as the
    /// thrown card.
    /// </summary>
    private void DropinAContainerChinchon()
    {       
		//Save new card positon in decks
        if (_game.GetCurrentEnumState() == ChinchonStatesEnum.PLAYER_DISCARD)
        {
            if (transform.parent != _initialParent)
            {
                transform.SetParent(_initialParent);
                _game.SetThrownCard(gameObject.GetComponent<Cartas_Esp>());
            }
        }
        else
        {
            List<GameObject> goList = DetectUICardList();

            // An empty hit list skips the loop. Otherwise only the first hit is looked at: the
            // card is restored if it is still under the canvas panel, and left where it is if not.
            foreach (GameObject card in goList)
            {
                if (transform.parent == _canvasPanel)
                    break;
                else
                    return;
            }

            transform.SetParent(_initialParent);
            // Requires a ShadowsContainer on the initial parent. The card takes the last position
            // the shadows were dragged to.
            transform.SetSiblingIndex(_initialParent.GetComponent<ShadowsContainer>().GetLastPositionDragged()); 
        }
    }

    #endregion
}
