using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using ScriptableObjects;
using Scripts.Alvimex;
using Scripts.Utils;

public class Brisca1J : MonoBehaviour
{
    private static Brisca1J B1J;

    /// <summary>
    /// Cantidad de cartas que tiene la baraja.<br></br>
    /// Puede ser 40, 28.
    /// </summary>
    [SerializeField] private int _cartasBaraja;
    /// <summary>
    /// Si la IA de la máquina es lista o tonta.<br></br>
    /// True: La IA es lista.<br></br>
    /// False: La IA es tonta.
    /// </summary>
    public bool IA_Lista;

    /// <summary>
    /// El GameObject padre que contiene todos los elementos de la escena principal del juego.
    /// Este GameObject sirve para activar y desactivar todos los componentes del juego sin volver a cargar la escena.
    /// Ej: Para mostrar todos los GameObjects de una vez hay que asignarle la etiqueta Activo antes y después activar el GameObject principal.
    /// 
    /// Extra: Si se quiere desactivar el GameObject principal hay asignarle la etiqueta Inactivo antes y después desactivar el GameObject principal.
    /// Ej: GameObject principal por defecto, en una lista.
    /// </summary>
    public Transform panel_Principal;
    
    public GameObject EndingPanel;

    /// <summary>
    /// Referencia del Mazo de juego desde el cual se obtienen las cartas disponibles para generar la mazoList.
    /// </summary>
    public GameObject mazo;

    /// <summary>
    /// GameObject del Mazo que se encuentra en la última posición, y donde se muestra que carta queda del palo que va la baza/mano.
    /// </summary>
    public GameObject muestra;
    
    /// <summary>
    /// El GameObject que sirve para guardar el mazo de juego después de que la muestra haya sido cambiada.
    /// </summary>
    public GameObject muestraPH;

    /// <summary>
    /// GameObject que al pulsarlo cierra la ventana de juego y vuelve a la ventana del Menú Principal.<br></br>
    /// Para poder verlo hay que desplazar la barra que se encuentra debajo del botón Salir.<br></br>
    /// Valor por defecto de cada componente activado, de forma vertical de arriba hacia abajo: Botón Salir -> Texto.
    /// </summary>
    public GameObject btnSalir;
    
    /// <summary>
    /// El GameObject que muestra el nombre del primer jugador.
    /// </summary>
    public GameObject nombre1;
    /// <summary>
    /// El GameObject que muestra el nombre del segundo jugador.
    /// </summary>
    public GameObject nombre2;
    
    /// <summary>
    /// El GameObject donde se almacenan todas las cartas ganadas en la primera mano o baza del Jugador 1,
    /// así como al cerrar la partida mostrar los valores totales de falleras que se han ganado en la partida.<br></br>
    /// A partir de la quinta carta se suman a la variable puntos.
    /// </summary>
    public GameObject g_jug1;
    /// <summary>
    /// El GameObject donde se almacenan todas las cartas ganadas en la primera mano o baza del Jugador 2.
    /// A partir de la quinta carta se suman a la variable puntos.
    /// </summary>
    public GameObject g_jug2;

    /// <summary>
    /// Lista donde se guardan las cartas visibles en el GameObject MANO_J1.
    /// </summary>
    public List<GameObject> cartasJ1;
    /// <summary>
    /// Lista donde se guardan las cartas visibles en el GameObject MANO_J2.
    /// </summary>
    public List<GameObject> cartasJ2;
    /// <summary>
    /// Referencia que hace al GameObject padre que contiene los GameObject de las cartas del jugador 1.
    /// </summary>
    public Transform manoJ1_content;
    /// <summary>
    /// Referencia que hace al GameObject padre que contiene los GameObject de las cartas del jugador 2.
    /// </summary>
    public Transform manoJ2_content;

    /// <summary>
    /// GameObject de Texto donde se muestran mensajes sobre el resultado de las manos o se
    /// combierte en el GameObject de Chat durante la pantalla de inicio. (Obsoleto).
    /// </summary>
    public GameObject tFrente;
    /// <summary>
    /// GameObject que tiene el Sprite parpadeante durante la pantalla de inicio.
    /// </summary>
    public GameObject CartaAnimacionMazo;
    /// <summary>
    /// GameObject que anima una Moneda durante la pantalla de inicio que se usa para elegir quién es el primero que juega.
    /// </summary>
    public GameObject Moneda;

    /// <summary>
    /// GameObject que al pulsarlo lanza las cartas que tengan etiquetadas "Carta" ya sea en las manos del jugador 1 y 2.
    /// </summary>
    public GameObject Repartir;
    /// <summary>
    /// Referencia hacia el scripts RepartirScript desde el cual se activa y desactiva el objeto
    /// Repartir. Con el fin de que el jugador 1 pueda jugar directamente sin necesidad de repartir las cartas
    /// si no quiere hacerlo.
    /// </summary>
    private RepartirScript repartirScript;

    /// <summary>
    /// GameObject donde se guardan las cartas sacadas del Mazo, en ese momento ya no estan en las cartas iniciales del Mazo.<br></br>
    /// Ej: Cuando las cartas se reparten entre jugadores, cada vez que una carta se da a un jugador, se desplaza hasta el GameObject
    /// MAZO_PH.
    /// </summary>
    public Transform mazo_PH;

    /// <summary>
    /// El GameObject que contiene el Sprite y el Toggle que saldrán cuando le toque jugar
    /// al segundo jugador para así evitar que el jugador se confunda y juegue por el segundo jugador
    /// sin querer.
    /// </summary>
    public GameObject bloqueo_J1;

    /// <summary>
    /// Objetos de fondos que señalan qué jugador está jugando en ese momento.
    /// </summary>
    public List<GameObject> PlayersBGs;

    /// <summary>
    /// Interruptor para mostrar u ocultar logs de depuración en la consola.
    /// </summary>
	public bool activar_log;
    
    /// <summary>
    /// Muestra el segundo mazo del jugador 2 para que se pueda ver sus estrategias.<br></br>
    /// Cuando se activa no se detiene la partida.
    /// </summary>
    public bool mostrar_enemigo;
    
    /// <summary>
    /// Lista de jugadores que participan en la partida.
    /// </summary>
    public List<Jugador> jugadores = new List<Jugador>();

    /// <summary>
    /// Objeto que no recuerdo
    /// </summary>
    private GameObject objetoSeleccionado = null;
    
    /// <summary>
    /// Array que almacena las dos cartas que sirven para compararse entre si y ver
    /// quién gana y quién se lleva la mano.
    /// </summary>
    public GameObject[] jugada = new GameObject[2];

    /// <summary>
    /// El Enum para moverse de fase de juego.<br></br>
    /// Solo se usa en las pantallas de Reparto y decidir quién empieza a jugar.
    /// </summary>
    public Integer caso = new Integer(0);

    /// <summary>
    /// El Enum para saber de quién es el turno.
    /// </summary>
    public Turno turno = Turno.Inicio;

    /// <summary>
    /// Objeto que crea la baraja con sus distintos palos y valores, mediante la clase "Carta_Esp.cs"
    /// asigna valores a cada carta del mazo.
    /// </summary>
    public List<GameObject> mazoList = new List<GameObject>();

    /// <summary>
    /// Variable que indica que posición ocupa la carta del mazoList.
    /// </summary>
    public int num_carta_actual = 0;

    /// <summary>
    /// Indica qué jugador invoca los inicios de mano o "bazas" durante la partida.
    /// </summary>
    public int FirstToGo = -1;

    #region Variables privadas

    private int contador = 0;
    private int contador2 = 0;
    
    private Sleep dormir;

    #endregion

    private string _barajaActual;

    #region Get, Set
    public static int mano_actual = 0;
    #endregion
    private void Start()
    {
        B1J = this;
        // Sleep shares the caso reference, so each timed load sets caso.entero to the next state
        // after the delay.
        dormir = new(ref caso);

        IA_Lista = ScriptableObjects.MatchConfiguration.GetInstance().IALevel == IALevelEnum.NORMAL;

        foreach (string playerName in ScriptableObjects.MatchConfiguration.GetInstance().GetPlayersNames())
        {
            jugadores.Add(new Jugador(playerName));
        }
        nombre1.GetComponent<TextMeshProUGUI>().text = jugadores[0].get_nombre();
        nombre2.GetComponent<TextMeshProUGUI>().text = jugadores[1].get_nombre();

        DisableBackgrounds();

        cartasJ1 = new List<GameObject>();
        cartasJ2 = new List<GameObject>();
        _barajaActual = MatchConfiguration.GetInstance().DeckName;
        _cartasBaraja = MatchConfiguration.GetInstance().NumCardsInDeck;

        repartirScript = Repartir.GetComponent<RepartirScript>();
        Repartir.transform.GetChild(0).GetComponent<Renderer>().material.mainTexture = Resources.Load("Barajas/" + _barajaActual + "/L") as Texture;
        CartaAnimacionMazo.transform.GetChild(0).GetComponent<Renderer>().material.mainTexture = Resources.Load("Barajas/" + _barajaActual + "/L") as Texture;
        StartCoroutine(Inicio());

    }




    #region Turnos

    #region Turno Jugador2
    private IEnumerator Turno_Jugador2()
    {
        turnoj2();
        caso.entero = 0;
		// do-while makes each loop run at least one step and one yield, even if the turn has
		// already changed.
		do //do-while evita el error de iniciar la función y no realizar el bucle ni el yield.
		{
			BucleTurno_Jugador2();
			yield return new WaitForSeconds(0f);
		} while (turno == Turno.JUG2);
    }
    private void BucleTurno_Jugador2()
    {
		switch (caso.entero)
		{
            case -1: //Listo
                dormir.listo(); //Condición de salida
                break;

            /// <summary>
            /// Ver la Muestra
            /// </summary>
            case 0:
                int x = comprobarMuestra(cartasJ2);
                if (x != -1) //Cartas que se encuentran en su mano y PUEDAN acceder a la muestra
                {
                    cambiarMuestra(x, manoJ2_content, cartasJ2, '2');
                    dormir.cargar(101, 1.5f);
                }
                else
                    caso.entero = 102;
                break;
            /// <summary>
            /// Robar o no robar carta.
            /// </summary>
            case 101:
                // Deals the old muestra to the machine, then picks Range(0,2), which is 0 or 1 and
                // so is always ≤ 1. The flow always goes back to case 0 to check for another swap.
                Add_carta_mano_jug2(true);
                // Random.Range(0, 2) yields 0 or 1, so this branch is always taken.
                if (UnityEngine.Random.Range(0, 2) <= 1) //! Condición de robo. false => Robar = 0.75
                    dormir.cargar(0, 0.75f);
                else
                    caso.entero = 102;
                break;
            /// <summary>
            /// Hacer Jugada basada en la IA
            /// </summary>
            case 102:
                objetoSeleccionado = manoJ2_content.GetChild(IA(IA_Lista)).gameObject;
                dormir.cargar(1, 0.5f);
                break;
            /// <summary>
            /// Hacer Jugada Lanzarla
            /// </summary>
            case 1:
                for (int i = 0; i < cartasJ2.Count; i++)
                {
                    // Matches by card name because objetoSeleccionado is the hand UI copy, while
                    // cartasJ2 holds the deck GameObject.
                    if (objetoSeleccionado.GetComponent<Cartas_Esp>().nombre == cartasJ2[i].GetComponent<Cartas_Esp>().nombre)
                    {
                        cartasJ2[i].GetComponent<Animator>().Play("LanzarJug2");
                        Sonido.Instance.Play(SONIDO_NOMBRE.JUGARCARTA);
                        Set_Jugada(cartasJ2[i].gameObject);
                        cartasJ2.RemoveAt(i);
                        Destroy(objetoSeleccionado);
                        objetoSeleccionado = null;
                        // The wait is shorter when this card completes the trick.
                        if (Ir_a_resolucion()) dormir.cargar(2, 0.5f);
                        else dormir.cargar(2, 1f);
                        break;
                    }
                }
                break;

            /// <summary>
            /// Turno siguiente tras Hacer Jugada lanzarla
            /// </summary>
            case 2:
                // An empty second slot means the machine led, so the human plays next. Otherwise
                // the trick is resolved.
                if (jugada[1] == null)
                {
                    turnoj1();
                }
                else
                {
                    caso.entero = 0;
                    turno = Turno.Resolucion;
                    StartCoroutine(Turno_Resolucion());
                }
                break;
        }
    }
    #endregion Turno Jugador2

    #region Turno Resolución

    private IEnumerator Turno_Resolucion()
    {
        TurnoNadie();

        // Starts at -2 so the first pass waits 0.5 s before comparing the cards.
        caso.entero = -2;
		do //do-while evita el error de iniciar la función y no realizar el bucle ni el yield.
		{
            if (num_carta_actual > _cartasBaraja)
                Debug.Log("Now it's when they kill her.");

			Bucle_Resolucion();
			yield return new WaitForSeconds(0f);
		} while (turno == Turno.Resolucion);

    }
    /// <summary>
    /// COMPORTAMIENTO:<br></br>
    /// + El combate termina cuando las Cartas de Mano de ambos jugadores son 0.<br></br>
    /// ++ Si el generador de cartas deja de existir no puede generar más cartas en todos los jugadores.<br></br>
    /// Una vez vaciado el mazo las cartas que hay en la muestra pasan a ser de la mano del que ha completado su carta mediante la resolución.<br></br>
    /// DETALLES:<br></br>
    /// ⦁ El segundo jugador se decide por IA, siendo esta fácil o normal.<br></br>
    /// ⦁ La muestra se guarda en el array de mazoList, así como las cartas que se obtienen de los jugadores.
    /// </summary>
    public void Bucle_Resolucion() //RESOLUCIÓN (antigua PARTIDA).
    {
        if (caso.entero >= 0) Imprimir("Bucle Resolución: C=" + caso.entero + " - Turno: " + turno);
        switch (caso.entero)
        {
            case -2:
                dormir.cargar(0, 0.5f);
                break;
            case -1: //Listo
                dormir.listo(); //Condición de salida
                break;
            case 0:

                int ganador = calcularJugada();
                // The winner takes the winner's own card first. Case 1 or 10 then moves the other
                // card to the same pile and sets who leads next.
                if (ganador == 1)
                {
                    jugada[0].gameObject.transform.SetParent(g_jug1.transform);
                    jugada[0].GetComponent<Animator>().Play("GanadasJ1_1");
                    Sonido.Instance.Play(SONIDO_NOMBRE.REPARTIR);
                    dormir.cargar(1, 0.1f);
                }

                else if (ganador == 2)
                {
                    jugada[1].gameObject.transform.SetParent(g_jug2.transform);
                    jugada[1].GetComponent<Animator>().Play("GanadasJ2_1");
                    Sonido.Instance.Play(SONIDO_NOMBRE.REPARTIR);
                    dormir.cargar(10, 0.1f);
                }
                break;
            case 1:
                FirstToGo = 1;
                jugada[1].gameObject.transform.SetParent(g_jug1.transform);
                jugada[1].GetComponent<Animator>().Play("GanadasJ1_2");
                repartirScript.desactivar();
                Sonido.Instance.Play(SONIDO_NOMBRE.REPARTIR);

                // The deck is exhausted, so no more draws. If both hands are empty the game ends.
                // Otherwise the winner leads the next trick directly.
                if (num_carta_actual >= _cartasBaraja)
                {
                    if (cartasJ1.Count < 1 && cartasJ2.Count < 1)
                    {
                        turno = Turno.Fin;
                        Invoke(nameof(Fin_Partida), 0.01f); //Se llamará al CierreJuego antes de que Salga de este Update
                        break;
                    }

                    jugada[0] = null;
                    jugada[1] = null;
                    TurnoNadie();
                    turno = Turno.Fin;
                    //! Turno Jugador 1 (Se ha elegido la opción de que empieze primero el jugador 1, cabe señalar que el jugador 2 puede empezar también primero cambiando el codigo a su favor)
                    Invoke(nameof(turnoj1), 0.5f);
                }
                else
                    dormir.cargar(2, 0.5f);
                break;
            // The deck remains: the winner draws first, then the loser, then the winner plays.
            case 2:
				jugada[0] = null;
                jugada[1] = null;
                Sonido.Instance.Play(SONIDO_NOMBRE.REPARTIR);
                repartirScript.repartir_a_jugador1();
                dormir.cargar(3, 0.5f);
                break;
            case 3:
				#region Se Agrega la Carta a la mano del jugador 1
				Add_carta_mano_jug1();
				#endregion
				Sonido.Instance.Play(SONIDO_NOMBRE.REPARTIR);
                repartirScript.repartir_a_jugador2();
                dormir.cargar(4, 0.5f);
                break;
            case 4:
				#region Se Agrega la Carta a la mano del jugador 2
				Add_carta_mano_jug2();
				#endregion
				turnoj1();
                caso.entero = 0;
                break;
            case 10:
                FirstToGo = 2;
                jugada[0].gameObject.transform.SetParent(g_jug2.transform);
                jugada[0].GetComponent<Animator>().Play("GanadasJ2_2");
                Sonido.Instance.Play(SONIDO_NOMBRE.REPARTIR);
                repartirScript.desactivar();

                if (num_carta_actual >= _cartasBaraja)
                {
                    if (cartasJ1.Count < 1 && cartasJ2.Count < 1)
                    {
                        turno = Turno.Fin;
                        Invoke(nameof(Fin_Partida), 0.01f); //Se llamará al CierreJuego antes de que Salga de este Update
                        break;
                    }

                    jugada[0] = null;
                    jugada[1] = null;
                    TurnoNadie();
                    turno = Turno.Fin;
                    //! Turno Jugador 2 (Se ha elegido la opción de que empieze primero el jugador 1, cabe señalar que el jugador 2 puede empezar también primero cambiando el codigo a su favor)
                    StartCoroutine(Turno_Jugador2());
                }
                else
                    dormir.cargar(11, 0.5f);
                break;
            case 11:
				jugada[0] = null;
                jugada[1] = null;
                Sonido.Instance.Play(SONIDO_NOMBRE.REPARTIR);
                repartirScript.repartir_a_jugador2();
                dormir.cargar(12, 0.5f);
                break;
            case 12:
				#region Se Agrega la Carta a la mano del jugador 2
				Add_carta_mano_jug2();
				#endregion
				Sonido.Instance.Play(SONIDO_NOMBRE.REPARTIR);
                repartirScript.repartir_a_jugador1();
                dormir.cargar(13, 0.5f);
                break;
            case 13:
				#region Se Agrega la Carta a la mano del jugador 1
				Add_carta_mano_jug1();
				#endregion
				StartCoroutine(Turno_Jugador2());
                break;
        }

    }
    #endregion Turno Resolución
    #endregion Turnos

    #region Get, Set
    public static Brisca1J Get_Instancia() { return B1J; }
    public static Transform Get_Panel_Principal() { return B1J.panel_Principal.transform; }
    #endregion Get, Set

    #region Unity Functions

    #region Inicio
    private IEnumerator Inicio()
    {
		do //do-while evita el error de iniciar la función y no realizar el bucle ni el yield.
		{
			BucleInicio();
			yield return new WaitForSeconds(0.001f);
		} while (turno == Turno.Inicio);
    }

    private void BucleInicio()
    {
        switch (caso.entero)
        {
            case -1: //Listo
                dormir.listo(); //Condición de salida
                break;

            /// <summary>
            /// Se genera el mazo y se reparte entre todos los jugadores con un pause de 1.5f y ordenado de la posición del mazoList
            /// 0 a la última posición del mazo, llegando a _cartasBaraja + tam del mazo.
            /// </summary>
            case 0:
                GenerarMazo();
                Barajar(); //Parece que las cartas sacadas del mazo tienen el mismo orden que se encuentran en el mazo.
                EnableCenterMessage();
                caso.entero = 1;
                break;

            case 1:
                dormir.cargar(2, 1.5f);
                break;

            /// <summary>
            /// Sonido de Barajar y reproducción de la animación de barajar.
            /// </summary>
            case 2:
                EnableCenterMessage(false);
                CartaAnimacionMazo.SetActive(true);
                contador = mazo.transform.childCount - 1;
                caso.entero = 3;
                Sonido.Instance.Play(SONIDO_NOMBRE.BARAJAR);
                break;
            case 3:
                #region Reproducción de la animación de BARAJAR (Complicado tocar algo de aqui aunque no sea eficiente)
                // Cards are animated from the last child down to index childCount - _cartasBaraja.
                // Example: with 42 children and 40 cards, indices 41 down to 2, each offset a
                // further 0.01 to the right.
                if (contador >= mazo.transform.childCount - _cartasBaraja)
                {
                    Vector3 localPosition = Vector3.right * (mazo.transform.childCount - 1 - contador) * 0.01f + Vector3.right * 0.02f;
                    mazo.transform.GetChild(contador).localPosition = localPosition;
                    mazo.transform.GetChild(contador).gameObject.AddComponent<Animator>();
                    mazo.transform.GetChild(contador).gameObject.GetComponent<Animator>().runtimeAnimatorController = Resources.Load("Animaciones/CartaMove") as RuntimeAnimatorController;
                    contador--;
                    if (contador < mazo.transform.childCount - _cartasBaraja) //Ultima carta
                    {
                        CartaAnimacionMazo.SetActive(false);
                        Sonido.Instance.GetComponent<AudioSource>().loop = false; //! Desactivar paulatinamente para evitar saturación.
                        Sonido.Instance.Play(SONIDO_NOMBRE.STOP); //! Desactivar paulatinamente para evitar saturación.
                    }
                    else
                        dormir.cargar(3, 0.03f);
                }
                else //FIN
                {
                    // Range with int bounds excludes the max, so this gives 1 or 2. The result is
                    // both the coin face and the player who leads the first trick.
                    contador = UnityEngine.Random.Range(1, 3);
                    FirstToGo = contador;
                    Moneda.SetActive(true);
                    dormir.cargar(4, 0.5f);
                }
                #endregion
                break;
            /// <summary>
            /// Funcionando, coge la Moneda y elige aleatoriamente entre 1 a 3 y en ellos aparecerán las caras de
            /// la Moneda que expulsaran el valor 1 para el jugador 1 y 2 para el jugador 2.
            /// El speed del Animator se encuentra en 0.5f para hacer la animación tipo Lento a Moderado.
            /// </summary>
            case 4:
                // contador keeps the starting player (1 or 2) through dealing and into play.
                // calcularJugada reads it as the player whose card sits in jugada[0], and
                // overwrites it with each trick's winner.
                if (contador == 1)
                {
                    Moneda.GetComponent<Animator>().Play("MonedaC");
                }
                else if (contador == 2)
                {
                    Moneda.GetComponent<Animator>().Play("MonedaZ");
                }
                dormir.cargar(5, 1.5f);
                Sonido.Instance.Play(SONIDO_NOMBRE.MONEDA);
                break;
            /// <summary>
            /// Muestra al player que empieza primero, con un pause de 0.75f.
            /// </summary>
            case 5:
                EnableCenterMessage();
                SetCenterMessage("StartXPlayer", "{localeKey} " + jugadores[contador - 1].get_nombre());

                dormir.cargar(6, 0.75f);
                break;
            /// <summary>
            /// Limpia la pantalla de texto y elimina la moneda ya que no tiene mas uso.
            /// </summary>
            case 6:
                EnableCenterMessage(false);
                Destroy(Moneda);
                dormir.cargar(7, 0.25f);
                break;
            /// <summary>
            /// Reparte 3 cartas a cada jugador y haciend un pause de 0.3f, y en el caso de que sea >= 3
            /// Pasará a la siguiente fase y de la del 8 reaparte o ejecuta el comportamiento elegido de manera sucesiva.
            /// </summary>
            case 7:
                // Dealing alternates one card at a time, starting with the player who did not win
                // the coin. contador2 counts completed rounds, so the loop stops after 3 cards
                // each. The first pass skips adding because no card has been dealt yet.
                if (contador == 1)
                {
                    #region Se Agrega la Carta a la mano del jugador 2
                    if (contador2 > 0)
                    {
                        Add_carta_mano_jug2();
                    }
                    #endregion
                    // Reaching 3 here happens after the final round's second card has been added,
                    // so both hands hold 3.
                    if (contador2 >= 3)
                    {
                        dormir.cargar(9, 0.75f);
                        repartirScript.desactivar();
                        break;
                    }

                    Sonido.Instance.Play(SONIDO_NOMBRE.REPARTIR);
                    repartirScript.repartir_a_jugador1();
                }
                else if (contador == 2)
                {
                    #region Se Agrega la Carta a la mano del jugador 1
                    if (contador2 > 0)
                    {
                        Add_carta_mano_jug1();
                    }
                    #endregion
                    if (contador2 >= 3)
                    {
                        dormir.cargar(9, 0.75f);
                        repartirScript.desactivar();
                        break;
                    }

                    Sonido.Instance.Play(SONIDO_NOMBRE.REPARTIR);
                    repartirScript.repartir_a_jugador2();
                }

                dormir.cargar(8, 0.3f);
                break;
            /// <summary>
            /// Comprueba si le toca al 1 que le den la carta o al 2, lo llele la carta y desactiva las cartas de la mazo, y vuelve al estado 7 con un pause de 0.3f.
            /// El contador2 es la longitud de las cartas que tiene cada jugador (bucle).
            /// </summary>
            case 8:
                if (contador == 1)
                {
                    #region Se Agrega la Carta a la mano del jugador 1
                    Add_carta_mano_jug1();
                    #endregion
                    Sonido.Instance.Play(SONIDO_NOMBRE.REPARTIR);
                    repartirScript.repartir_a_jugador2();
                }
                else if (contador == 2)
                {
                    #region Se Agrega la Carta a la mano del jugador 2
                    Add_carta_mano_jug2();
                    #endregion
                    Sonido.Instance.Play(SONIDO_NOMBRE.REPARTIR);
                    repartirScript.repartir_a_jugador1();
                }
                contador2++;
                dormir.cargar(7, 0.3f);

                break;
            /// <summary>
            /// Provoca la aparición de la muestra cuando ya has terminado de repartirse las cartas entre jugadores (primera ronda),
            /// la mueve hasta la posición indicada y a continuación crea una referencia para el mazo de cartas y aplica las cartas que se encuentran en el mazo al array mazoList.<br></br>
            /// Podría estar mal (Cambiar la ultima carta a la muestra?) o no la entiendo.
            /// </summary>
            case 9:
                // Child index 2 is taken as the muestra. This relies on the shuffled cards being
                // parented to mazo after two other children. The shuffle animation uses childCount
                // - _cartasBaraja as the first card's index, which means the same thing.
                muestra = mazo.transform.GetChild(2).gameObject;
                muestra.GetComponent<Animator>().Play("Mazo_a_muestra");
                Sonido.Instance.Play(SONIDO_NOMBRE.MUESTRA);
                dormir.cargar(10, 1.5f);
                break;
            /// <summary>
            /// Cambia la muestra de posición y de la lista mazoList da el valor de la posición actual a la variable num_carta_actual para
            /// indicar posteriormente donde se debe de seguir modificando el mazoList.
            /// </summary>
            case 10:
                // Re-parenting the card to mazo_PH and straight back to mazo moves it to the last
                // sibling position. The muestra then sits at the bottom of the mazo hierarchy.
                objetoSeleccionado = mazo.transform.GetChild(2).gameObject;
                mazo.transform.GetChild(2).parent = mazo_PH;
                objetoSeleccionado.transform.SetParent(mazo.transform);
                objetoSeleccionado = null;

                // Moves the card at num_carta_actual to the end of mazoList and shifts the rest
                // down by one. The last slot then matches the muestra, so the final draw hands it
                // out. Example: with 6 cards dealt and 40 in the deck, index 6 goes to 39 and
                // 7..39 shift to 6..38.
                GameObject cartaMuestra = mazoList[num_carta_actual];
                for (int m = num_carta_actual; m < mazoList.Count - 1; m++)
                {
                    mazoList[m] = mazoList[m + 1];
                }
                mazoList[mazoList.Count - 1] = cartaMuestra;

                muestra.tag = "Muestra";
                muestra.AddComponent<BoxCollider>();
                muestra.GetComponent<BoxCollider>().size = new Vector3(0.1f, 2f, 1.5f);

                if (contador == 1)
                {
                    ToogleLock(false);
                    turnoj1();
                }
                else if (contador == 2)
                {
                    turno = Turno.JUG2;
                    StartCoroutine(Turno_Jugador2());
                }
                break;
        }
    }

    private void GenerarMazo()
    {
        string[] barajaPartes = _barajaActual.Split('-');
        char[] palos = new char[4] { 'O', 'C', 'E', 'B' };

        if (_cartasBaraja < 48)
        {
            for (int i = 0; i < palos.Length; i++)
            {
                for (int j = 1; j <= 10; j++)
                {
                    GameObject carta = Instantiate(Resources.Load<GameObject>("Modelos/Carta_Esp"));
                    if (j <= 7)
                        carta.GetComponent<Cartas_Esp>().setNumCarta(j, palos[i]);
                    else
                        carta.GetComponent<Cartas_Esp>().setNumCarta(j + 2, palos[i]);
                    carta.name = carta.GetComponent<Cartas_Esp>().nombre;
                    carta.transform.GetChild(0).GetComponent<Renderer>().material.mainTexture = Resources.Load("Barajas/" + _barajaActual + "/L") as Texture;
                    carta.transform.GetChild(1).GetComponent<Renderer>().material.mainTexture = Resources.Load("Barajas/" + _barajaActual + "/" + carta.GetComponent<Cartas_Esp>().nombre) as Texture;

                    mazoList.Add(carta);
                }
            }
        }
        else
        {
            for (int i = 0; i < palos.Length; i++)
            {
                
                for (int j = 1; j <= 12; j++) //Dejarlo así, no sé si soporte 13 sin que cambie todo.
                {
                    GameObject carta = Instantiate(Resources.Load<GameObject>("Modelos/Carta_Esp"));
                    carta.GetComponent<Cartas_Esp>().setNumCarta(j, palos[i]);
                    carta.name = carta.GetComponent<Cartas_Esp>().nombre;
                    carta.transform.GetChild(0).GetComponent<Renderer>().material.mainTexture = Resources.Load("Barajas/" + _barajaActual + "/L") as Texture;
                    carta.transform.GetChild(1).GetComponent<Renderer>().material.mainTexture = Resources.Load("Barajas/" + _barajaActual + "/" + carta.GetComponent<Cartas_Esp>().nombre) as Texture;
                    mazoList.Add(carta);
                }
            }
        }
    }

    private void Barajar()
    {
        int totalCards = mazoList.Count;

        List<GameObject> barajado = new List<GameObject>();
        // Only _cartasBaraja cards are drawn into the shuffled list; the cards left over are
        // destroyed.
        for (int i = 0; i < _cartasBaraja; i++)
        {
            // Draws a uniform index in 0..totalCards-1 and shrinks the range for the next pick.
            // Example: with 40 cards the first pick is Range(1, 41) - 1, which gives 0..39. The
            // next pick is Range(1, 40) - 1, which gives 0..38.
            int numRandom = UnityEngine.Random.Range(1, totalCards-- + 1) - 1;
            barajado.Add(mazoList[numRandom]);
            barajado[i].transform.SetParent(mazo.transform);
            mazoList.RemoveAt(numRandom);
        }
        foreach (GameObject sobrante in mazoList) Destroy(sobrante);
        // From here on mazoList holds the dealt order. Index num_carta_actual is the next card to
        // draw, and the last index holds the muestra.
        mazoList = barajado;
    }
    #endregion Inicio

    private void Add_carta_mano_jug1(bool cambiandoMuestra = false)
    {
        #region Muestra
        // Drawing the second-to-last card (index _cartasBaraja - 1 is the last slot) shows the
        // muestra's face on muestraPH. The real muestra card is handed out by the next draw.
        if (num_carta_actual == _cartasBaraja - 1)
        {
            muestraPH.SetActive(true);
            muestraPH.transform.GetChild(0).GetComponent<Renderer>().material.mainTexture = Resources.Load("Barajas/" + _barajaActual + "/" + muestra.GetComponent<Cartas_Esp>().nombre) as Texture;
        }
        #endregion

        GameObject carta = Instantiate(Resources.Load<GameObject>("Modelos/Carta_Mano_Esp"), manoJ1_content);

        // When swapping the muestra, the card taken is the one at index contador2. cambiarMuestra
        // sets contador2 to the mazoList slot where the player's card was, which now holds the old
        // muestra. contador2 is reset to 0 afterwards so dealing counts restart. num_carta_actual
        // does not advance because no deck card is consumed.
        if (cambiandoMuestra)
        {
            carta.GetComponent<Cartas_Esp>().ImportCardValues(mazoList[contador2].GetComponent<Cartas_Esp>());

            carta.GetComponent<Image>().sprite = Resources.Load<Sprite>("Barajas/" + _barajaActual + "/" + carta.GetComponent<Cartas_Esp>().nombre);
            carta.name = "Mano_JUG1_" + carta.GetComponent<Cartas_Esp>().nombre;
            carta.tag = "UI1";
            cartasJ1.Add(mazoList[contador2]);
            contador2 = 0;
        }
        else
        {
            carta.GetComponent<Cartas_Esp>().ImportCardValues(mazoList[num_carta_actual].GetComponent<Cartas_Esp>());

            carta.GetComponent<Image>().sprite = Resources.Load<Sprite>("Barajas/" + _barajaActual + "/" + carta.GetComponent<Cartas_Esp>().nombre);
            carta.name = "Mano_JUG1_" + carta.GetComponent<Cartas_Esp>().nombre;
            carta.tag = "UI1";
            cartasJ1.Add(mazoList[num_carta_actual]);
            // The drawn deck card leaves the mazo hierarchy. This keeps the muestra's child index
            // and the remaining stack in step with num_carta_actual.
            mazoList[num_carta_actual].transform.SetParent(mazo_PH);
            num_carta_actual++;
        }
        Imprimir("Roba J1");
    }
    private void Add_carta_mano_jug2(bool cambiandoMuestra = false)
    {
        #region Muestra
        if (num_carta_actual == _cartasBaraja - 1)
        {
            muestraPH.SetActive(true);
            muestraPH.transform.GetChild(0).GetComponent<Renderer>().material.mainTexture = Resources.Load("Barajas/" + _barajaActual + "/" + muestra.GetComponent<Cartas_Esp>().nombre) as Texture;
        }
        #endregion

        GameObject carta = Instantiate(Resources.Load<GameObject>("Modelos/Carta_Mano_Esp"), manoJ2_content);

        // Player 2's hand cards ignore UI raycasts, so the human cannot drag or click the
        // machine's cards.
        carta.GetComponent<CanvasGroup>().blocksRaycasts = false;

        if (cambiandoMuestra)
        {
            carta.GetComponent<Cartas_Esp>().ImportCardValues(mazoList[contador2].GetComponent<Cartas_Esp>());

            // The face is shown only when mostrar_enemigo is on. Otherwise the back texture "L" is
            // used.
            if (mostrar_enemigo)
                carta.GetComponent<Image>().sprite = Resources.Load<Sprite>("Barajas/" + _barajaActual + "/" + carta.GetComponent<Cartas_Esp>().nombre);
            else
                carta.GetComponent<Image>().sprite = Resources.Load<Sprite>("Barajas/" + _barajaActual + "/"+"L");
            
            carta.name = "Mano_JUG2_" + carta.GetComponent<Cartas_Esp>().nombre;
            cartasJ2.Add(mazoList[contador2]);
            contador2 = 0;
        }
        else
        {
            carta.GetComponent<Cartas_Esp>().ImportCardValues(mazoList[num_carta_actual].GetComponent<Cartas_Esp>());

            if (mostrar_enemigo)
                carta.GetComponent<Image>().sprite = Resources.Load<Sprite>("Barajas/" + _barajaActual + "/" + carta.GetComponent<Cartas_Esp>().nombre);
            else
                carta.GetComponent<Image>().sprite = Resources.Load<Sprite>("Barajas/" + _barajaActual + "/" + "L");

            carta.name = "Mano_JUG2_" + carta.GetComponent<Cartas_Esp>().nombre;
            cartasJ2.Add(mazoList[num_carta_actual]);
            mazoList[num_carta_actual].transform.SetParent(mazo_PH);
            num_carta_actual++;
        }

        Imprimir("Roba J2");
    }

    #region Jugador1 Cambiar Muestra
    public void Iniciar_Cambiar_Muestra_Jugador1(int posMuestra)
    {
        StartCoroutine(Cambiar_Muestra_Jugador1(posMuestra));
    }
    private IEnumerator Cambiar_Muestra_Jugador1(int posMuestra)
    {
        cambiarMuestra(posMuestra, manoJ1_content, cartasJ1, '1');

        yield return new WaitForSeconds(1.5f);

        #region Se Agrega la Carta a la mano del jugador 1
        Add_carta_mano_jug1(true);
        #endregion
    }
    #endregion Jugador1 Cambiar Muestra

    /// <summary>
    /// Guarda la carta lanzada en la primera posición libre de la jugada.
    /// </summary>
    /// <param name="carta"></param>
    public static void Set_Jugada(GameObject carta)
    {
		if (B1J.jugada[0] == null)
		{
			B1J.jugada[0] = carta;
            Imprimir("Mano: " + (++mano_actual));
            Imprimir("(Jugada 0/1) " + B1J.turno + ": " + carta.name);
		}
		else
		{
			B1J.jugada[1] = carta;
			Imprimir("(Jugada 1/1) " + B1J.turno + ": " + carta.name);
		}
	}

    #region Turnos
    private static void ToogleLock(bool activar = true)
    {
        B1J.bloqueo_J1.SetActive(activar);
    }
    /// <summary>
    /// Changing the turn to JUG2 or Resolucion also starts that phase's coroutine. Set turno first,
    /// since those loops exit as soon as it differs.
    /// </summary>
    public static void Set_Turno(Turno t)
    {
        B1J.turno = t;
        if (t == Turno.JUG2) B1J.StartCoroutine(B1J.Turno_Jugador2());
        else if (t == Turno.Resolucion) B1J.StartCoroutine(B1J.Turno_Resolucion());
    }
    private void turnoj1()
    {
        turno = Turno.JUG1;
        ShowCurrentPlayer();
        ToogleLock(false);
        Imprimir("Turno J1");
    }
    private void turnoj2()
    {
        turno = Turno.JUG2;
        ShowCurrentPlayer();
        Imprimir("Turno J2");
    }
    public static void TurnoNadie()
    {
        B1J.DisableBackgrounds();
        ToogleLock();
        Imprimir("Turno Nadie");
    }
    #endregion

    #region cartas Jugadores a Muestra
    /// <summary>
    /// Como la lista cartasJX sirve para guardar los gameObject de las cartas, esta función no necesita poner en la etiqueta "untagged"
    /// los GameObjects que ya no quedan en la muestra.
    /// </summary>
    /// <param name="cartasJugadorX">Recibe la lista que le elijas... aunque más que nada sirve para comprobar solo si el objeto es jug1 o jug2</param>
    /// <returns></returns>
    public int comprobarMuestra(List<GameObject> cartasJugadorX)
    {
        // Once every deck card has been drawn there is no muestra left to take, so no swap is
        // offered.
        if (num_carta_actual >= _cartasBaraja)
            return -1;

        Cartas_Esp CMuestra = muestra.gameObject.GetComponent<Cartas_Esp>();
        for (int i = 0; i < cartasJugadorX.Count; i++)
        {
            Cartas_Esp CJX = cartasJugadorX[i].GetComponent<Cartas_Esp>();

            if (CMuestra.palo == CJX.palo)
            {
                /// Se compensan de tal manera que apunte a las cartas del caballo y rey de palo. Que son: Caballo, Rey han de pertenecer al mismo palo de la muestra.
                /// <b>- Explicación:</b> Si está la colota y le toca a la máquina, detecta que hay una carta con la que puede hacer un intercambio
                /// siempre y cuando estas sean Caballo, Rey de palo. Pero resulta que ahora cambiará para que considere como una válida que dependiendo
                /// de la muestra pueda el programa dar con la carta necesaria y objetivo de llevarse dicha muestra.
                /// </br><b>- Nueva lógica:</b> 12 de oro es colota. Se necesita la "11" del mismo palo para preguntar si es la carta necesaria para realizar
                /// el intercambio, este configurado de tal manera que sigue haciendo lo mismo y evitando duplicidades y con ello preguntando
                /// si es copa o basto en este caso cuando la muestra es oro.
                if (CMuestra.valor >= 6 && CJX.valor == 5 || CMuestra.valor <= 5 && CJX.valor == 1)
                {
                    return i;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Cambia la muestra de posición, su etiqueta y el movimiento a su nueva posición, así como quitar el componente de BoxCollider.
    /// La función está diseñada de tal manera que permita escoger opciones distintas, ej-> el player1 quiere hacer el cambio.
    /// Por eso el "posMuestra" se define de primeras desde el script "GirarTocante" -> Nueva línea if(..)
    /// </summary>
    /// <param name="_posMuestra"></param>
    public void cambiarMuestra(int _posMuestra, Transform manoJX_Content, List<GameObject> cartasJx, char num_jug)
    {
        // The hand UI child at _posMuestra is destroyed. This assumes the hand UI children and
        // cartasJx share the same order. The index is then recomputed from cartasJx before
        // anything else uses it.
        Destroy(manoJX_Content.GetChild(_posMuestra).gameObject);
        muestra.tag = "Untagged";
        Destroy(muestra.GetComponent<BoxCollider>());
        ///Redefiniendo la nueva posición de la muestra con respecto a la mano del jugador elegido
        _posMuestra = comprobarMuestra(cartasJx);

        ///Guarda lo necesario para deshacer los cambios
        ///Cambiar lo que ha salido del Mazo por la carta que hay en escena de la mano de cada Jugador
        GameObject ultima_carta_del_Mazo = mazoList[mazoList.Count - 1];
        GameObject x = cartasJx[_posMuestra];
        // The player's card is looked up in mazoList because hand cards keep their deck
        // GameObject. Its old slot is then swapped with the last slot, which held the muestra.
        int posicion_de_la_carta = mazoList.IndexOf(x);

        ///Mover las muestras a su respectivo contenedor
        muestra.transform.SetParent(mazo_PH);
        cartasJx[_posMuestra].transform.SetParent(mazo.transform);

        ///Animar los GameObjetcts necesarios
        muestra.GetComponent<Animator>().Play("Muestra_a_Jug" + num_jug);
        cartasJx[_posMuestra].GetComponent<Animator>().Play("JUG" + num_jug + "_a_Muestra");

        Sonido.Instance.Play(SONIDO_NOMBRE.REPARTIR);

        ///Guardar la muestra actual, eliminar de la lista la muestra que vas a lanzar y añadir etiqueta tag para "activar la muestra"
        muestra = cartasJx[_posMuestra].gameObject;
        cartasJx.RemoveAt(_posMuestra);
        muestra.tag = "Muestra";
        muestra.AddComponent<BoxCollider>();
        muestra.GetComponent<BoxCollider>().size = new Vector3(0.1f, 2f, 1.5f);

        ///Introducir en la lista del mazo la muestra que se elimino de la mano del jugador y la muestra que había introducirla como esta carta de la mano en el mazo.
        mazoList[mazoList.Count - 1] = x;
        mazoList[posicion_de_la_carta] = ultima_carta_del_Mazo;

        ///Cambiar el num_carta_actual por el de el valor de "posición_de_la_carta" para que el mazo siga actualizado en sus posiciones y no contenga repetidas...
        ///ya que si se hace la operación del -1 esta agotara las cartas 1 por 1.
        contador2 = posicion_de_la_carta;
    }
    #endregion

    #region Calcular Ganador de la baza
    /// <summary>
    /// Calcula a quién de los 2 jugadores tiene mejor valor la carta.
    /// <br></br>
    /// Return -> 1 Jugador 1 | 2 Jugador 2 
    /// </summary>
    /// <returns></returns>
    private int calcularJugada()
    {
        int ganador = 0;
        // The card in jugada[0] belongs to whoever led the trick, held in contador.
        // jugador1/jugador2 are player numbers by lead order, not the first and second players.
        int jugador1 = contador;
        int jugador2 = 2;
        if (contador == 2)
            jugador2 = 1;

        Cartas_Esp J1 = jugada[0].GetComponent<Cartas_Esp>();
        Cartas_Esp J2 = jugada[1].GetComponent<Cartas_Esp>();
        Cartas_Esp m = muestra.GetComponent<Cartas_Esp>();

        //Iguales
        if (J1.palo == J2.palo)
        {
            if (J1.valor > J2.valor) ganador = jugador1;
            else ganador = jugador2;
        }
        else if (J1.palo == m.palo && J2.palo != m.palo) ganador = jugador1;
        else if (J2.palo == m.palo && J1.palo != m.palo) ganador = jugador2;
        else ganador = jugador1;

        // Stores the trick winner in contador, so the winner leads the next trick. Callers doing
        // trial evaluations must save and restore it.
        contador = ganador;
        return ganador; //1 - Jug 1 || 2 - Jug 2
    }
    public static bool Ir_a_resolucion()
    {
        return B1J.jugada[1] != null;
    }
    #endregion Calcular Ganador de la baza

    #region Cierre del Juego
    private void Fin_Partida() //(Antiguo CierreJuego)
    {
        int[] punt = new int[2];
        int totalPuntosJ1 = 0;
        int totalPuntosJ2 = 0;
        // Starts at child 4, so the first four children of each won pile are skipped when scoring.
        // punt only changes inside the loop and stays 0 for an empty pile.
        for (int i = 4; i < g_jug1.transform.childCount; i++)
        {
            totalPuntosJ1 += g_jug1.transform.GetChild(i).GetComponent<Cartas_Esp>().puntos;
            punt[0] = totalPuntosJ1;
        }

        for (int i = 4; i < g_jug2.transform.childCount; i++)
        {
            totalPuntosJ2 += g_jug2.transform.GetChild(i).GetComponent<Cartas_Esp>().puntos;
            punt[1] = totalPuntosJ2;
        }

        EnableCenterMessage();
        if (totalPuntosJ1 > totalPuntosJ2)
        {
            SetCenterMessage("WinsMatch", "{localeKey} " + jugadores[0].get_nombre());
            Sonido.Instance.Play(SONIDO_NOMBRE.GANAR);
        }
        else if (totalPuntosJ1 < totalPuntosJ2)
        {
            SetCenterMessage("WinsMatch", "{localeKey} " + jugadores[1].get_nombre());
            Sonido.Instance.Play(SONIDO_NOMBRE.PERDER);
        }
        else if (totalPuntosJ1 == totalPuntosJ2)
        {
            SetCenterMessage("GameDraw", "{localeKey}");
            Sonido.Instance.Play(SONIDO_NOMBRE.PERDER);
        }
        else
        {
            tFrente.GetComponent<TextMeshProUGUI>().text = "Boom";
        }

        Transform playerRows = EndingPanel.transform.GetChild(0).GetChild(1);
        int indexOfWinner = -1;
        // A winner is marked only if a single player has the top score. A draw, or both scores at
        // 0, leaves nobody in yellow.
        int maxScore = 0;
        for (int playerIndex = 0; playerIndex < punt.Length; playerIndex++)
        {
            Scripts.Alvimex.Animations.FillAndEnablePlayerRow(playerRows, playerIndex, punt[playerIndex]);
            if (punt[playerIndex] > maxScore)
            {
                indexOfWinner = playerIndex;
                maxScore = punt[playerIndex];
            }
        }

        int numMaxScore = 0;
        for (int playerIndex = 0; playerIndex < punt.Length; playerIndex++)
        {
            if (punt[playerIndex] == maxScore)
            {
                numMaxScore++;
            }
        }

        if (numMaxScore == 1)
        {
            Scripts.Alvimex.Animations.ShowWinnerInYellow(playerRows, indexOfWinner);
        }

        Invoke(nameof(ShowEndingScreen), 2f);
    }

    private void ShowEndingScreen()
    {
        EndingPanel.SetActive(true);
        EnableCenterMessage(false);
    }
    #endregion

    #region IA que me falta seguir optimizando
    /// <param name="inteligencia">True == Inteligente; False == Tontito</param>
    /// <returns></returns>
    private int IA(bool inteligencia)
    {
        if (inteligencia == false)
        {
            // Easy level: a uniform random hand position, with Range's int max excluded.
            return UnityEngine.Random.Range(0, manoJ2_content.childCount);
        }
        else
        {
            if (manoJ2_content.childCount == 1)
            {
                return 0;
            }

            else
            {
                Cartas_Esp jugada1;
                Cartas_Esp c1 = null;
                Cartas_Esp c2 = null;
                Cartas_Esp c3 = null;
                Cartas_Esp m = muestra.gameObject.GetComponent<Cartas_Esp>();
                //Inteligente
                c1 = cartasJ2[0].gameObject.GetComponent<Cartas_Esp>();
                if (cartasJ2.Count >= 2)
                    c2 = cartasJ2[1].gameObject.GetComponent<Cartas_Esp>();
                if (cartasJ2.Count >= 3)
                    c3 = cartasJ2[2].gameObject.GetComponent<Cartas_Esp>();

                if (contador == 1)
                {
                    jugada1 = jugada[0].gameObject.GetComponent<Cartas_Esp>();
                    //Comprobamos si los dos tienen más valor
                    //'Si el mismo palo'||' Si tienen mismo valor->comprobar cual le gana por paloJugada'||'Si tienen mismo valor y palo muestra->comprobar para a ver cual le gana por paloJugada'
                    int[] comprobacion = new int[3];
                    // calcularJugada overwrites contador. It is saved here so the trial plays
                    // below do not change who led.
                    int temp = contador;

                    // Each hand card is tried in jugada[1] to see whether it beats the human's
                    // lead, with 2 meaning the machine wins. The slot is cleared again afterwards
                    // so the real play fills it.
                    jugada[1] = cartasJ2[0].gameObject;
                    comprobacion[0] = calcularJugada();

                    if (cartasJ2.Count >= 2)
                    {
                        jugada[1] = cartasJ2[1].gameObject;
                        comprobacion[1] = calcularJugada();
                    }

                    if (cartasJ2.Count >= 3)
                    {
                        jugada[1] = cartasJ2[2].gameObject;
                        comprobacion[2] = calcularJugada();
                    }

                    jugada[1] = null;
                    contador = temp;

                    if (manoJ2_content.childCount == 2)
                    {
                        int x = -1;
                        Cartas_Esp C1_J2 = cartasJ2[0].gameObject.GetComponent<Cartas_Esp>();
                        Cartas_Esp C2_J2 = cartasJ2[1].gameObject.GetComponent<Cartas_Esp>();

                        bool J2_v1 = comprobacion[0] == 2;
                        bool J2_v2 = comprobacion[1] == 2;

                        //Si no es palo || Si ganaria x2
                        if (C1_J2.palo != m.palo && J2_v1 == true)
                            x = 1;
                        else if (C2_J2.palo != m.palo && J2_v2 == true)
                            x = 2;
                        //Lanzar Carta y ganar X2
                        else if (J2_v1 == true && J2_v2 == true)
                        {
                            if (C1_J2.valor < C2_J2.valor)
                                x = 1;
                            else
                                x = 2;
                        }
                        //Lanzar carta y ganar x1
                        else if (J2_v1 == true)
                            x = 1;
                        else if (J2_v2 == true)
                            x = 2;

                        //Default: Losing
                        else if (C1_J2.valor < C2_J2.valor)
                            x = 1;
                        else
                            x = 2;
                        // x is 1-based by card position, so subtracting 1 gives the child index.
                        return x - 1; //-1 porque x se define en base a la posición del array
                    }

                    //COMPROBACIÓN ENTRE CARTAS CUYOS PALOS NO SON IGUALES//
                    if (jugada1.palo != m.palo)
                    {
                        #region Resolución LANZAMIENTO IA en base a la resolucion contraria
                        //basicas
                        {
                            // Ace-and-below-in-points lead (3 or fewer points) that is not trump.
                            // The machine first tries the highest-point card of the led suit that
                            // outscores it, then a lower card of that suit, then a low non-trump,
                            // then its lowest trump.
                            if (jugada1.puntos <= 3)
                            {
                                //Prioridad si comparten palo requerido a la vez que le ganan + Valor Mayor a Jugada1
                                int ganador = -1;
                                if (c1.palo == jugada1.palo && c1.puntos > jugada1.puntos) { ganador = 0; }
                                if (c2.palo == jugada1.palo && c2.puntos > jugada1.puntos)
                                {
                                    if (ganador > -1)
                                    {
                                        if (c2.puntos > cartasJ2[ganador].gameObject.GetComponent<Cartas_Esp>().puntos)
                                            ganador = 1;
                                    }
                                    else
                                        ganador = 1;
                                }
                                if (c3.palo == jugada1.palo && c3.puntos > jugada1.puntos)
                                {
                                    if (ganador > -1)
                                    {
                                        if (c3.puntos > cartasJ2[ganador].gameObject.GetComponent<Cartas_Esp>().puntos)
                                            ganador = 2;
                                    }
                                    else
                                        ganador = 2;
                                }

                                //Prioridad si comparten palo requerido a la vez que le ganan + Valor Menor a Jugada1
                                if (ganador == -1)
                                {
                                    if (c1.palo == jugada1.palo && c1.valor < jugada1.valor)
                                    {
                                        ganador = 0;
                                    }
                                    if (c2.palo == jugada1.palo && c2.valor < jugada1.valor)
                                    {
                                        if (ganador > -1)
                                        {
                                            if (c2.valor < cartasJ2[ganador].gameObject.GetComponent<Cartas_Esp>().valor)
                                                ganador = 1;
                                        }
                                        else
                                            ganador = 1;
                                    }
                                    if (c3.palo == jugada1.palo && c3.valor < jugada1.valor)
                                    {
                                        if (ganador > -1)
                                        {
                                            if (c3.valor < cartasJ2[ganador].gameObject.GetComponent<Cartas_Esp>().valor)
                                                ganador = 2;
                                        }
                                        else
                                            ganador = 2;
                                    }
                                }

                                //Prioridad carta no muestra dependiendo del valor 
                                if (ganador == -1)
                                {
                                    if (c1.palo != m.palo && c1.puntos <= 2) ganador = 0;
                                    if (c2.palo != m.palo && c2.puntos <= 2) ganador = 1;
                                    if (c3.palo != m.palo && c3.puntos <= 2) ganador = 2;
                                    if (ganador == -1) //Palo Muestra de los jugadores Comparando valores de los jugadores.
                                    {
                                        //Sacar quien tiene carta de palo muestra jugador c1,c2,c3 y sacar el de mayor valor
                                        if (c1.palo == m.palo)
                                            ganador = 0;
                                        if (c2.palo == m.palo)
                                        {
                                            if (ganador == -1)
                                                ganador = 1;
                                            else if (c2.valor < c1.valor)
                                                ganador = 1;
                                        }
                                        if (c3.palo == m.palo)
                                        {
                                            if (ganador == -1)
                                                ganador = 2;
                                            else if (c3.valor < cartasJ2[ganador].gameObject.GetComponent<Cartas_Esp>().valor)
                                                ganador = 2;
                                        }

                                        //Comprobación Default si están vacias las dos opciones. 
                                        //Ejemplo: Que todas las cartas que tengo son mayores que rey y no tengo 10, 11 y 12.
                                        //Recorres la lista y comprobar con el árbol la primera carta de todas que sea menor asignarla.
                                        if (ganador == -1)
                                        {
                                            ganador = 0;

                                            for (int i = 1; i < cartasJ2.Count; i++)
                                                if (cartasJ2[i].GetComponent<Cartas_Esp>().valor < cartasJ2[0].GetComponent<Cartas_Esp>().valor)
                                                    ganador = i;
                                        }
                                    }
                                }
                                if (ganador > -1) return ganador;
                            }
                            //Carta mayor
                            else if (jugada1.puntos > 3)
                            {
                                //Prioridad si comparten palo requerido a la vez que le ganan + Valor Mayor a Jugada1
                                int ganador = -1;
                                if (c1.palo == jugada1.palo && comprobacion[0] == 2) { ganador = 0; }
                                if (c2.palo == jugada1.palo && comprobacion[1] == 2)
                                {
                                    if (ganador > -1)
                                    {
                                        if (c2.puntos > c1.puntos) ganador = 1;
                                    }
                                    else
                                        ganador = 1;
                                }
                                if (c3.palo == jugada1.palo && comprobacion[2] == 2)
                                {
                                    if (ganador > -1)
                                    {
                                        if (c3.puntos > cartasJ2[ganador].gameObject.GetComponent<Cartas_Esp>().puntos) ganador = 2;
                                    }
                                    else
                                        ganador = 2;
                                }

                                //Prioridad Palo Muestra a igualdad de valor x nº.
                                if (ganador == -1)
                                {
                                    if (c1.palo == m.palo) ganador = 0;
                                    if (c2.palo == m.palo)
                                    {
                                        if (ganador > -1)
                                        {
                                            if (c2.valor > cartasJ2[ganador].gameObject.GetComponent<Cartas_Esp>().valor) ganador = 1;
                                        }
                                        else
                                            ganador = 1;
                                    }
                                    if (c3.palo == m.palo)
                                        if (ganador > -1)
                                        {
                                            if (c3.valor > cartasJ2[ganador].gameObject.GetComponent<Cartas_Esp>().valor) ganador = 2;
                                        }
                                        else
                                            ganador = 2;
                                }
                                //Default
                                //No es absolutamente perfecto y se puede optimizar... Habría que ver que en el ordenador en la carta anterior a la de fallera cantaría la muestra que cubre
                                //para el jugador mac.
                                //Y para el resto habría que mirarlo tambien pero creo que es necesario revisar algún otro algoritmo antes de la manita usarlo.
                                if (ganador == -1)
                                {
                                    ganador = 0;
                                    if (c2.valor <= c1.valor)
                                        ganador = 1;
                                    if (c3.valor <= cartasJ2[ganador].gameObject.GetComponent<Cartas_Esp>().valor)
                                        ganador = 2;
                                }

                                if (ganador > -1) return ganador;
                            }
                        }
                        #endregion
                    }

                    //COMPROBACIÓN ENTRE CARTAS CUYOS PALOS SON IGUALES//
                    else if (jugada1.palo == m.palo)
                    {
                        int ganador = -1;
                        // The lead is trump. For 10- or 4-point trump leads the machine tries any
                        // winning card first. Otherwise it discards by the trump/non-trump split
                        // of its hand.
                        switch (jugada1.puntos)
                        {
                            case 10://Caballo Oro
                                if (comprobacion[0] == 2) return 0;
                                if (comprobacion[1] == 2) return 1;
                                if (comprobacion[2] == 2) return 2;

                                ganador = -2;
                                break;
                            case 4://Sota
                                if (comprobacion[0] == 2) return 0;
                                if (comprobacion[1] == 2) return 1;
                                if (comprobacion[2] == 2) return 2;

                                ganador = -2;
                                break;

                            default://Cualquier otra carta
                                ganador = -2;
                                break;
                        }

                        //Lanzar carta más alta de palo que no sea muestra para soltar el triunfo
                        if (ganador == -2)
                        {
                            List<Cartas_Esp> trumps = new List<Cartas_Esp>();
                            List<Cartas_Esp> nonTrumps = new List<Cartas_Esp>();
                            if (c1.palo == m.palo) trumps.Add(c1); else nonTrumps.Add(c1);
                            if (c2.palo == m.palo) trumps.Add(c2); else nonTrumps.Add(c2);
                            if (c3.palo == m.palo) trumps.Add(c3); else nonTrumps.Add(c3);

                            //! Proceso de Automatización
                            if (trumps.Count == 3 || trumps.Count == 0)
                            {
                                ganador = 0;
                                if (c2.valor <= c1.valor) ganador = 1;
                                if (c3.valor <= cartasJ2[ganador].gameObject.GetComponent<Cartas_Esp>().valor) ganador = 2;
                            }
                            else if (trumps.Count == 1)
                            {
                                // With one trump, the trump is played only if both non-trumps are
                                // worth more than 4 points. Otherwise the cheaper non-trump goes.
                                if (nonTrumps[0].puntos > 4 && nonTrumps[1].puntos > 4)
                                {
                                    Cartas_Esp trump = trumps[0];
                                    if (c1 == trump) ganador = 0;
                                    else if (c2 == trump) ganador = 1;
                                    else ganador = 2;
                                }
                                else
                                {
                                    Cartas_Esp card;
                                    if (nonTrumps[0].puntos <= nonTrumps[1].puntos) card = nonTrumps[0];
                                    else card = nonTrumps[1];

                                    if (c1 == card) ganador = 0;
                                    else if (c2 == card) ganador = 1;
                                    else ganador = 2;
                                }
                            }
                            else
                            {

                                if (nonTrumps[0].puntos <= 4)
                                {
                                    Cartas_Esp nonTrump = nonTrumps[0];
                                    if (c1 == nonTrump) ganador = 0;
                                    else if (c2 == nonTrump) ganador = 1;
                                    else ganador = 2;
                                }

                                else
                                {
                                    Cartas_Esp trump;
                                    if (trumps[0].valor < trumps[1].valor) trump = trumps[0];
                                    else trump = trumps[1];

                                    if (c1 == trump) ganador = 0;
                                    else if (c2 == trump) ganador = 1;
                                    else ganador = 2;
                                }
                            }
                        }
                        if (ganador > -1)
                            return ganador;
                        return -1;
                    }
                }

                //Definiendo bazas posteriores.
                #region INTELIGENCIA CONTINUA
                else //(contador == 2)
                {
                    int ganador = -1;

                    // Leading with two cards: the lower valor is played when both share trump
                    // status. Otherwise the non-trump is played. 1 or 2 is converted to an index
                    // on return.
                    if (manoJ2_content.childCount == 2)
                    {
                        c1 = cartasJ2[0].gameObject.GetComponent<Cartas_Esp>();
                        c2 = cartasJ2[1].gameObject.GetComponent<Cartas_Esp>();

                        if (c1.palo == m.palo && c2.palo == m.palo ||
                            c1.palo != m.palo && c2.palo != m.palo)
                        {
                            if (c1.valor < c2.valor) ganador = 1;
                            else ganador = 2;
                        }
                        else
                        {
                            if (c1.palo != m.palo) ganador = 1;
                            else ganador = 2;
                        }

                        return ganador - 1; //Ej: [1 o 2 - 1 == id en la lista[1 o 0]]
                    }

                    List<Cartas_Esp> trumps = new List<Cartas_Esp>();
                    List<Cartas_Esp> nonTrumps = new List<Cartas_Esp>();
                    if (c1.palo == m.palo) trumps.Add(c1); else nonTrumps.Add(c1);
                    if (c2.palo == m.palo) trumps.Add(c2); else nonTrumps.Add(c2);
                    if (c3.palo == m.palo) trumps.Add(c3); else nonTrumps.Add(c3);

                    //! Proceso de Automatización
                    if (trumps.Count == 3 || trumps.Count == 0)
                    {
                        ganador = 0;
                        if (c2.valor <= c1.valor) ganador = 1;
                        if (c3.valor <= cartasJ2[ganador].gameObject.GetComponent<Cartas_Esp>().valor) ganador = 2;
                    }
                    else if (trumps.Count == 1)
                    {
                        if (nonTrumps[0].puntos > 4 && nonTrumps[1].puntos > 4)
                        {
                            Cartas_Esp trump = trumps[0];
                            if (c1 == trump) ganador = 0;
                            else if (c2 == trump) ganador = 1;
                            else ganador = 2;
                        }
                        else
                        {
                            Cartas_Esp card;
                            if (nonTrumps[0].puntos <= nonTrumps[1].puntos) card = nonTrumps[0];
                            else card = nonTrumps[1];

                            if (c1 == card) ganador = 0;
                            else if (c2 == card) ganador = 1;
                            else ganador = 2;
                        }
                    }
                    else
                    {

                        if (nonTrumps[0].puntos <= 4)
                        {
                            Cartas_Esp nonTrump = nonTrumps[0];
                            if (c1 == nonTrump) ganador = 0;
                            else if (c2 == nonTrump) ganador = 1;
                            else ganador = 2;
                        }

                        else
                        {
                            Cartas_Esp trump;
                            if (trumps[0].valor < trumps[1].valor) trump = trumps[0];
                            else trump = trumps[1];

                            if (c1 == trump) ganador = 0;
                            else if (c2 == trump) ganador = 1;
                            else ganador = 2;
                        }
                    }

                    if (ganador > -1) return ganador;
                }
                #endregion INTELIGENCIA CONTINUA

                //Default error
                for (int i = 0; i < cartasJ2.Count; i++)
                    Debug.LogWarning("[Mano Jugador 2] - " + cartasJ2[i].name);

                Debug.LogError("[BUG] : " + manoJ2_content.childCount + " - " + manoJ2_content.GetChild(0).gameObject);

                // Fallback index 0. A -1 here would make GetChild throw in case 102.
                return 0; //Si es -1 peta

            }
        }
    }
    #endregion IA que me falta seguir optimizando

    /// <summary>
    /// Atenúa el PlayerBG de todos los jugadores.
    /// </summary>
    private void DisableBackgrounds()
    {
        foreach (GameObject background in PlayersBGs)
        {
            Image bg = background.GetComponent<Image>();
            bg.color = new Color(bg.color.r, bg.color.g, bg.color.b, 0.4f);
        }
    }
    private void ShowCurrentPlayer()
    {
        DisableBackgrounds();

        if (turno == Turno.JUG1)
        {
            var jug1_PlayerBG = PlayersBGs[0].GetComponent<Image>();
            jug1_PlayerBG.color = new Color(jug1_PlayerBG.color.r, jug1_PlayerBG.color.g, jug1_PlayerBG.color.b, 1);
        }
        if (turno == Turno.JUG2)
        {
            var jug2_PlayerBG = PlayersBGs[1].GetComponent<Image>();
            jug2_PlayerBG.color = new Color(jug2_PlayerBG.color.r, jug2_PlayerBG.color.g, jug2_PlayerBG.color.b, 1);
        }
    }
    #endregion

    #region Button Functions

    /// <summary>
    /// Botón para poder cerrar la partida en cualquier momento
    /// </summary>
    public void Salir_de_la_partida()
    {
        Sonido.Instance.Stops();
        SceneManager.LoadScene("MenuPrincipal");
    }//Salir_Btn

    #endregion

    /// <summary>
    /// Debug.Log() pero por funcionalidad vaya
    /// </summary>
    /// <param name="str"></param>
    public static void Imprimir(string str)
    {
        if (B1J.activar_log) Debug.Log("[Brisca] " + str);
    }


    #region Central Text Control
    
    /// <summary>
    /// Shows the message field in the middle of the screen.
    /// EnableCenterMessage(false) to hide it
    /// </summary>
    private void EnableCenterMessage(bool enable = true)
    {
        tFrente.SetActive(enable);
    }

    /// <summary>
    /// Shows a message if the message field component is also enabled.
    /// </summary>
    private void SetCenterMessage(string localeKey, string completeText = "{localeKey}")
    {
        tFrente.transform.GetChild(0).GetComponent<TextMeshProUGUI>().SetLocalizedText(localeKey, completeText);
    }
    #endregion
}
