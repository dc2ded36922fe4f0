/*
 * Awake finds the nearest ancestor tagged MainPanel and caches it in a static shared by all
 * instances. It then creates two copies of Modelos/Shadow and parks them hidden under that panel.
 * EnableShadows brings both back as children; SetShadowsSibilingIndex positions them and records
 * the index that Dropzone reads through GetLastPositionDragged.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShadowsContainer : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> Shadows;
    private int _lastPositionDragged = 0;

    private static Transform _canvasPanel;

    private void Awake()
    {
        // The search starts at the grandparent, skips the parent, and fails if no ancestor is
        // tagged MainPanel.
        if (_canvasPanel == null || !_canvasPanel.tag.Equals("MainPanel"))
        {
            _canvasPanel = transform.parent;
            do
            {
                _canvasPanel = _canvasPanel.parent;
            }
            while (!_canvasPanel.tag.Equals("MainPanel"));
        }


        Shadows.Add(Instantiate<GameObject>(Resources.Load<GameObject>("Modelos/Shadow"), transform));
        Shadows.Add(Instantiate<GameObject>(Resources.Load<GameObject>("Modelos/Shadow"), transform));

        DisableShadows();
    }

    public void EnableShadows()
    {
        foreach (var item in Shadows)
        {
            item.transform.SetParent(transform);
            item.SetActive(true);
        }
    }

    public void DisableShadows()
    {
        foreach (var item in Shadows)
        {
            item.SetActive(false);
            item.transform.SetParent(_canvasPanel);
        }
    }
    
    public void SetShadowsSibilingIndex(int index)
    {
        _lastPositionDragged = index;
        foreach (var item in Shadows)
        {
            // Both go to the same index, so the second ends there and the first just after it;
            // e.g. index 2 puts them at 2 and 3.
            item.transform.SetSiblingIndex(index);
        }
    }

    public bool IsAShadowFromHere(GameObject PotentialShadow)
    {
        foreach (var item in Shadows)
        {
            if (PotentialShadow == item)
            {
                return true;
            }
        }
        return false;
    }

    public int GetLastPositionDragged()
    {
        return _lastPositionDragged;
    }
}
