using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Underlying values 0 to 3 are used by SetCardId (suit times 100) and by SortListBySuitAsc's
/// order, so reordering members changes card ids and sort order.
/// </summary>
public enum Palos_Esp
{
    OROS,
    COPAS,
    ESPADAS,
    BASTOS
}
/// Script para las cartas del juego en especial
public class Cartas_Esp : MonoBehaviour
{
    public int numCarta;//Número de la carta
    public string nombre;//Nombre de la carta
    public int puntos;//Puntos de la carta en el juego de briscas
    public int valor;//Valor de la carta según su número y posibilidad de que sea un tercio o ronda.
    public Palos_Esp palo;//Palo de la carta
    public bool orientacion;//Orientación de la carta (mirando hacia arriba o hacia abajo).
    
    /// <summary>
    /// Number plus suit times 100, e.g. 7 of ESPADAS gives 7 + 2*100 = 207. Stays 0 until SetCardId
    /// runs, so cards set only through the public fields all compare equal.
    /// </summary>
    private int _cardId;

    /// <summary>
    /// Copias los valores de una carta a esta
    /// </summary>
    /// <param name="ce"></param>
    public void ImportCardValues(Cartas_Esp ce)
    {
        numCarta = ce.numCarta;
        nombre = ce.nombre;
        puntos = ce.puntos;
        valor = ce.valor;
        palo = ce.palo;
        orientacion = ce.orientacion;
        // The id is rebuilt after copying so equality follows the imported number and suit.
        SetCardId();
    }

    /// <summary>
    /// Copia los datos de una carta a un nuevo gameobject (equivalente a Instanciar)
    /// </summary>
    /// <param name="CartasEsp">carta original</param>
    /// <param name="NewCard">carta final</param>
    /// <param name="UIPath"></param>
    /// <param name="PlayerNum"></param>
    public void CopyFromCard(Cartas_Esp CartasEsp, GameObject NewCard, string UIPath, int PlayerNum)
    {
        // Values are imported into this component, while sprite, name and tag are set on NewCard,
        // so NewCard's sprite only matches when NewCard is this card's own GameObject.
        ImportCardValues(CartasEsp);
        // The sprite path is UIPath followed by the card name, e.g. "O7"; if no sprite sits there
        // the Image gets a null sprite.
        NewCard.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>(UIPath + NewCard.GetComponent<Cartas_Esp>().nombre);
        // PlayerNum is zero-based, so player 0 gets "Mano_JUG1" and tag "UI1"; the tag must exist
        // in the project's tag list.
        NewCard.name = "Mano_JUG" + (PlayerNum + 1).ToString() + NewCard.GetComponent<Cartas_Esp>().nombre;
        NewCard.tag = "UI" + (PlayerNum + 1).ToString();
    }

    /// <summary>
    /// Order matters: the number goes first because the name, points and value are all derived from
    /// it, and the id is computed last from both number and suit.
    /// </summary>
    public void setNumCarta(int num, char _palo)//Para establecer el valor de la carta.
    {
        SetCardNumber(num);
        inicializar(_palo);
        SetCardId();
    }

    public void SetCardNumber(int num)
    {
        numCarta = num;
    }

    public void SetCardId()
    {
        // Unique for numbers 1 to 99; numbers of 100 or more would collide with the next suit's
        // range.
        _cardId = numCarta + ((int) palo * 100);
    }

    public int GetIdentifier()
    {
        return _cardId;
    }

    public bool mismoPalo(GameObject carta)//Para comprobar si la carta asignada tiene el mismo palo que la introducida por parámetros.
    {
        return palo == carta.GetComponent<Cartas_Esp>().palo;
    }
    /// <summary>
    /// Función para conocer si la carta asignada tiene más valor que la introducida por parámetros.
    /// </summary>
    /// <param name="carta"></param>
    /// <returns>0 si es igual, -1 si es menor y 1 si es mayor.</returns>
    public int masValor(GameObject carta)
    {
        // The argument must carry a Cartas_Esp component or GetComponent returns null and this
        // throws.
        if (valor == carta.GetComponent<Cartas_Esp>().valor)
            return (0);
        else
            return ((valor < carta.GetComponent<Cartas_Esp>().valor) ? -1 : 1);
    }

    /// <summary>
    /// Inicializar todos los datos de la carta basándose en los números que ha obtenidos del random.
    /// </summary>
    /// <param name="_palo"></param>
    private void inicializar(char _palo)
    {
        // SetSuit runs before SetCardName, but the name uses the raw char, so an unknown char maps
        // to BASTOS while the name keeps the unknown letter.
        SetSuit(_palo);//Para establecer el palo de la carta con el literal de comienzo del nombre, es decir, si es 'O' de Oro (Palo oros)
        SetCardName(_palo);//Para establecer el literal de comienzo y su número, ejemplo, nombre de O-7 será "O7", BE-10 es "E10".
        // Assumes at least two children with Renderers: child 0 is the back, child 1 the face.
        transform.GetChild(0).GetComponent<Renderer>().material.mainTexture = Resources.Load("Barajas/Materials/L") as Texture;//Establece el trasfondo.
        // Texture lookup by name requires SetCardName to have run first.
        transform.GetChild(1).GetComponent<Renderer>().material.mainTexture = Resources.Load("Barajas/Materials/" + nombre) as Texture;//Establece la textura de la carta
        asignar();//Obtiene los puntos y valor de la carta dependiedo de su número
    }
    
    public void SetCardName(char _palo)
    {
        nombre = _palo.ToString() + numCarta.ToString();
    }

    public void SetSuit(char _palo)
    {
        switch (_palo)
        {
            case ('O'):
                palo = Palos_Esp.OROS;
                break;
            case ('C'):
                palo = Palos_Esp.COPAS;
                break;
            case ('E'):
                palo = Palos_Esp.ESPADAS;
                break;
            case ('B'):
                palo = Palos_Esp.BASTOS;
                break;
            default:
                palo = Palos_Esp.BASTOS;
                break;
        }
    }
    /// <summary>
    /// Función para establecer los puntos y el valor de la carta basándose en su número
    /// </summary>
    public void asignar()
    {
        if (numCarta == 1)
        {
            puntos = 11;
            valor = 12;
        }
        if (numCarta == 3)
        {
            puntos = 10;
            valor = 11;
        }
        if (numCarta == 12)
        {
            puntos = 4;
            valor = 10;
        }
        if (numCarta == 11)
        {
            puntos = 3;
            valor = 9;
        }
        if (numCarta == 10)
        {
            puntos = 2;
            valor = 8;
        }
        if (numCarta == 9)
        {
            puntos = 0;
            valor = 7;
        }
        if (numCarta == 8)
        {
            puntos = 0;
            valor = 6;
        }
        if (numCarta == 7)
        {
            puntos = 0;
            valor = 5;
        }
        if (numCarta == 6)
        {
            puntos = 0;
            valor = 4;
        }
        if (numCarta == 5)
        {
            puntos = 0;
            valor = 3;
        }
        if (numCarta == 4)
        {
            puntos = 0;
            valor = 2;
        }
        if (numCarta == 2)
        {
            puntos = 0;
            valor = 1;
        }
    }
    
    /// <summary>
    /// Groups by suit in enum order (OROS, COPAS, ESPADAS, BASTOS), each ascending by number;
    /// returns a new list and leaves the input untouched. An empty input gives an empty list.
    /// </summary>
    public static IList<Cartas_Esp> SortListBySuitAsc(IList<Cartas_Esp> CardList)
    {
        List<Cartas_Esp> oroCards = CardList
            .Where(card => card.palo == Palos_Esp.OROS)
            .ToList();
        List<Cartas_Esp> copasCards = CardList
            .Where(card => card.palo == Palos_Esp.COPAS)
            .ToList();
        List<Cartas_Esp> espadasCards = CardList
            .Where(card => card.palo == Palos_Esp.ESPADAS)
            .ToList();
        List<Cartas_Esp> bastosCards = CardList
            .Where(card => card.palo == Palos_Esp.BASTOS)
            .ToList();

        if (oroCards.Count > 0)
        {
            oroCards = oroCards.OrderBy(Card => Card.numCarta).ToList();
        }

        if (copasCards.Count > 0)
        {
            copasCards = copasCards.OrderBy(Card => Card.numCarta).ToList();
        }

        if (espadasCards.Count > 0)
        {
            espadasCards = espadasCards.OrderBy(Card => Card.numCarta).ToList();
        }

        if (bastosCards.Count > 0)
        {
            bastosCards = bastosCards.OrderBy(Card => Card.numCarta).ToList();
        }

        List<Cartas_Esp> order_cards = new List<Cartas_Esp>();
        order_cards.AddRange(oroCards);
        order_cards.AddRange(copasCards);
        order_cards.AddRange(espadasCards);
        order_cards.AddRange(bastosCards);

        return order_cards;
    }
    
    /// <summary>
    /// Two cards are equal when their ids match, so the same number and suit on different
    /// GameObjects count as equal in Contains or Remove.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj == null || GetType() != obj.GetType())
        {
            return false;
        }

        return GetHashCode() == obj.GetHashCode();
        
    }

    /// <summary>
    /// Must stay consistent with Equals; the id changes when number or suit change, so a card whose
    /// id changes while stored in a hash-based collection can no longer be found there.
    /// </summary>
    public override int GetHashCode()
    {
        return this._cardId;
    }
}
