/*
 * SONIDO_NOMBRE has nineteen values naming sound effects and music, and Turno has five turn phases
 * from Inicio to Fin.
 */
using UnityEngine;

public enum SONIDO_NOMBRE
{
    GANAR, PERDER, BARAJAR, REPARTIR, MONEDA, MUESTRA, JUGARCARTA, WIN_SHORT, LOSE_SHORT, MOVEOUTCARDS,
    ACEPTAR, ATRAS, JUGAR, SELECCIONADO, BAR_MUSIC, CITY_MUSIC, PARK_MUSIC, MAIN_MENU_MUSIC, STOP
}

public enum Turno
{
    Inicio, JUG1, JUG2, Resolucion, Fin
}
