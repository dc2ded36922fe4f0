/*
 * IALevelEnum offers two difficulty levels, and GamesEnum chooses between BRISCA and CHINCHON.
 */
namespace Scripts.Alvimex
{
    public enum IALevelEnum { EASY, NORMAL }
    public enum GamesEnum { BRISCA, CHINCHON }
}
