using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class Dropzone : MonoBehaviour, IDropHandler
{
    private static readonly string[] _validTags = new string[]{"UI1", "UI2", "UI3", "UI4"};
    /// <summary>
    /// Accepts only objects tagged UI1 to UI4; any other dragged object is left where it is.
    /// </summary>
    public void OnDrop(PointerEventData eventData)
    {
        Transform draggedItem = eventData.pointerDrag.transform;
        if (ContainsTag(draggedItem.tag))
        {
            draggedItem.SetParent(this.transform); //sets the parent of the dragged card to the one of the droppedzone

            // A "ParentContainer" holds the real card list in its first child, so the card is
            // moved down into it.
            if (this.transform.tag.Equals("ParentContainer")) //to handle drop in the Parent Container case
            {
                draggedItem.SetParent(this.transform.GetChild(0));
            }

            //restores the position the card occupied before being dragged assigning sibling variable stored in the shadow container"
            if (draggedItem.parent.TryGetComponent<ShadowsContainer>(out var container))
            {
                draggedItem.SetSiblingIndex(container.GetLastPositionDragged());
            }
        }
    }

    private bool ContainsTag(string Tag)
    {
        for(int i=0; i < _validTags.Length; i++)
        {
            if (_validTags[i].Equals(Tag))
            {
                return true;
            }
        }

        return false;
    }
}
