/*
 * Wraps an int in a class so every holder shares its changes.
 */
using UnityEngine;

public class Integer
{
    public int entero;
    public Integer(int ent = 0)
    {
        entero = ent;
    }
}
