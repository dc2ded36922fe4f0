/*
 * An earlier variant of card dragging. Two clicks within 0.15 s count as a double click, which
 * plays a Brisca card. A drag lifts the card into the Chinchon main panel and reorders it by the
 * object under the pointer. On release, a drop on "Muestra" tries a sample exchange and any other
 * new parent plays the card. nCarta is shared between methods: it holds the found index and is set
 * to -2 after a play.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Draggable_OLD : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    #region Variables

    private Transform padreInicial;
    private int nCarta = -1;
    private Vector3 escala_inicial;

    private float temporizador = 0f;
    private const float TIEMPO_MAX = 0.15f;

    #endregion

    #region Unity Methods

    private void Start()
    {
        padreInicial = transform.parent;
        escala_inicial = transform.localScale;
        temporizador = 0f;
    }

    #endregion

    #region
    /// <summary>
    /// The first click arms a 0.15 s window. A second click inside it lifts the card into the
    /// Brisca main panel, plays it and calls TurnoNadie.
    /// </summary>
    public void Click()
    {
        if (Time.time < temporizador)
        {
            Doble_Click();
            Usar_Carta();
            Brisca1J.TurnoNadie();
        }
        else
            temporizador = Time.time + TIEMPO_MAX;
    }

    /// <summary>
    /// Detects the UI card.
    /// </summary>
    /// <returns></returns>
    public static GameObject DetectUICard()
    {
        // Returns the first non-null hit, but only while the pointer is over UI. Otherwise it
        // returns null.
        List<RaycastResult> raycastResults = new List<RaycastResult>();
        PointerEventData pointerData = new PointerEventData(null);

        if (EventSystem.current.IsPointerOverGameObject())
        {
            pointerData.position = Input.mousePosition;
            EventSystem.current.RaycastAll(pointerData, raycastResults);

            for (var i = 0; i < raycastResults.Count; i++)
            {
                if (raycastResults[i].gameObject != null)
                    return raycastResults[i].gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// Every drag start lifts the card into the Chinchon main panel, whatever the game.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        DoubleClick();
    }

    public void OnDrag(PointerEventData eventData)
    {
        transform.position = eventData.position;

        var go = DetectUICard();

        // Sets this card's sibling index within its current parent to that of the hovered object.
        // Objects tagged "Container" are ignored.
        if (go != null && !go.tag.Equals("Container"))
        {
            transform.SetSiblingIndex(go.transform.GetSiblingIndex());
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        GetComponent<CanvasGroup>().blocksRaycasts = true;

        if (transform.parent.tag.Equals("Muestra"))
        {
            transform.SetParent(padreInicial);
            Brisca1J brisca = Brisca1J.Get_Instancia();

            // The whole cartasJ1 hand is passed, and any non-negative result starts the exchange,
            // with the slot matched by numCarta.
            int resultado = brisca.comprobarMuestra(brisca.cartasJ1);

            if (resultado >= 0)
            {
                int num = GetComponent<Cartas_Esp>().numCarta;
                for (int i = 0; i < transform.parent.childCount; i++)
                    if (transform.parent.GetChild(i).GetComponent<Cartas_Esp>().numCarta == num)
                    {
                        nCarta = i;
                        break;
                    }

                brisca.Iniciar_Cambiar_Muestra_Jugador1(nCarta);
            }
        }
        else if (transform.parent != padreInicial)
        {
            Usar_Carta();
        }
        else
            transform.SetParent(padreInicial);

        transform.localScale = escala_inicial;
    }

    private void Doble_Click()
    {
        transform.SetParent(Brisca1J.Get_Panel_Principal());
        GetComponent<CanvasGroup>().blocksRaycasts = false;
        transform.localScale = escala_inicial * 1.1f;
    }

    private void DoubleClick()
    {
        transform.SetParent(Chinchon.ChinchonOperations.MainPanel);
        GetComponent<CanvasGroup>().blocksRaycasts = false;
        transform.localScale = escala_inicial * 1.1f;
    }

    private void Usar_Carta()
    {
        List<GameObject> cartas = Brisca1J.Get_Instancia().cartasJ1;
        string nomCarta = GetComponent<Cartas_Esp>().nombre;
        for (int i = 0; i < cartas.Count; i++)
            if (cartas[i].GetComponent<Cartas_Esp>().nombre.Equals(nomCarta))
            {
                nCarta = i;
                break;
            }


        // nCarta must have been set by a name match above. If there was none, it keeps its
        // previous value, which is -1 or -2.
        cartas[nCarta].GetComponent<Animator>().Play("LanzarJug1");
		Sonido.Instance.Play (SONIDO_NOMBRE.JUGARCARTA);

		Brisca1J.Set_Jugada (cartas [nCarta]);

		cartas.RemoveAt (nCarta);
		Destroy (gameObject);

		nCarta = -2;
		if (Brisca1J.Ir_a_resolucion ())
			Brisca1J.Set_Turno (Turno.Resolucion);
		else
			Brisca1J.Set_Turno (Turno.JUG2);
    }
    #endregion
}
