/// <summary>
/// Four menu screens, from game selection through options to tutorial selection.
/// </summary>
public enum Menus
{
    SELECCIONAR_JUEGOS, OPCIONES, OPCIONES_JUEGO, SELECT_TUTORIAL
}
