/*
 * Lets a UI card be dragged and reordered. OnBeginDrag stops it blocking raycasts, so the raycasts
 * during the drag see what lies under the pointer. OnDrag moves it with the pointer and, at most
 * every 0.16 s after a reorder, either returns it to its starting container at the hovered card's
 * index or lifts it onto a panel four levels up. OnEndDrag drops it into the first hit tagged
 * Container, or back to its starting parent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Draggable_Pruebas : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{

    /// <summary>
    /// Set in Start to the fourth ancestor, so the object needs at least four ancestors.
    /// </summary>
    Transform CanvasPanel = null;
    /// <summary>
    /// Starting parent: the fallback on drop and the only container OnDrag reorders within.
    /// </summary>
    Transform padreInicial;
    Vector3 escala_inicial;
    [SerializeField]
    int posicion_actual_en_contenedor; //variable for changing order in vertical layout groups

    [SerializeField]
    float temporizador;
    const float TIEMPO_MAX = 0.16f;

    void Start()
    {
        CanvasPanel = this.transform.parent.parent.parent.parent;
        padreInicial = this.gameObject.transform.parent;

        escala_inicial = this.transform.localScale;

        posicion_actual_en_contenedor = this.gameObject.transform.GetSiblingIndex();


        temporizador = 0;
    }


    public void Click()
    {
        
    }


    public void OnBeginDrag(PointerEventData eventData)
    {
        this.GetComponent<CanvasGroup>().blocksRaycasts = false;
    }

    /// <summary>
    /// Returns the first hit of EventSystem.RaycastAll, which sorts results topmost first, or null
    /// when the pointer is not over UI.
    /// </summary>
    public static GameObject DetectUICard()
    {
        List<RaycastResult> raycastResultList = new List<RaycastResult>();

        PointerEventData pointerEventData = new PointerEventData(null);
        if (EventSystem.current.IsPointerOverGameObject())
        {
            pointerEventData.position = Input.mousePosition;
            EventSystem.current.RaycastAll(pointerEventData, raycastResultList);
            for (int i = 0; i < raycastResultList.Count; i++)
                if (raycastResultList[i].gameObject != null)
                    return raycastResultList[i].gameObject;
        }
        return null;
    }

    public static List<GameObject> DetectUICardList()
    {
        List<RaycastResult> raycastResultList = new List<RaycastResult>();

        PointerEventData pointerEventData = new PointerEventData(null);

        List<GameObject> gameObjects = new List<GameObject>();

        if (EventSystem.current.IsPointerOverGameObject())
        {
            pointerEventData.position = Input.mousePosition;
            EventSystem.current.RaycastAll(pointerEventData, raycastResultList);
            for (int i = 0; i < raycastResultList.Count; i++)
                if (raycastResultList[i].gameObject != null)
                    gameObjects.Add(raycastResultList[i].gameObject);
        }

        return gameObjects;
    }

    /// <summary>
    /// With no Container hit, including when the pointer is off the UI, the card goes back to
    /// padreInicial.
    /// </summary>
    public void DropinAContainer()
    {
        List<GameObject> cards = DetectUICardList();
        foreach (GameObject h in cards)
        {
            if (h.tag.Equals("Container"))
            {
                this.transform.SetParent(h.transform);
                return;
            }
        }
        this.transform.SetParent(padreInicial);
    }

    public void OnDrag(PointerEventData eventData)
    {
        this.transform.position = eventData.position;

        if(Time.time > temporizador)
        {
            List<GameObject> cards = DetectUICardList();
            bool interruptor = cards.Contains(padreInicial.gameObject);

            if (interruptor && this.transform.parent != this.padreInicial) 
            {
                this.transform.SetParent(padreInicial);
            }
            else if(!interruptor && this.transform.parent != CanvasPanel)
            {
                this.transform.SetParent(CanvasPanel);
            }

            // Runs only while over the starting container; e.g. with the hovered card at index 2,
            // the dragged card takes index 2 and reorders pause for 0.16 s.
            for (int i = 0; i < cards.Count && interruptor; i++)
            {
                if (!cards[i].tag.Equals("Container"))
                {
                    temporizador = Time.time + TIEMPO_MAX;
                    this.transform.SetSiblingIndex(cards[i].transform.GetSiblingIndex());
                    break;
                }
            }
        }




    }

    public void OnEndDrag(PointerEventData eventData)
    {
        this.transform.localScale = escala_inicial;
        // This runs while raycasts are still off, so the card never hits itself.
        DropinAContainer();

        this.GetComponent<CanvasGroup>().blocksRaycasts = true;

        // Toggling ignoreLayout leaves it false but marks the layout dirty, so the parent layout
        // group places the card again.
        this.GetComponent<LayoutElement>().ignoreLayout = true;
        this.GetComponent<LayoutElement>().ignoreLayout = false;
    }
}
