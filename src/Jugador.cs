/*
 * Keeps a player's name and a short point total changed only by sumar_puntos; get_nombre hands out
 * a copy of the name.
 */
using UnityEngine;

public class Jugador
{
    private string nombre;
    private short puntos = 0;
    public Jugador(string nombre)
    {
        this.nombre = nombre;
    }
    public string get_nombre()
    {
        return new string(nombre.ToCharArray());
    }
    public short get_puntos()
    {
        return this.puntos;
    }

    public void sumar_puntos(short puntos)
    {
        this.puntos += puntos;
    }
}
