/*
 * Builds a complete mock deck of 48 Cartas_Esp cards: twelve numbers, 1 through 12, for each of
 * four suit letters, 'O', 'C', 'E' and 'B'. Each card gets its own new GameObject and is stored in
 * a public field. Code can then reach a specific card by field name without searching a scene. All
 * the cards are created at once in the constructor, by repeated calls to one private factory
 * method.
 */
using UnityEngine;

public class SpaCardsMocks
{
    /// <summary>
    /// Each field is filled once by the constructor and holds a component on its own GameObject;
    /// the Golds group holds suit 'O', Cups 'C', Swords 'E' and Wands 'B'.
    /// </summary>
    public Cartas_Esp Golds1;
    public Cartas_Esp Golds2;
    public Cartas_Esp Golds3;
    public Cartas_Esp Golds4;
    public Cartas_Esp Golds5;
    public Cartas_Esp Golds6;
    public Cartas_Esp Golds7;
    public Cartas_Esp Golds8;
    public Cartas_Esp Golds9;
    public Cartas_Esp Golds10;
    public Cartas_Esp Golds11;
    public Cartas_Esp Golds12;

    public Cartas_Esp Cups1;
    public Cartas_Esp Cups2;
    public Cartas_Esp Cups3;
    public Cartas_Esp Cups4;
    public Cartas_Esp Cups5;
    public Cartas_Esp Cups6;
    public Cartas_Esp Cups7;
    public Cartas_Esp Cups8;
    public Cartas_Esp Cups9;
    public Cartas_Esp Cups10;
    public Cartas_Esp Cups11;
    public Cartas_Esp Cups12;

    public Cartas_Esp Swords1;
    public Cartas_Esp Swords2;
    public Cartas_Esp Swords3;
    public Cartas_Esp Swords4;
    public Cartas_Esp Swords5;
    public Cartas_Esp Swords6;
    public Cartas_Esp Swords7;
    public Cartas_Esp Swords8;
    public Cartas_Esp Swords9;
    public Cartas_Esp Swords10;
    public Cartas_Esp Swords11;
    public Cartas_Esp Swords12;

    public Cartas_Esp Wands1;
    public Cartas_Esp Wands2;
    public Cartas_Esp Wands3;
    public Cartas_Esp Wands4;
    public Cartas_Esp Wands5;
    public Cartas_Esp Wands6;
    public Cartas_Esp Wands7;
    public Cartas_Esp Wands8;
    public Cartas_Esp Wands9;
    public Cartas_Esp Wands10;
    public Cartas_Esp Wands11;
    public Cartas_Esp Wands12;


    /// <summary>
    ///     // <para>
    ///     // [ Initializers ]
    ///     // </para >
    /// </summary>
    public SpaCardsMocks()
    {
        // Every field is assigned here, so none stays null after construction, and no two fields
        // share a GameObject.
        Golds1 = NewSpaCardGO(1, 'O');
        Golds2 = NewSpaCardGO(2, 'O');
        Golds3 = NewSpaCardGO(3, 'O');
        Golds4 = NewSpaCardGO(4, 'O');
        Golds5 = NewSpaCardGO(5, 'O');
        Golds6 = NewSpaCardGO(6, 'O');
        Golds7 = NewSpaCardGO(7, 'O');
        Golds8 = NewSpaCardGO(8, 'O');
        Golds9 = NewSpaCardGO(9, 'O');
        Golds10 = NewSpaCardGO(10, 'O');
        Golds11 = NewSpaCardGO(11, 'O');
        Golds12 = NewSpaCardGO(12, 'O');

        Cups1 = NewSpaCardGO(1, 'C');
        Cups2 = NewSpaCardGO(2, 'C');
        Cups3 = NewSpaCardGO(3, 'C');
        Cups4 = NewSpaCardGO(4, 'C');
        Cups5 = NewSpaCardGO(5, 'C');
        Cups6 = NewSpaCardGO(6, 'C');
        Cups7 = NewSpaCardGO(7, 'C');
        Cups8 = NewSpaCardGO(8, 'C');
        Cups9 = NewSpaCardGO(9, 'C');
        Cups10 = NewSpaCardGO(10, 'C');
        Cups11 = NewSpaCardGO(11, 'C');
        Cups12 = NewSpaCardGO(12, 'C');

        Swords1 = NewSpaCardGO(1, 'E');
        Swords2 = NewSpaCardGO(2, 'E');
        Swords3 = NewSpaCardGO(3, 'E');
        Swords4 = NewSpaCardGO(4, 'E');
        Swords5 = NewSpaCardGO(5, 'E');
        Swords6 = NewSpaCardGO(6, 'E');
        Swords7 = NewSpaCardGO(7, 'E');
        Swords8 = NewSpaCardGO(8, 'E');
        Swords9 = NewSpaCardGO(9, 'E');
        Swords10 = NewSpaCardGO(10, 'E');
        Swords11 = NewSpaCardGO(11, 'E');
        Swords12 = NewSpaCardGO(12, 'E');

        Wands1 = NewSpaCardGO(1, 'B');
        Wands2 = NewSpaCardGO(2, 'B');
        Wands3 = NewSpaCardGO(3, 'B');
        Wands4 = NewSpaCardGO(4, 'B');
        Wands5 = NewSpaCardGO(5, 'B');
        Wands6 = NewSpaCardGO(6, 'B');
        Wands7 = NewSpaCardGO(7, 'B');
        Wands8 = NewSpaCardGO(8, 'B');
        Wands9 = NewSpaCardGO(9, 'B');
        Wands10 = NewSpaCardGO(10, 'B');
        Wands11 = NewSpaCardGO(11, 'B');
        Wands12 = NewSpaCardGO(12, 'B');
    }


    /// <summary>
    ///     // <para>
    ///     // [ Mocks! ]
    ///     // </para >
    /// </summary>
    private Cartas_Esp NewSpaCardGO(int Number, char Suit)
    {
        // new GameObject places the object in the active scene, and nothing in this class destroys
        // it, so each SpaCardsMocks instance leaves 48 objects behind until the caller removes
        // them.
        var go = new GameObject();

        var spaCard = go.AddComponent<Cartas_Esp>();
        // Number and suit are set before SetCardId and SetCardName, which take no number of their
        // own; this order is kept for every card.
        spaCard.SetCardNumber(Number);
        spaCard.SetSuit(Suit);
        spaCard.SetCardId();
        spaCard.SetCardName(Suit);

        // Reads nombre only after SetCardName has run, so the GameObject is named after the card,
        // for example for number 7 with suit 'B'.
        go.name = spaCard.nombre;

        return spaCard;
    }
}
