using UnityEngine;

/// <summary>
/// The explicit values let inicializar cast the block index straight to a suit.
/// </summary>
public enum Palos_Fra { OROS = 0, COPAS = 1, ESPADAS = 2, BASTOS = 3 }
/// <summary>
/// A card identified by a single number 1 to 40, ten per suit, from which suit, name, points and
/// value are derived at Start.
/// </summary>
public class Cartas_Fra : MonoBehaviour
{
    public int numCarta;//Var para almacenar el valor de la carta actual
    public string nombre;//Nombre de la carta
    public int puntos;//Puntos de la carta
    public int valor;//Esto es necesario, ya que como el 3 tiene mas valor que el resto de numeros se aplican puntos extras, y el 7 tiene mayor valor que el caballo.
    public Palos_Fra palo; // Puede ser: Oros(0), Copas(1), Espadas(2), Bastos(3)
    public bool orientacion;//Orientación de la carta (mirando hacia arriba o hacia abajo).

    public void setNumCarta(int num){//Para introducir el valor de la carta
        numCarta = num;
    }
    public bool mismoPalo(GameObject carta){//Función para comprobar si la carta asignada tiene el mismo palo que la introducida por parámetros.
        return palo == carta.GetComponent<Cartas_Fra>().palo;
    }
    /// <summary>
    /// Compares valor alone and ignores suit; 0 for equal ranks across suits.
    /// </summary>
    public int masValor(GameObject carta){//Función para conocer si la carta asignada tiene más valor que la introducida por parámetros.
        if (valor == carta.GetComponent<Cartas_Fra>().valor)//Si la carta es igual a la otra, devolvemos 0.
            return (0);
        else
            return ((valor < carta.GetComponent<Cartas_Fra>().valor) ? -1 : 1);//Si no es igual, si la carta es menor, devolvemos -1, sino 1.
    }

    void inicializar(){
        // Integer division maps 1-10 to 0 (OROS), 11-20 to 1, 21-30 to 2, 31-40 to 3, e.g. 27
        // gives 26/10 = 2, ESPADAS. Outside 1-40 the cast yields an undefined suit.
        palo = (Palos_Fra)((numCarta - 1) / 10);//de cuarenta cartas divididas en 4 juegos
        // Texture is loaded by the card's raw number, e.g. "Deck/27".
        transform.GetChild(1).GetComponent<Renderer>().material.mainTexture = Resources.Load("Deck/" + numCarta.ToString()) as Texture;//Setteo la carta adecuada.
        asignar();
    }
    void asignar(){//Función para establecer el nombre, los puntos y el valor de la carta basándose en su número
        switch(numCarta){//Solo hay que fijarse en el número que identifica la carta y su nombre correspondiente.
                case 1:{nombre = "As de Oros";break;}
                case 2:{nombre = "2 de oros";break;}
                case 3:{nombre = "3 de oros";break;}
                case 4:{nombre = "4 de oros";break;}
                case 5:{nombre = "5 de oros";break;}
                case 6:{nombre = "6 de oros";break;}
                case 7:{nombre = "7 de oros";break;}
                case 8:{nombre = "Sota de oro";break;}
                case 9:{nombre = "Caballo de oros";break;}
                case 10:{nombre = "Rey de oros";break;}
                case 11:{nombre = "As de Copas";break;}
                case 12:{nombre = "2 de Copas";break;}
                case 13:{nombre = "3 de Copas";break;}
                case 14:{nombre = "4 de Copas";break;}
                case 15:{nombre = "5 de Copas";break;}
                case 16:{nombre = "6 de Copas";break;}
                case 17:{nombre = "7 de Copas";break;}
                case 18:{nombre = "Sota de Copas";break;}
                case 19:{nombre = "Caballo de Copas";break;}
                case 20:{nombre = "Rey de Copas";break;}
                case 21:{nombre = "As de Espadas";break;}
                case 22:{nombre = "2 de Espadas";break;}
                case 23:{nombre = "3 de Espadas";break;}
                case 24:{nombre = "4 de Espadas";break;}
                case 25:{nombre = "5 de Espadas";break;}
                case 26:{nombre = "6 de Espadas";break;}
                case 27:{nombre = "7 de Espadas";break;}
                case 28:{nombre = "Sota de Espadas";break;}
                case 29:{nombre = "Caballo de Espadas";break;}
                case 30:{nombre = "Rey de Espadas";break;}
                case 31:{nombre = "As de Bastos";break;}
                case 32:{nombre = "2 de Bastos";break;}
                case 33:{nombre = "3 de Bastos";break;}
                case 34:{nombre = "4 de Bastos";break;}
                case 35:{nombre = "5 de Bastos";break;}
                case 36:{nombre = "6 de Bastos";break;}
                case 37:{nombre = "7 de Bastos";break;}
                case 38:{nombre = "Sota de Bastos";break;}
                case 39:{nombre = "Caballo de Bastos";break;}
                case 40:{nombre = "Rey de Bastos";break;}
            }
            // Points and value come from the first letter of the name, so the names must keep
            // those starting letters. Numbers outside 1-40 leave nombre null and this line throws.
            if (nombre[0] == 'A'){puntos = 11;valor = 10;}
            if (nombre[0] == '3'){puntos = 10;valor = 9;}
            if (nombre[0] == 'R'){puntos = 4;valor = 8;}
            if (nombre[0] == 'C'){puntos = 3;valor = 7;}
            if (nombre[0] == 'S'){puntos = 2;valor = 6;}
            if (nombre[0] == '7'){puntos = 0;valor = 5;}
            if (nombre[0] == '6'){puntos = 0;valor = 4;}
            if (nombre[0] == '5'){puntos = 0;valor = 3;}
            if (nombre[0] == '4'){puntos = 0;valor = 2;}
            if (nombre[0] == '2'){puntos = 0;valor = 1;}
    }
    /// <summary>
    /// numCarta must be set through setNumCarta before Start runs, since all derived data is
    /// computed only here.
    /// </summary>
    private void Start()
    {
        inicializar();
    }
}
