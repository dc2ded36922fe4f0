/*
 * Tags a panel with the Menus value that menu lookups compare.
 */
using UnityEngine;

public class Menu : MonoBehaviour
{
    public Menus nombre;
}
