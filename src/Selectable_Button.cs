/*
 * Plays the selection sound when the pointer enters or the button gets selected, unless it is
 * already hovered or selected. Hovering then clicking plays it once, since the click's select
 * finds pointerEntered already set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
public class Selectable_Button : MonoBehaviour, ISelectHandler, IDeselectHandler, IPointerEnterHandler, IPointerExitHandler
{
    private bool pointerEntered = false; //for hover sense, bool to check if the mouse is already in. Doesn't happen automatically
    private bool selected = false;

    public void OnSelect(BaseEventData eventData)
    {
        PlaySelectionAudio();
        selected = true;
    }

    public void OnDeselect(BaseEventData eventData)
    {
        selected = false;
    }

    public void OnPointerEnter(PointerEventData ped)
    {
        PlaySelectionAudio();
        pointerEntered = true;
    }
    public void OnPointerExit(PointerEventData ped)
    {
        pointerEntered = false;
    }

    private void PlaySelectionAudio()
    {
        // Each flag is cleared only by its own exit or deselect event.
        if (!pointerEntered && !selected)
            Sonido.Instance.Play(SONIDO_NOMBRE.SELECCIONADO);
    }
}
