/*
 * Runs a scripted brisca tutorial match between the player and a computer opponent, covering
 * dealing, the muestra swap, tricks and the exit, while tutorial messages wait for the player to
 * click on. Three looping coroutines, Inicio, Turno_Jugador2 and Turno_Resolucion, each run a
 * switch on the shared caso.entero every frame until turno changes. Steps schedule their successor
 * through dormir.cargar, and case -1 in each loop forwards to dormir.listo. Many cases idle until
 * the tutorial step CurrentCase, advanced by Clicked, reaches a given value. mazoList gives the
 * draw order with num_carta_actual as the next draw and the muestra as its last entry;
 * cartasJ1/cartasJ2 hold deck cards and manoJ1_content/manoJ2_content hold their UI copies, and
 * the static helpers reach the scene through B1J, so Start must run first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using ScriptableObjects;
using Scripts.Utils;
using Scripts.Alvimex;
using UnityEngine.SceneManagement;

namespace BriscaTutorial
{
    /// <summary>
    /// Start stores the running instance in B1J, and every static member acts on whichever instance
    /// was stored last.
    /// </summary>
    public class BriscaTutorial : MonoBehaviour
    {

        /// <summary>
        /// Set in Start; every static method dereferences it, so calling them before Start throws a
        /// null reference.
        /// </summary>
        private static BriscaTutorial B1J;

        /// <summary>
        /// The inspector value is overwritten in Start from the match configuration; below 48
        /// GenerarMazo builds a 40-card deck, otherwise 48, and it is also the number of cards
        /// Barajar keeps and the draw limit.
        /// </summary>
        [SerializeField] private int _cartasBaraja;

        #region Variables
        /// <summary>
        /// True when the configured AI level is NORMAL; passed to IA, which returns 0 for either
        /// value.
        /// </summary>
        public bool IA_Lista;
        /// <summary>
        /// Filled in Start from the configured names; Start reads entries 0 and 1, so at least two
        /// names are needed.
        /// </summary>
        public List<Jugador> jugadores = new List<Jugador>();
        public Transform panel_Principal;
        public GameObject EndingPanel;

        public GameObject mazo, muestra, muestraPH, btnSalir;
        public GameObject nombre1, nombre2;
        public GameObject g_jug1, g_jug2;
        /// <summary>
        /// Deck card objects in each hand, kept alongside the UI copies under
        /// manoJ1_content/manoJ2_content; the two are matched by Cartas_Esp.nombre or by position.
        /// </summary>
        public List<GameObject> cartasJ1, cartasJ2;
        public Transform manoJ1_content, manoJ2_content;

        public GameObject CartaAnimacionMazo;

        public GameObject Moneda;
        public GameObject Repartir;
        RepartirScript repartirScript;
        public Transform mazo_PH;

        public GameObject bloqueo_J1;

        private GameObject objetoSeleccionado = null;
        /// <summary>
        /// Cards of the current trick: slot 0 is the lead card, slot 1 the reply; filled by
        /// Set_Jugada and cleared by the resolution loop before dealing.
        /// </summary>
        public GameObject[] jugada = new GameObject[2];

        /// <summary>
        /// State number of whichever loop is running; passed by ref to Sleep so dormir can change
        /// it, and each loop numbers its cases independently.
        /// </summary>
        public Integer caso = new Integer(0);
        /// <summary>
        /// Each coroutine keeps looping only while turno holds its own value, so changing turno
        /// ends the running loop.
        /// </summary>
        public Turno turno = Turno.Inicio;

        /// <summary>
        /// Draw order built by Barajar; entries from num_carta_actual on are undrawn, and after the
        /// opening deal the code treats the last entry as the muestra.
        /// </summary>
        public List<GameObject> mazoList = new List<GameObject>();

        /// <summary>
        /// Index into mazoList of the next card to draw; reaching _cartasBaraja means the deck is
        /// exhausted.
        /// </summary>
        public int num_carta_actual = 0;
        /// <summary>
        /// contador is first a mazo child index during the deck layout, then the player (1 or 2)
        /// who leads, which calcularJugada updates to the trick winner; contador2 counts deal
        /// rounds in Inicio, then holds the mazoList index of the card freed by cambiarMuestra.
        /// </summary>
        private int contador = 0, contador2 = 0;

        public List<GameObject> PlayersBGs;

        /// <summary>
        /// mostrar_enemigo shows the opponent's card faces instead of the "L" image; activar_log
        /// gates Imprimir.
        /// </summary>
        public bool activar_log = false, mostrar_enemigo = false;

        /// <summary>
        /// Stays -1 until the first tutorial click; Clicked adds one, and Inicio and the resolution
        /// loop wait on specific values.
        /// </summary>
        public int CurrentCase = -1; // 0: Moneda, 1: Repartir, 2: Muestra (Swap), 3: Enemigo, 4: Cerrar brisca, 5: Jugador(7), 6: Rendirse(Salir)

        /// <summary>
        /// Incremented by Set_Jugada for each lead card and only used in log output; nothing here
        /// resets it.
        /// </summary>
        public static int mano_actual;

        /// <summary>
        /// Full and half brightness tints, applied together with raycastTarget to mark which hand
        /// cards the tutorial lets the player drag.
        /// </summary>
        private Color _lighten = new Color() { r = 1, g = 1, b = 1, a = 1 };
        private Color _darkened = new Color() { r = 0.5f, g = 0.5f, b = 0.5f, a = 1 };
        /// <summary>
        /// Created in Start with caso by reference; cargar(next, seconds) schedules the next state
        /// and listo is called from case -1.
        /// </summary>
        private Sleep dormir;
        #endregion

        #region Tutorial

        /// <summary>
        /// MuestraDropzone2 is switched on in resolution case 40 and off by cambiarMuestra when the
        /// card given up is a 2.
        /// </summary>
        [Header("Tutorial Vars")]
        public GameObject TutorialPanel;
        public UnityEngine.UI.Button TutorialButton;
        public TextMeshProUGUI TutorialText;
        public GameObject MuestraDropzone2;

        #endregion

        /// <summary>
        /// Deck name from the match configuration, used as a folder under Resources/Barajas for the
        /// shared "L" texture and for each card's nombre texture.
        /// </summary>
        private string _barajaActual;

        /// <summary>
        /// Order matters: dormir needs caso, the name labels need jugadores, and the textures need
        /// _barajaActual before Inicio starts building the deck.
        /// </summary>
        void Start()
        {
            B1J = this;
            dormir = new Sleep(ref caso);

            //importa los datos del panel
            this.IA_Lista = ScriptableObjects.MatchConfiguration.GetInstance().IALevel == IALevelEnum.NORMAL;

            foreach (var name in ScriptableObjects.MatchConfiguration.GetInstance().GetPlayersNames())
                jugadores.Add(new Jugador(name));

            nombre1.GetComponent<TextMeshProUGUI>().text = jugadores[0].get_nombre();
            nombre2.GetComponent<TextMeshProUGUI>().text = jugadores[1].get_nombre();

            DisableBackgrounds();
            cartasJ1 = new List<GameObject>();
            cartasJ2 = new List<GameObject>();

            _barajaActual = ScriptableObjects.MatchConfiguration.GetInstance().DeckName;
            _cartasBaraja = ScriptableObjects.MatchConfiguration.GetInstance().NumCardsInDeck;

            repartirScript = Repartir.GetComponent<RepartirScript>();

            //carta de animacion
            Repartir.transform.GetChild(0).GetComponent<Renderer>().material.mainTexture = Resources.Load("Barajas/" + _barajaActual + "/L") as Texture;
            CartaAnimacionMazo.transform.GetChild(0).GetComponent<Renderer>().material.mainTexture = Resources.Load("Barajas/" + _barajaActual + "/L") as Texture;

            //iniicio
            StartCoroutine(Inicio());
        }

        #region Función Turno_Jugador2

        /// <summary>
        /// turnoj2 sets turno to JUG2 before the first frame, and caso restarts at 0 so no state
        /// left by an earlier loop is reused.
        /// </summary>
        IEnumerator Turno_Jugador2()
        {
            turnoj2();
            caso.entero = 0;

            do
            {
                BucleTurno_Jugador2();
                yield return new WaitForSeconds(0.0f);

            } while (turno == Turno.JUG2);

        }

        /// <summary>
        /// One step of the opponent's turn per frame: swap check (0), draw after a swap (101),
        /// choose (102), play (1) and hand over (2).
        /// </summary>
        void BucleTurno_Jugador2()
        {
            switch (caso.entero)
            {
                case -1:
                    dormir.listo();
                    break;
                //comrpobar si robar carta Muestra con carta mayor del mismo palo
                case 0:
                    // If the opponent holds a card that can take the muestra, it swaps it, then
                    // draws the old muestra in case 101 after the animations.
                    int pos = comprobarMuestra(cartasJ2);
                    if (pos != -1)
                    {
                        cambiarMuestra(pos, manoJ2_content, cartasJ2, '2');
                        dormir.cargar(101, 1.5f);
                    }
                    else
                    {
                        caso.entero = 102;
                    }
                    break;
                //roba carta del mazo
                case 101:
                    // Takes the card freed by the swap (mazoList[contador2]) without advancing
                    // num_carta_actual.
                    Add_carta_mano_jug2(true);
                    // Random.Range with int arguments excludes the upper bound, so it yields 0 or
                    // 1 and this branch is taken every time, returning to the swap check.
                    if (Random.Range(0, 2) <= 1)
                        dormir.cargar(0, 0.75f);
                    else
                        caso.entero = 102;
                    break;

                //elige una provisional
                case 102:
                    // IA returns 0 for either level, so the first card under manoJ2_content is
                    // chosen.
                    objetoSeleccionado = manoJ2_content.GetChild(IA(IA_Lista)).gameObject;
                    dormir.cargar(1, 0.5f);
                    break;

                //la lanza
                case 1:
                    // Finds the deck card matching the chosen UI card by nombre, animates it to
                    // the table, records it in jugada and drops both the list entry and the UI
                    // copy; the break stops the loop right after RemoveAt shifts the list.
                    for (int i = 0; i < cartasJ2.Count; i++)
                    {
                        if (objetoSeleccionado.GetComponent<Cartas_Esp>().nombre == cartasJ2[i].GetComponent<Cartas_Esp>().nombre)
                        {
                            cartasJ2[i].GetComponent<Animator>().Play("LanzarJug2");
                            Sonido.Instance.Play(SONIDO_NOMBRE.JUGARCARTA);
                            Set_Jugada(cartasJ2[i].gameObject);

                            cartasJ2.RemoveAt(i);

                            Destroy(objetoSeleccionado.gameObject);
                            objetoSeleccionado = null;
                            // A shorter pause when this card completed the trick.
                            if (Ir_a_resolucion())
                                dormir.cargar(2, 0.5f);
                            else
                                dormir.cargar(2, 1f);
                            break;
                        }
                    }
                    break;

                //cambio de turno
                case 2:
                    // An empty jugada[1] means the opponent led, so the player replies and
                    // turnoj1's change of turno ends this loop; otherwise both cards are down and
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
        #endregion

        #region Turno Resolucion

        /// <summary>
        /// Blocks player input, then starts at -2, which waits half a second before case 0 scores
        /// the trick.
        /// </summary>
        IEnumerator Turno_Resolucion()
        {
            TurnoNadie();
            caso.entero = -2;

            do
            {
                if (num_carta_actual > _cartasBaraja)
                    Debug.Log("Now it's when they kill her.");
                Bucle_Resolucion();
                yield return new WaitForSeconds(0.0f);
            } while (turno == Turno.Resolucion);
        }

        /// <summary>
        /// One step of trick resolution per frame: score (0), collect for the player (1) or the
        /// opponent (10), then deal in the winner's order or end the match, with the tutorial gates
        /// in between.
        /// </summary>
        public void Bucle_Resolucion()
        {
            // Skips logging during the waiting states -1 and -2.
            if (caso.entero >= 0)
                Imprimir("Bucle Resolución: C=" + caso.entero + " - Turno: " + turno);
            switch (caso.entero)
            {
                case -2:
                    dormir.cargar(0, 0.5f);
                    break;
                case -1:
                    dormir.listo();
                    break;
                case 0:
                    // ganador is a player number, not a jugada slot; for player 1 jugada[0] moves
                    // here and jugada[1] in case 1, for player 2 the order is reversed via case
                    // 10, so both cards end in the winner's pile. If ganador were neither, nothing
                    // is scheduled and case 0 repeats.
                    int ganador = calcularJugada();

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
                    jugada[1].gameObject.transform.SetParent(g_jug1.transform);
                    jugada[1].GetComponent<Animator>().Play("GanadasJ1_2");

                    repartirScript.desactivar();
                    Sonido.Instance.Play(SONIDO_NOMBRE.REPARTIR);

                    // Deck exhausted: if both hands are empty too the match ends; otherwise the
                    // winner leads from the remaining hand without a deal.
                    if (num_carta_actual >= _cartasBaraja)
                    {
                        if (cartasJ1.Count < 1 && cartasJ2.Count < 1)
                        {
                            turno = Turno.Fin;
                            Invoke("Fin_Partida", 0.01f);
                            break;
                        }
                        else
                        {
                            jugada[0] = null;
                            jugada[1] = null;

                            TurnoNadie();

                            turno = Turno.Fin;
                            // turno is set to Fin first so this loop exits, then turnoj1 gives the
                            // player the lead half a second later.
                            Invoke("turnoj1", 0.5f);
                        }
                    }
                    else
                    {
                        // Cards remain, so dealing follows in cases 2 to 4 with the winner, the
                        // player, drawing first.
                        dormir.cargar(200, 0.5f);
                    }
                    break;

                // Tutorial step 4 is shown only while CurrentCase is below 3, and case 2 then
                // waits for that message to be dismissed.
                case 200:
                    //TUTORIAL
                    //CONTINUAR
                    if (CurrentCase < 3)
                        SetTutoMessage("BriscaTutorial4", true);
                    caso.entero = 2;
                    break;

                case 2:
                    if (CurrentCase >= 3)
                    {
                        jugada[0] = null;
                        jugada[1] = null;

                        Sonido.Instance.Play(SONIDO_NOMBRE.REPARTIR);
                        repartirScript.repartir_a_jugador1();
                        dormir.cargar(3, 0.5f);
                    }
                    break;

                case 3:
                    // Lands the card animated in case 2 in the player's hand, then starts the
                    // opponent's draw.
                    Add_carta_mano_jug1();
                    Sonido.Instance.Play(SONIDO_NOMBRE.REPARTIR);
                    repartirScript.repartir_a_jugador2();
                    dormir.cargar(4, 0.5f);
                    break;

                case 4:
                    // CurrentCase 3 means the step-4 message was just dismissed; any later value
                    // leads to the closing message and the exit path in case 41.
                    Add_carta_mano_jug2();

                    //TUTORIAL
                    if (CurrentCase == 3)
                    {
                        SetTutoMessage("BriscaTutorial5", true);
                        caso.entero = 40;
                    }
                    else
                    {
                        SetTutoMessage("BriscaTutorial6", true);
                        caso.entero = 41;
                    }
                    break;

                // Waits for the step-5 message to be dismissed, then leaves only 7s draggable and
                // opens the second muestra drop zone before handing the turn to the player, which
                // ends this loop.
                case 40:
                    if (CurrentCase == 4)
                    {
                        //make all 7's interactable
                        for (int i = 0; i < manoJ1_content.childCount; i++)
                        {
                            Transform CurrentCard = manoJ1_content.GetChild(i);
                            int CardNumber = CurrentCard.GetComponent<Cartas_Esp>().numCarta;
                            Image imageComponent = CurrentCard.GetComponent<Image>();
                            if (CardNumber == 7)
                            {
                                imageComponent.raycastTarget = true;
                                imageComponent.color = _lighten;
                            }
                            else
                            {
                                imageComponent.raycastTarget = false;
                                imageComponent.color = _darkened;
                            }
                        }

                        //Activate second drop zone
                        MuestraDropzone2.SetActive(true);
                        
                        //Cambiar turno
                        turnoj1();
                    }
                    break;

                // Waits for the final message to be dismissed, then plays a confirm sound and
                // returns to the main menu a quarter second later.
                case 41:
                    if (CurrentCase == 5)
                    {
                        Sonido.Instance.Play(SONIDO_NOMBRE.ACEPTAR);
                        dormir.cargar(42, 0.25f);
                    }
                    break;

                case 42:
                    this.Salir_de_la_partida();
                    break;

                // Second half of an opponent win; mirrors case 1, but the opponent leads next,
                // either at once when the deck is empty or after dealing in cases 11 to 13.
                case 10:
                    jugada[0].gameObject.transform.SetParent(g_jug2.transform);
                    jugada[0].GetComponent<Animator>().Play("GanadasJ2_2");

                    Sonido.Instance.Play(SONIDO_NOMBRE.REPARTIR);
                    repartirScript.desactivar();

                    if (num_carta_actual >= _cartasBaraja)
                    {
                        if (cartasJ1.Count < 1 && cartasJ2.Count < 1)
                        {
                            turno = Turno.Fin;
                            Invoke("Fin_Partida", 0.01f);
                            break;
                        }
                        else
                        {
                            jugada[0] = null;
                            jugada[1] = null;

                            TurnoNadie();

                            turno = Turno.Fin;
                            // Fin stops this loop; Turno_Jugador2 then sets JUG2 itself on its
                            // first step.
                            StartCoroutine(Turno_Jugador2());
                        }
                    }
                    else
                    {
                        dormir.cargar(11, 0.5f);
                    }
                    break;

                // The opponent won, so it draws first and the player second.
                case 11:
                    jugada[0] = null;
                    jugada[1] = null;

                    Sonido.Instance.Play(SONIDO_NOMBRE.REPARTIR);
                    repartirScript.repartir_a_jugador2();
                    dormir.cargar(12, 0.5f);
                    break;

                case 12:
                    Add_carta_mano_jug2();
                    Sonido.Instance.Play(SONIDO_NOMBRE.REPARTIR);
                    repartirScript.repartir_a_jugador1();
                    dormir.cargar(13, 0.5f);
                    break;

                case 13:
                    Add_carta_mano_jug1();
                    // Starting Turno_Jugador2 sets turno to JUG2, which ends this loop.
                    StartCoroutine(Turno_Jugador2());
                    break;

                case 5:
                    break;

                case 6:
                    break;

                case 7:
                    break;

                case 8:
                    break;

                case 9:
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Get_Instancia returns null and Get_Panel_Principal throws until Start has set B1J.
        /// </summary>
        public static BriscaTutorial Get_Instancia()
        {
            return B1J;
        }
        public static Transform Get_Panel_Principal()
        {
            return B1J.panel_Principal.transform;
        }

        /// <summary>
        /// Opening loop: deck build, layout, coin, deal and muestra; it ends when case 11 changes
        /// turno.
        /// </summary>
        IEnumerator Inicio()
        {
            do
            {
                BucleInicio();
                yield return new WaitForSeconds(0.001f);
            } while (turno == Turno.Inicio);
        }

        #region Función BucleInicio

        /// <summary>
        /// Runs one opening step per frame; cases 0, 6 and 11 idle until CurrentCase reaches 0, 1
        /// and 2 respectively.
        /// </summary>
        void BucleInicio()
        {
            switch (caso.entero)
            {

                case -1:
                    dormir.listo();
                    break;

                // Waits for the first tutorial click, which moves CurrentCase from -1 to 0, before
                // building the deck.
                case 0:
                    //Prepara También el Tutorial
                    if (CurrentCase == 0)
                    {
                        caso.entero = 200;
                    }
                    else
                    {
                        break;
                    }
                    break;

                case 200:
                    GenerarMazo();
                    Barajar();
                    dormir.cargar(2, 0.25f);
                    break;

                // contador walks mazo's children from the last one down, laying out one card per
                // step.
                case 2:
                    CartaAnimacionMazo.SetActive(true);
                    contador = mazo.transform.childCount - 1;
                    caso.entero = 3;
                    Sonido.Instance.Play(SONIDO_NOMBRE.BARAJAR);
                    break;

                case 3:
                    // Only the last _cartasBaraja children of mazo are laid out; e.g. with 40
                    // children and 40 cards contador runs 39 down to 0, child 39 lands at x = 0.02
                    // and child 0 at 39 * 0.01 + 0.02 = 0.41.
                    if (contador >= mazo.transform.childCount - _cartasBaraja)
                    {
                        Vector3 pos = Vector3.right * (mazo.transform.childCount - 1 - contador) * 0.01f + Vector3.right * 0.02f;
                        mazo.transform.GetChild(contador).localPosition = pos;

                        mazo.transform.GetChild(contador).gameObject.AddComponent<Animator>();
                        mazo.transform.GetChild(contador).gameObject.GetComponent<Animator>().runtimeAnimatorController = Resources.Load("Animaciones/CartaMove") as RuntimeAnimatorController;

                        contador--;

                        // After the last card no state is scheduled, so caso stays 3 and the next
                        // frame takes the else branch to show the coin.
                        if (contador < mazo.transform.childCount - _cartasBaraja)
                        {
                            CartaAnimacionMazo.SetActive(false);
                            Sonido.Instance.GetComponent<AudioSource>().loop = false;//temporal
                            Sonido.Instance.Play(SONIDO_NOMBRE.STOP);
                        }
                        else
                            dormir.cargar(3, 0.03f);
                    }
                    else
                    {
                        Moneda.SetActive(true);
                        dormir.cargar(4, 0.5f);
                        // contador becomes the starting player, 1 for the player and 2 for the
                        // opponent; being 1 here, case 4 plays MonedaC and the player is dealt
                        // first and leads.
                        contador = 1;
                    }
                    break;

                case 4:
                    if (contador == 1)
                        Moneda.GetComponent<Animator>().Play("MonedaC");
                    else if (contador == 2)
                        Moneda.GetComponent<Animator>().Play("MonedaZ");
                    //TUTORIAL
                    SetTutoMessage("BriscaTutorial2", true);
                    // Shows tutorial step 2, then idles in case 6 until it is dismissed.
                    dormir.cargar(6, 1.5f);
                    Sonido.Instance.Play(SONIDO_NOMBRE.MONEDA);
                    break;

                case 6:
                    if (CurrentCase == 1)
                    {
                        Destroy(Moneda);
                        dormir.cargar(7, 0.5f);
                    }
                    else
                        break;
                    break;

                // Deal loop alternating cases 7 and 8: the card animated in one case is added to
                // its hand in the next. With contador 1, three rounds give the player mazoList
                // entries 0, 2 and 4 and the opponent 1, 3 and 5, leaving num_carta_actual at 6.
                case 7:
                    if (contador == 1)
                    {   //jugador
                        if (contador2 > 0)
                        {
                            Add_carta_mano_jug2();
                        }
                        // contador2 reaching 3 ends dealing; the add above has just landed the
                        // last card of the third round.
                        if (contador2 >= 3)
                        {
                            dormir.cargar(9, 0.75f);
                            repartirScript.desactivar();
                            break;
                        }
                        else
                        {
                            Sonido.Instance.Play(SONIDO_NOMBRE.REPARTIR);
                            repartirScript.repartir_a_jugador1();
                        }
                    }
                    else if (contador == 2)
                    {
                        if (contador2 > 0)
                        {
                            Add_carta_mano_jug1();
                        }
                        if (contador2 >= 3)
                        {
                            dormir.cargar(9, 0.75f);
                            repartirScript.desactivar();
                            break;
                        }
                        else
                        {
                            Sonido.Instance.Play(SONIDO_NOMBRE.REPARTIR);
                            repartirScript.repartir_a_jugador2();
                        }
                    }
                    dormir.cargar(8, 0.3f);
                    break;

                case 8:
                    if (contador == 1)
                    {
                        Add_carta_mano_jug1();
                        Sonido.Instance.Play(SONIDO_NOMBRE.REPARTIR);
                        repartirScript.repartir_a_jugador2();
                    }
                    else if (contador == 2)
                    {
                        Add_carta_mano_jug2();
                        Sonido.Instance.Play(SONIDO_NOMBRE.REPARTIR);
                        repartirScript.repartir_a_jugador1();
                    }
                    // One full round (one card to each side) is done.
                    contador2++;
                    dormir.cargar(7, 0.3f);
                    break;

                case 9:
                    muestra = mazo.transform.GetChild(2).gameObject;
                    muestra.GetComponent<Animator>().Play("Mazo_a_muestra");
                    Sonido.Instance.Play(SONIDO_NOMBRE.MUESTRA);
                    dormir.cargar(10, 1.5f);
                    break;

                case 10:
                    // Re-parenting the muestra to mazo_PH and back makes it mazo's last child.
                    objetoSeleccionado = mazo.transform.GetChild(2).gameObject;
                    mazo.transform.GetChild(2).parent = mazo_PH;
                    objetoSeleccionado.gameObject.transform.SetParent(mazo.transform);
                    objetoSeleccionado = null;

                    // The next undrawn entry, which the code treats as the muestra, is rotated to
                    // the end of mazoList so it is drawn last; e.g. with 40 cards and 6 dealt,
                    // entry 6 moves to index 39 and entries 7 to 39 shift down by one.
                    GameObject temp = mazoList[num_carta_actual].gameObject;
                    for (int i = num_carta_actual; i < mazoList.Count - 1; i++)
                    {
                        mazoList[i] = mazoList[i + 1];
                    }
                    mazoList[mazoList.Count - 1] = temp.gameObject;

                    //Make muestra card tagged as a droppable item
                    muestra.tag = "Muestra";
                    muestra.AddComponent<BoxCollider>();
                    muestra.GetComponent<BoxCollider>().size = new Vector3(0.1f, 2f, 1.5f);


                    //TUTORIAL
                    SetTutoMessage("BriscaTutorial3", true);
                    dormir.cargar(11, 0.1f);
                    break;

                case 11:
                    // Waits for step 3 to be dismissed; then the side in contador takes the first
                    // turn, and turnoj1 or Turno_Jugador2 changes turno, ending this loop.
                    if (CurrentCase == 2)
                    {
                        if (contador == 1)
                        {
                            //YOUR NOT ALLOWED TO PLAY YET
                            //Make all 7 and 2's (only) uninteractable
                            for (int i = 0; i < manoJ1_content.childCount; i++)
                            {
                                Transform CurrentCard = manoJ1_content.GetChild(i);
                                int CardNumber = CurrentCard.GetComponent<Cartas_Esp>().numCarta;
                                if (CardNumber == 7 || CardNumber == 2)
                                {
                                    Image imageComponent = CurrentCard.GetComponent<Image>();
                                    imageComponent.raycastTarget = false;
                                    imageComponent.color = _darkened;
                                }
                            }
                            Toogle_Bloqueo(false);
                            turnoj1();
                        }
                        else if (contador == 2)
                        {
                            turno = Turno.JUG2;
                            StartCoroutine(Turno_Jugador2());
                            break;
                        }
                    }
                    break;
                case 1:
                    break;
                case 5:
                    break;
            }
        }

        #endregion

        #region Funciones de Préparar

        /// <summary>
        /// Builds mazoList in suit order O, C, E, B with numbers ascending. Under 48 cards j values
        /// 8 to 10 map to numbers 10 to 12, skipping 8 and 9 for 40 cards; otherwise all 12 numbers
        /// give 48. Each card's two textures come from the deck folder.
        /// </summary>
        void GenerarMazo()
        {
            string[] dataDeck = _barajaActual.Split('-');

            char[] palo = { 'O', 'C', 'E', 'B' };

            if (_cartasBaraja < 48) //Creación de barajas de 40 cartas
            {
                for (int i = 0; i < palo.Length; i++)
                {
                    for (int j = 1; j <= 10; j++) //Las barajas utilizan los números 8 y 9, con la barajas usamos el 10 y 11
                    {
                        GameObject carta = Instantiate(Resources.Load<GameObject>("Modelos/Carta_Esp"));

                        if (j <= 7)
                            carta.GetComponent<Cartas_Esp>().setNumCarta(j, palo[i]);
                        else
                            carta.GetComponent<Cartas_Esp>().setNumCarta(j + 2, palo[i]);
                        carta.gameObject.name = carta.GetComponent<Cartas_Esp>().nombre;

                        carta.transform.GetChild(0).GetComponent<Renderer>().material.mainTexture = Resources.Load("Barajas/" + _barajaActual + "/L") as Texture;
                        carta.transform.GetChild(1).GetComponent<Renderer>().material.mainTexture = Resources.Load("Barajas/" + _barajaActual + "/" + carta.GetComponent<Cartas_Esp>().nombre) as Texture;

                        mazoList.Add(carta);
                    }
                }
            }
            else //Creación de barajas de 48 cartas
            {
                for (int i = 0; i < palo.Length; i++)
                {
                    for (int j = 1; j <= 12; j++)
                    {
                        GameObject carta = Instantiate(Resources.Load<GameObject>("Modelos/Carta_Esp"));
                        carta.GetComponent<Cartas_Esp>().setNumCarta(j, palo[i]);
                        carta.gameObject.name = carta.GetComponent<Cartas_Esp>().nombre;

                        carta.transform.GetChild(0).GetComponent<Renderer>().material.mainTexture = Resources.Load("Barajas/" + _barajaActual + "/L") as Texture;
                        carta.transform.GetChild(1).GetComponent<Renderer>().material.mainTexture = Resources.Load("Barajas/" + _barajaActual + "/" + carta.GetComponent<Cartas_Esp>().nombre) as Texture;

                        mazoList.Add(carta);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the draw order by repeated pick-and-remove: the first eight picks use
        /// MagicCardIndexes and later ones take index 0, so the rest keep generation order. Indexes
        /// refer to the shrinking list, so each repeated 12 selects a different card. Each pick
        /// also becomes mazo's last child, and only _cartasBaraja picks are kept in the new
        /// mazoList.
        /// </summary>
        void Barajar()
        {
            List<GameObject> temporal = new List<GameObject>();

            //Las primeras cartas agregadas son predefinidas con el fin de dar las cartas objetivo del tutorial
            int[] MagicCardIndexes = { 1, 12, 5, 12, 13, 12, 0, 17 };
            int cartaSeleccionada = 0;
            for (int i = 0; i < _cartasBaraja; i++)
            {
                //Take Overriden card
                if (MagicCardIndexes.Length > i)
                    cartaSeleccionada = MagicCardIndexes[i];
                else
                    cartaSeleccionada = 0;
                temporal.Add(mazoList[cartaSeleccionada]);
                temporal[i].transform.SetParent(mazo.transform);
                mazoList.RemoveAt(cartaSeleccionada);
            }

            mazoList = temporal;
        }

        #endregion

        #region Cartas, Turnos y Jugadas

        /// <summary>
        /// Gives the player a UI copy of a deck card and records the deck card in cartasJ1.
        /// Normally it draws mazoList[num_carta_actual], moves that card under mazo_PH and advances
        /// the index; with cambiandoMuestra it takes mazoList[contador2], the card freed by
        /// cambiarMuestra, and leaves the draw index alone.
        /// </summary>
        void Add_carta_mano_jug1(bool cambiandoMuestra = false) //añade una carta a la mano si no es la ultima del mazo
        {
            // Drawing the final deck slot shows the muestra's face on muestraPH; e.g. with 40
            // cards this happens when num_carta_actual is 39.
            if (num_carta_actual == _cartasBaraja - 1)
            {
                muestraPH.SetActive(true);
                muestraPH.transform.GetChild(0).GetComponent<Renderer>().material.mainTexture = Resources.Load("Barajas/" + _barajaActual + "/" + muestra.GetComponent<Cartas_Esp>().nombre) as Texture;
            }

            GameObject c = Instantiate(Resources.Load<GameObject>("Modelos/Carta_Mano_Esp"), manoJ1_content);

            if (cambiandoMuestra)
            {
                c.GetComponent<Cartas_Esp>().ImportCardValues(mazoList[contador2].GetComponent<Cartas_Esp>());//con la variable contador recojo la carta del mazo y la añado en mano
                c.GetComponent<Image>().sprite = Resources.Load<Sprite>("Barajas/" + _barajaActual + "/" + c.GetComponent<Cartas_Esp>().nombre);
                c.name = "Mano_JUG1_" + c.GetComponent<Cartas_Esp>().nombre;
                c.tag = "UI1";

                cartasJ1.Add(mazoList[contador2]);
                // Reset once the swapped card has been taken.
                contador2 = 0;
            }
            else
            {
                c.GetComponent<Cartas_Esp>().ImportCardValues(mazoList[num_carta_actual].GetComponent<Cartas_Esp>());//con la variable contador recojo la carta del mazo y la añado en mano
                c.GetComponent<Image>().sprite = Resources.Load<Sprite>("Barajas/" + _barajaActual + "/" + c.GetComponent<Cartas_Esp>().nombre);
                c.name = "Mano_JUG1_" + c.GetComponent<Cartas_Esp>().nombre;
                c.tag = "UI1";

                cartasJ1.Add(mazoList[num_carta_actual]);

                mazoList[num_carta_actual].transform.SetParent(mazo_PH);
                num_carta_actual++;
            }
            Imprimir("Roba J1");
        }
        /// <summary>
        /// Same as Add_carta_mano_jug1 for the opponent, except its UI card ignores raycasts so it
        /// cannot be dragged, and it shows the "L" image unless mostrar_enemigo is set.
        /// </summary>
        void Add_carta_mano_jug2(bool cambiandoMuestra = false)
        {
            if (num_carta_actual == _cartasBaraja - 1)
            {
                muestraPH.SetActive(true);
                muestraPH.transform.GetChild(0).GetComponent<Renderer>().material.mainTexture = Resources.Load("Barajas/" + _barajaActual + "/" + muestra.GetComponent<Cartas_Esp>().nombre) as Texture; //IMPORTANTE
            }

            GameObject c = Instantiate(Resources.Load<GameObject>("Modelos/Carta_Mano_Esp"), manoJ2_content);
            c.GetComponent<CanvasGroup>().blocksRaycasts = false;

            if (cambiandoMuestra)
            {
                c.GetComponent<Cartas_Esp>().ImportCardValues(mazoList[contador2].GetComponent<Cartas_Esp>());

                if (mostrar_enemigo)
                    c.GetComponent<Image>().sprite = Resources.Load<Sprite>("Barajas/" + _barajaActual + "/" + c.GetComponent<Cartas_Esp>().nombre);
                else
                    c.GetComponent<Image>().sprite = Resources.Load<Sprite>("Barajas/" + _barajaActual + "/L");
                c.name = "Mano_JUG2_" + c.GetComponent<Cartas_Esp>().nombre;

                cartasJ2.Add(mazoList[contador2]);
                contador2 = 0;
            }
            else
            {
                c.GetComponent<Cartas_Esp>().ImportCardValues(mazoList[num_carta_actual].GetComponent<Cartas_Esp>());

                if (mostrar_enemigo)
                    c.GetComponent<Image>().sprite = Resources.Load<Sprite>("Barajas/" + _barajaActual + "/" + c.GetComponent<Cartas_Esp>().nombre);
                else
                    c.GetComponent<Image>().sprite = Resources.Load<Sprite>("Barajas/" + _barajaActual + "/L");
                c.name = "Mano_JUG2_" + c.GetComponent<Cartas_Esp>().nombre;

                cartasJ2.Add(mazoList[num_carta_actual]);
                mazoList[num_carta_actual].transform.SetParent(mazo_PH);
                num_carta_actual++;
            }
            Imprimir("Roba J2");
        }

        /// <summary>
        /// Entry point for the player's swap; posMuestra is used as a child index under
        /// manoJ1_content.
        /// </summary>
        public void Iniciar_Cambiar_Muestra_Jugador1(int posMuestra)
        {
            StartCoroutine(Cambiar_Muestra_Jugador1(posMuestra));
        }
        /// <summary>
        /// Starts the swap, waits 1.5 s for the swap animations, then adds the old muestra to the
        /// player's hand; if that card is number 1, only 2s are left draggable.
        /// </summary>
        IEnumerator Cambiar_Muestra_Jugador1(int posMuestra)
        {
            int MuestraCardNumber = cambiarMuestra(posMuestra, manoJ1_content, cartasJ1, '1');
            yield return new WaitForSeconds(1.5f);
            Add_carta_mano_jug1(true);
            if (MuestraCardNumber == 1)
            {
                //Make only the 2's playable (only if the card taken from the muestra is an ace)
                for (int i = 0; i < manoJ1_content.childCount; i++)
                {
                    Transform CurrentCard = manoJ1_content.GetChild(i);
                    Image imageComponent = CurrentCard.GetComponent<Image>();
                    if (CurrentCard.GetComponent<Cartas_Esp>().numCarta == 2)
                    {
                        imageComponent.raycastTarget = true;
                        imageComponent.color = _lighten;
                    }
                    else
                    {
                        imageComponent.raycastTarget = false;
                        imageComponent.color = _darkened;
                    }
                }
            }
        }
        /// <summary>
        /// The first card of a trick goes to slot 0 and bumps mano_actual; any later card
        /// overwrites slot 1, so jugada must be cleared between tricks.
        /// </summary>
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
        /// <summary>
        /// Shows or hides bloqueo_J1; turnoj1 hides it and TurnoNadie shows it.
        /// </summary>
        private static void Toogle_Bloqueo(bool activar = true) { B1J.bloqueo_J1.SetActive(activar); }

        /// <summary>
        /// Also starts the matching loop for JUG2 or Resolucion; any other value only sets turno.
        /// </summary>
        public static void Set_Turno(Turno t)
        {
            B1J.turno = t;
            if (t == Turno.JUG2)
                B1J.StartCoroutine(B1J.Turno_Jugador2());
            else if (t == Turno.Resolucion)
                B1J.StartCoroutine(B1J.Turno_Resolucion());
        }

        /// <summary>
        /// Highlights the player's background and hides the input block; no loop runs during this
        /// turn.
        /// </summary>
        void turnoj1()
        {
            turno = Turno.JUG1;
            ShowCurrentPlayer();
            Toogle_Bloqueo(false);
            Imprimir("Turno J1");
        }
        /// <summary>
        /// Marks the opponent's turn without touching the input block.
        /// </summary>
        void turnoj2()
        {
            turno = Turno.JUG2;
            ShowCurrentPlayer();
            Imprimir("Turno J2");
        }
        /// <summary>
        /// Dims both backgrounds and blocks player input while a trick is resolved.
        /// </summary>
        public static void TurnoNadie()
        {
            B1J.DisableBackgrounds();
            Toogle_Bloqueo(true);
            Imprimir("Turno Nadie");
        }

        /// <summary>
        /// Returns the index of the first card that can take the muestra, or -1, and nothing
        /// qualifies once the deck is exhausted. A card qualifies when it shares the muestra's suit
        /// and has valor 5 against a muestra of valor 6 or more, or valor 1 against a muestra of
        /// valor 5 or less; e.g. a muestra of valor 8 and a same-suit card of valor 5 returns that
        /// card's index.
        /// </summary>
        public int comprobarMuestra(List<GameObject> cartasJugadorX)
        {
            if (num_carta_actual >= _cartasBaraja)
                return -1;

            Cartas_Esp Muestra_CE = muestra.gameObject.GetComponent<Cartas_Esp>();

            for (int j = 0; j < cartasJugadorX.Count; j++)
            {
                Cartas_Esp c_CE = cartasJugadorX[j].GetComponent<Cartas_Esp>();
                if (Muestra_CE.palo == c_CE.palo)
                    if (Muestra_CE.valor >= 6 && c_CE.valor == 5 || Muestra_CE.valor <= 5 && c_CE.valor == 1)
                        return j;
            }
            return -1;
        }

        /// <summary>
        /// Devuelve el numero de la carta de la muestra que pasa a la mano
        /// </summary>
        /// <param name="_posMuestra"></param>
        /// <param name="manoJX_Content"></param>
        /// <param name="cartasJx"></param>
        /// <param name="num_jug"></param>
        /// <returns></returns>
        public int cambiarMuestra(int _posMuestra, Transform manoJX_Content, List<GameObject> cartasJx, char num_jug)
        {
            // anulamos el objeto en mano que sera usado como muestra
            Destroy(manoJX_Content.GetChild(_posMuestra).gameObject);
            // desanclamos la muestra
            muestra.tag = "Untagged";
            // The old muestra stops being a drop target; the hand's UI card at _posMuestra has
            // been destroyed, and the deck card is found again below from cartasJx.
            Destroy(muestra.GetComponent<BoxCollider>());
            // mediante posMuestra volvemos a comprobarMuestra para saber con qué carta intercambiar
            _posMuestra = comprobarMuestra(cartasJx);
            // guardamos las cartas y posiciones necesarias. IMPORTANTE si envia uno de los dos jugadores da igual ya que mazoList siempre sera la misma
            GameObject cartaMazo = mazoList[mazoList.Count - 1];
            // The index now comes from comprobarMuestra on cartasJx, so it is the first qualifying
            // card; Muestra is that hand deck card, and posMuestra_Mazo is where it sits in the
            // drawn part of mazoList.
            GameObject Muestra = cartasJx[_posMuestra].gameObject;
            int posMuestra_Mazo = mazoList.IndexOf(Muestra);

            // Read before the swap changes anything; when the new muestra is a 2 the tutorial
            // closes the second drop zone and frees the whole hand.
            bool nuevaMuestraEsDos = Muestra.GetComponent<Cartas_Esp>().numCarta == 2;
            int valorRetorno = cartaMazo.GetComponent<Cartas_Esp>().numCarta;

            //cambiamos la muestra (sin cambiar la posicion de las cartas jx)
            muestra.transform.SetParent(mazo_PH);
            // The hand card goes to mazo and the old muestra to mazo_PH, then each animates to the
            // other's place; num_jug ('1' or '2') selects the animation names.
            cartasJx[_posMuestra].transform.SetParent(mazo.transform);
            muestra.GetComponent<Animator>().Play("Muestra_a_Jug" + num_jug);
            cartasJx[_posMuestra].GetComponent<Animator>().Play("JUG" + num_jug + "_a_Muestra");
            Sonido.Instance.Play(SONIDO_NOMBRE.REPARTIR);

            //añadimos la muestra a la mano
            muestra = cartasJx[_posMuestra].gameObject;
            // Removing it keeps cartasJx in step with the destroyed UI card; the tag and collider
            // match those Inicio gives the first muestra.
            cartasJx.RemoveAt(_posMuestra);
            muestra.tag = "Muestra";
            muestra.AddComponent<BoxCollider>();
            muestra.GetComponent<BoxCollider>().size = new Vector3(0.1f, 2f, 1.5f);

            //intercambiamos en el mazo
            mazoList[mazoList.Count - 1] = Muestra;
            // Swapping the two entries keeps the new muestra last and puts the old one at
            // posMuestra_Mazo, which contador2 records for the Add_carta_mano call that follows;
            // e.g. if the hand card was mazoList[2] in a 40-card deck, entries 39 and 2 trade
            // places and contador2 becomes 2.
            mazoList[posMuestra_Mazo] = cartaMazo;

            //Guardamos la posicion de mazoList donde esta la carta que va a ser añadida en la siguiente ronda
            contador2 = posMuestra_Mazo;

            //TUTORIAL
            if (nuevaMuestraEsDos)
            {
                MuestraDropzone2.SetActive(false);

                //Make all your cards playable
                for (int i = 0; i < manoJ1_content.childCount; i++)
                {
                    Image imageComponent = manoJ1_content.GetChild(i).GetComponent<Image>();
                    imageComponent.raycastTarget = true;
                    imageComponent.color = _lighten;
                }
            }

            //retornamos el numero de la carta que pasa de la muestra a la mano
            return valorRetorno;
        }

        //metodo usado para decidir que jugador gana la baza
        int calcularJugada()
        {
            // jug1 is contador, the side that led and played jugada[0], and jug2 the other. Same
            // suit: higher valor wins; different suits: a muestra-suit card beats a non-muestra
            // one, otherwise the lead wins. E.g. contador 2, lead valor 5 and same-suit reply
            // valor 8 gives ganador 1.
            int ganador = 0;//jugador que gana la baza
            int jug1 = contador;
            int jug2 = 2;
            if (jug1 == 2)
                jug2 = 1;

            Cartas_Esp cartaJug1 = jugada[0].GetComponent<Cartas_Esp>();
            Cartas_Esp cartaJug2 = jugada[1].GetComponent<Cartas_Esp>();
            Cartas_Esp CMuestra = muestra.GetComponent<Cartas_Esp>();

            if (cartaJug1.palo == cartaJug2.palo)
            {
                if (cartaJug1.valor > cartaJug2.valor)
                    ganador = jug1;
                else
                    ganador = jug2;
            }
            else if (cartaJug1.palo == CMuestra.palo && cartaJug2.palo != CMuestra.palo)
                ganador = jug1;
            else if (cartaJug2.palo == CMuestra.palo && cartaJug1.palo != CMuestra.palo)
                ganador = jug2;
            else
                ganador = jug1;

            // Stored so the next call treats the winner as the side that led.
            contador = ganador;
            return ganador;
        }

        /// <summary>
        /// True once both cards of the trick are down.
        /// </summary>
        public static bool Ir_a_resolucion()
        {
            return B1J.jugada[1] != null;
        }

        /// <summary>
        /// Sums each pile's card points, records a win in CurrentScores for the higher side and
        /// none on a tie, fills the score table, and shows the ending panel after 2 s.
        /// </summary>
        private void Fin_Partida()
        {
            int[] puntuaciones = new int[2];

            int g1 = 0, g2 = 0;
            // Children 0 to 3 of each pile are not counted; puntuaciones stays 0 for a pile with
            // no further children, which matches g1 or g2.
            for (int i = 4; i < g_jug1.transform.childCount; i++)
            {
                g1 += g_jug1.transform.GetChild(i).GetComponent<Cartas_Esp>().puntos;
                puntuaciones[0] = g1;
            }
            for (int i = 4; i < g_jug2.transform.childCount; i++)
            {
                g2 += g_jug2.transform.GetChild(i).GetComponent<Cartas_Esp>().puntos;
                puntuaciones[1] = g2;
            }

            if (g1 > g2)
            {
                MatchConfiguration.GetInstance().CurrentScores[0]++;
                Sonido.Instance.Play(SONIDO_NOMBRE.GANAR);
            }
            else if (g1 < g2)
            {
                MatchConfiguration.GetInstance().CurrentScores[1]++;
                Sonido.Instance.Play(SONIDO_NOMBRE.PERDER);
            }
            else if (g1 == g2)
            {
                Sonido.Instance.Play(SONIDO_NOMBRE.PERDER);
            }

            Transform tableRowsParent = EndingPanel.transform.GetChild(0).GetChild(1);

            //FILL TABLE
            for (int PlayerIndex = 0; PlayerIndex < puntuaciones.Length; PlayerIndex++)
            {
                Animations.FillAndEnablePlayerRow(tableRowsParent, PlayerIndex, puntuaciones[PlayerIndex]);
            }

            //GET WINNER INDEX
            int winnerIndex = -1, bestScore = 0;
            // bestScore starts at 0, so with both scores 0 winnerIndex stays -1 and the count
            // below is 2, leaving no row highlighted.
            for (int PlayerIndex = 0; PlayerIndex < puntuaciones.Length; PlayerIndex++)
            {
                if (puntuaciones[PlayerIndex] > bestScore)
                {
                    winnerIndex = PlayerIndex;
                    bestScore = puntuaciones[PlayerIndex];
                }
            }

            int bestScoreCount = 0;
            for (int PlayerIndex = 0; PlayerIndex < puntuaciones.Length; PlayerIndex++)
            {
                if (puntuaciones[PlayerIndex] == bestScore)
                {
                    bestScoreCount++;
                }
            }
            // A row is highlighted only for a single best score; e.g. 70 and 50 highlights row 0,
            // while 60 and 60 highlights none.
            if (bestScoreCount == 1)
            {
                Animations.ShowWinnerInYellow(tableRowsParent, winnerIndex);
            }

            //DELAY ShowEndingScreen
            Invoke("ShowEndingScreen", 2f);
        }

        private void ShowEndingScreen()
        {
            EndingPanel.SetActive(true);
        }

        #endregion

        #region IA
        /// <summary>
        /// Returns the child index of the opponent's card to play; it is 0 for either value of
        /// inteligencia.
        /// </summary>
        int IA(bool inteligencia)
        {
            return 0;
        }

        #endregion

        #region Backgrounds
        /// <summary>
        /// Dims both player backgrounds to alpha 0.4, keeping their colours.
        /// </summary>
        private void DisableBackgrounds()
        {
            foreach (GameObject player in PlayersBGs)
            {
                Image img = player.GetComponent<Image>();
                img.color = new Color(img.color.r, img.color.g, img.color.b, 0.4f);
            }
        }
        /// <summary>
        /// Only the side named by turno goes back to full alpha; any other turno leaves both
        /// dimmed.
        /// </summary>
        private void ShowCurrentPlayer()
        {
            DisableBackgrounds();
            if (turno == Turno.JUG1)
            {
                Image img = PlayersBGs[0].GetComponent<Image>();
                img.color = new Color(img.color.r, img.color.g, img.color.b, 1f);
            }
            if (turno == Turno.JUG2)
            {
                Image img = PlayersBGs[1].GetComponent<Image>();
                img.color = new Color(img.color.r, img.color.g, img.color.b, 1f);
            }
        }
        #endregion

        #region Exit Button Logic
        /// <summary>
        /// Stops audio and loads the main menu scene; resolution case 42 also calls it to end the
        /// tutorial.
        /// </summary>
        public void Salir_de_la_partida()
        {
            Sonido.Instance.Stops(); //temporal
            SceneManager.LoadScene("MenuPrincipal");
        }
        #endregion

        /// <summary>
        /// Reads B1J, so it throws if called before Start.
        /// </summary>
        public static void Imprimir(string str)
        {
            if (B1J.activar_log)
                Debug.Log("[Brisca] " + str);
        }

        #region Tutorial System

        /// <summary>
        /// Hides the message and moves the tutorial on one step, which releases whichever loop case
        /// is waiting on that CurrentCase value.
        /// </summary>
        public void Clicked()
        {
            TutorialPanel.SetActive(false);
            CurrentCase += 1;
        }

        /// <summary>
        /// Text is a localisation key such as "BriscaTutorial2"; Activate also opens the panel,
        /// otherwise only the text changes.
        /// </summary>
        public void SetTutoMessage(string Text, bool Activate = false)
        {
            if (Activate)
                TutorialPanel.SetActive(true);


            TutorialText.SetLocalizedText(Text, "{localeKey}"); //removing the "{localeKey}" in the second argument of SetLocalizedText will hardcode the tags in the text.
        }
        #endregion
    }
}
