using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ScriptableObjects;

namespace Scripts.Alvimex
{
    public class Deck : MonoBehaviour
    {
        private string _currentDeckModel;
        private string _currentDeckName;
        private int _cardsInDeck;

        // PATHS
        string _decksModelsPath = "Modelos/";
        string _decksFolder = "Barajas/";

        // TIPOS DE BARAJAS
        string DeckTypePrefab = "Carta_Mano_Esp"; //Para la mano de los jugadores
        private const int FULL_DECK_SIZE = 48;

        // Y --------- Variables -------------
        // Suit
        char[] _decksSuit = { 'O', 'C', 'E', 'B' };

        public float TimeToDraw = 0.2f; // Tiempo que tarda des de que se pide una carta hasta que llega al jugador

        // Y o Y------ Variables --------------
        //------------ Barajas ---------------
        // Mazo fisico inicial
        public List<GameObject> NewPhysicalDeck = new List<GameObject>(); // Mazo ya barajado

        // Análisis de mano de los jugadores
        // 2- Mano de los jugadores (cuerpo fisico)
        public List<GameObject> PlayerPhysicalHandContainer = new List<GameObject>();

        // 3- Mano de los jugadores (Lo que ve el usuario)
        public List<GameObject> HandsUIContainers = new List<GameObject>();

        // Y Fin_Y----- Variables --------------

        private Animations _animations;

        public void InitializeDeck(Animations animations)
        {
            // entorno

            _currentDeckModel = _decksModelsPath + "Carta_Esp"; // Modelo de la baraja con la que se jugará la partida
            _currentDeckName = MatchConfiguration.GetInstance().DeckName; // nombre de la baraja con la que se jugará la partida
            _cardsInDeck = MatchConfiguration.GetInstance().NumCardsInDeck; // numero de cartas en el mazo
            _animations = animations;
        }

        /////////////////////////////
        ///
        /////// 1 - Generacion de mazo
        /////////////////////////////

        public void GenerateDeck()
        {
            int[] numCardsPerSuit;
            // Below 48 cards the deck drops 8 and 9 from each suit, so 4 suits give 40 cards; 48
            // or more gives 4 x 12 = 48.
            if (_cardsInDeck < FULL_DECK_SIZE)
                numCardsPerSuit = new int[] { 1, 2, 3, 4, 5, 6, 7, 10, 11, 12 };
            else
                numCardsPerSuit = new int[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12 };

            for (int s = 0; s < _decksSuit.Length; s++)
            {
                for (int n = 0; n < numCardsPerSuit.Length; n++)
                {
                    GameObject NewCard = Instantiate(Resources.Load<GameObject>(_currentDeckModel)); //Instanciamos una nueva carta
                    NewCard.GetComponent<Cartas_Esp>().setNumCarta(numCardsPerSuit[n], _decksSuit[s]); //le pasamos el valor a la carta (Nº + Palo)
                    NewCard.name = NewCard.GetComponent<Cartas_Esp>().nombre;
                    NewCard.transform.GetChild(0).GetComponent<Renderer>().material.mainTexture = Resources.Load(_decksFolder + _currentDeckName + "/L") as Texture;
                    NewCard.transform.GetChild(1).GetComponent<Renderer>().material.mainTexture = Resources.Load(_decksFolder + _currentDeckName + "/" + NewCard.GetComponent<Cartas_Esp>().nombre) as Texture; //le ponemos la baraja a la carta
                    NewPhysicalDeck.Add(NewCard); //Añadimos al Mazo
                }
            }
        }

        ////////////////////////
        ////////// Mezclas    //
        ////////            //
        /// 1            ---->//
        /// 2            ---->//
        // Mezcla inicial del mazo
        public void InitialShuffle(Transform MainPhysicalDeck)
        {
            int MaxCards = NewPhysicalDeck.Count;
            List<GameObject> ShuffledStack = new List<GameObject>();
            int Position = 0;
            // Takes _cardsInDeck cards, so NewPhysicalDeck must already hold at least that many or
            // the index will run past the list.
            for (int i = 0; i < _cardsInDeck; i++)
            {
                // Random.Range with ints excludes the upper bound, and MaxCards is
                // post-decremented so it keeps pace with the shrinking list: the first pick is
                // from 0..47 of 48, the next from 0..46 of 47.
                Position = Random.Range(0, MaxCards--);
                ShuffledStack.Add(NewPhysicalDeck[Position]);
                ShuffledStack[i].transform.SetParent(MainPhysicalDeck);
                NewPhysicalDeck.RemoveAt(Position);
            }
            // Cards not picked stay only in the old list and are dropped from NewPhysicalDeck
            // here.
            NewPhysicalDeck = ShuffledStack;
        }

        public void InitialShuffle(Transform MainPhysicalDeck, int[] FixedDeck)
        {
            List<GameObject> ShuffledStack = new List<GameObject>();
            int Position = 0;
            for (int i = 0; i < _cardsInDeck; i++)
            {
                // Each FixedDeck entry is an index into what is left of the deck after earlier
                // removals, not into the original order; once entries run out, position 0 fills
                // the remaining slots.
                if (FixedDeck.Length > i) // Esto es por si en los ficheros de mazo fijos hay mas o menos cartas de las necesarias 
                    Position = FixedDeck[i];// Las que si que le llegaran a las posiciones leidas del primer árbol o se leerá la posición                                     // 0 del mazo para rellenar las cartas que falten 
                else
                    Position = 0;

                // An entry at or beyond the remaining count throws, since the list shrinks by one
                // each step.
                ShuffledStack.Add(NewPhysicalDeck[Position]);
                ShuffledStack[i].transform.SetParent(MainPhysicalDeck);
                NewPhysicalDeck.RemoveAt(Position);
            }
            NewPhysicalDeck = ShuffledStack;
        }

        // Mezcla del chinchón, cuando se devuelven todas las cartas al mazo
        public float ChinchonShuffle(Transform coveredDeck, Transform discardDeck)
        {
            // The do-while reads a child before checking, so discardDeck must hold at least one
            // card.
            do
            {
                int position = Random.Range(0, discardDeck.childCount);
                Transform cardFromDiscardDeck = discardDeck.GetChild(position);
                // The animator is turned off before reparenting so it does not keep driving the
                // card's transform inside the covered deck.
                cardFromDiscardDeck.GetComponent<Animator>().enabled = false;
                cardFromDiscardDeck.SetParent(coveredDeck);
            } while (discardDeck.childCount > 0);
            return _animations.MoveOutCardsFromDecks(coveredDeck);
        }

        // Reparte las posiciones de los jugadores con las tablas de mano
        public float DealStartingCardsToPlayers(GameObject DeckContainerFrom, int CardsPerPlayer, int FirstPlayer)
        {
            float DrawTime = 0.2f;
            // The coroutine gets the total number of cards, dealt one at a time around the table.
            StartCoroutine(DealStartingCardsToPlayersCoroutine(DeckContainerFrom, CardsPerPlayer * PlayerPhysicalHandContainer.Count, FirstPlayer, DrawTime));
            // Counts one extra card per player because the last round is still being dealt; with 7
            // cards and 2 players this gives 8 * 2 * 0.3 = 4.8 seconds.
            return (CardsPerPlayer + 1) * PlayerPhysicalHandContainer.Count * (TimeToDraw + 0.1f); //Duplicamos las cartas del último jugador porque están repartiéndose en ese momento
        }

        private IEnumerator DealStartingCardsToPlayersCoroutine(GameObject DeckContainerFrom, int CardsToBeDealed, int FirstPlayer, float DrawTime)
        {
            for (int NextPlayer = FirstPlayer, i = 0; i < CardsToBeDealed; i++, NextPlayer++)
            {
                // Only the player whose index wraps to 0 gets draggable cards; every other seat
                // gets fixed ones.
                if (NextPlayer % PlayerPhysicalHandContainer.Count > 0)
                {
                    DrawACard(DeckContainerFrom, NextPlayer % PlayerPhysicalHandContainer.Count, true, false, 0.5f);
                }
                else
                {
                    DrawACard(DeckContainerFrom, NextPlayer % PlayerPhysicalHandContainer.Count, true, true, 0.5f);
                }
                // The wait uses DrawTime, not TimeToDraw, so changing TimeToDraw alters the
                // returned estimate but not the real pace.
                yield return new WaitForSeconds(DrawTime + 0.1f);
            }
        }

        /////////////////////////////
        ///
        /////// 4 - Pedir la carta
        /////////////////////////////


        //Si el mazo es fisico, cogera la primera o la ultima carta depende de lo que le pase
        //Si en vez del mazo le pasas un contenedor (lo que hace servir cuando lo hacen los npcs)
        //Le pones la posición de mano en la que estas tu y le pasas el bot adecuado

        public float DrawACard(GameObject DeckContainerFrom, int PlayerNum, bool DrawFirstCard, bool IsDraggable = true, float DrawTime = 0.5f)
        {
            // Child 0 gives the start position and rotation for the animation even when the last
            // child is the card being drawn.
            Transform CardContainerFrom = DeckContainerFrom.transform.GetChild(0);
            Vector3 CardContainerFromPosition = CardContainerFrom.position;
            GameObject PhysicalCard;

            //determinamos desde donde se coge la carta
            if (DrawFirstCard)
            {
                PhysicalCard = DeckContainerFrom.transform.GetChild(0).gameObject;// Cuando coges la carta de arriba del mazo
            }
            else
            {
                PhysicalCard = DeckContainerFrom.transform.GetChild(DeckContainerFrom.transform.childCount - 1).gameObject;//Cuando cojes la carta de abajo de la mesa
            }

            //la cartuxa ya esta fisicamente en el arbol de cartas de la mano, solo es cuestion de animar la carta e instanciar una carta UI
            PhysicalCard.transform.SetParent(PlayerPhysicalHandContainer[PlayerNum].transform);
            // The physical card is reset to the origin once reparented; its visible motion comes
            // only from the animation started below.
            PhysicalCard.transform.position = Vector3.zero;
            PhysicalCard.transform.rotation = new Quaternion();
            _animations.DrawACard(CardContainerFromPosition + Vector3.up * 0.2f, CardContainerFrom.rotation, PlayerPhysicalHandContainer[PlayerNum], DrawTime, "L");
            

            // The UI card appears only after DrawTime, when the animation reaches the hand.
            StartCoroutine(DrawACardCoroutine(PhysicalCard, DeckContainerFrom, PlayerNum, DrawTime, IsDraggable));

            return DrawTime;

        }

        private IEnumerator DrawACardCoroutine(GameObject PhysicalCard, GameObject DeckContainerFrom, int PlayerNum, float WaitTime, bool IsDraggable = true)
        { 
            yield return new WaitForSeconds(WaitTime);

            //Creamos el prefab
            GameObject NewMovingCard = Instantiate(Resources.Load<GameObject>(_decksModelsPath + DeckTypePrefab), HandsUIContainers[PlayerNum].transform);
            //Le ponemos toda la información correspondiente
            NewMovingCard.GetComponent<Cartas_Esp>().CopyFromCard(PhysicalCard.GetComponent<Cartas_Esp>(), NewMovingCard, "Barajas/" + _currentDeckName + "/", PlayerNum);
            // Seat 0 is the local player; every other seat shows the card back.
            if (PlayerNum > 0) //Si es la carta de la mano de las cartas de un bot lo que tiene que mostrar es su respaldo
                NewMovingCard.GetComponent<UnityEngine.UI.Image>().sprite = Resources.Load<Sprite>("Barajas/" + _currentDeckName + "/L");

            if (!IsDraggable)
            {
                // Removing Draggable is the only thing that stops the player from moving this
                // card.
                Destroy(NewMovingCard.GetComponent<Draggable>());
            }
        }

        /////////////////////////////
        ///
        /////// 5 - Tirar la carta
        /////////////////////////////
        //Pasa la carta fisica de la mano del jugador al Container del mazo, y la voltea
        //Elimina el prefab de la mano y mete el prefab en el sistema de Recoger la carta (basura)
        public void DiscardACardInADeck(GameObject DeckContainerTo, int PlayerNum, Cartas_Esp Card, bool TurnTheCard = true, float TimeToDiscard = 0.5f)
        {

            // An empty pile uses the container itself as the landing reference.
            GameObject LastCard = DeckContainerTo.transform.childCount > 0 ? DeckContainerTo.transform.GetChild(DeckContainerTo.transform.childCount - 1).gameObject : DeckContainerTo;

            // If the card is not in the hand the index is -1 and GetChild throws.
            Transform TransportedCard = PlayerPhysicalHandContainer[PlayerNum].transform.GetChild(GetCardPositionInPhysicalDeck(Card, PlayerNum));
            TransportedCard.SetParent(DeckContainerTo.transform);
            _animations.OnOffAnimator(TransportedCard, false);

            if (TurnTheCard)
            {
                // A 180-degree turn around Y flips the card face for the pile.
                TransportedCard.rotation *= Quaternion.Euler(Vector3.up * 180);
            }

            Destroy(HandsUIContainers[PlayerNum].transform.GetChild(GetCardPositionInHandDeck(Card, PlayerNum)).gameObject);

            _animations.DrawACard(PlayerPhysicalHandContainer[PlayerNum], DeckContainerTo, LastCard.transform.position + Vector3.up * 0.2f, TimeToDiscard, TransportedCard.GetComponent<Cartas_Esp>().nombre);

            _animations.SortDeckAfterWaiting(DeckContainerTo.transform, TimeToDiscard, false);
        }

        /////////////////////////////
        ///
        /////// 5 - Robar a molde
        /////////////////////////////

        public float MoveTopCardToAnotherDeck(GameObject DeckContainerFrom, GameObject DeckContainerTo)
        {
            float TimeToEndAnimation = 1.16f;
            _animations.MoveTopCardToAnotherDeck(DeckContainerFrom, DeckContainerTo);
            StartCoroutine(MoveTopCardToAnotherDeckCoroutine(DeckContainerFrom, DeckContainerTo, TimeToEndAnimation));
            return TimeToEndAnimation;
        }

        private IEnumerator MoveTopCardToAnotherDeckCoroutine(GameObject DeckContainerFrom, GameObject DeckContainerTo, float TimeToEndAnimation)
        {
            yield return new WaitForSeconds(TimeToEndAnimation);

            // The top card is read after the wait, so anything that changes child 0 of the source
            // during those 1.16 seconds changes which card moves.
            GameObject CardToTransport = DeckContainerFrom.transform.GetChild(0).gameObject;

            _animations.OnOffAnimator(CardToTransport.transform, false);

            CardToTransport.transform.SetParent(DeckContainerTo.transform);

            _animations.SortDeckAfterWaiting(DeckContainerTo.transform, 0f, true);
        }


        /////////////////////////////////////
        /////// Mover elementos de UI
        /////////////////////////////////////

        public float MoveUIElementToUIContainer(Transform UIElementToMove, Transform DeckContainerTo)
        {
            float TimeToEndAnimation = 0.75f;

            // Buscamos el Canvas donde esta aquel elemento de la UI
            Transform Canvas = UIElementToMove.transform;
            // The loop climbs to the topmost ancestor, which is taken as the canvas; the element
            // must have a parent or Canvas.parent fails.
            do{
                Canvas = Canvas.parent;
            } while (Canvas.parent != null);

            // Cambiamos de contenedor el elemento
            UIElementToMove.transform.SetParent(Canvas);
            TimeToEndAnimation = Animations.MoveUIElementToAnotherPosition(UIElementToMove.gameObject, DeckContainerTo.position, TimeToEndAnimation);

            Sonido.Instance.Play(SONIDO_NOMBRE.JUGARCARTA);
            //Esperamos que acabe de cambiar
            StartCoroutine(MoveUIElementToUIContainerCoroutine(UIElementToMove.transform, DeckContainerTo.transform, TimeToEndAnimation));

            return TimeToEndAnimation;

        }

        public float MoveUIElementToUIContainerAndScale(Transform UIElementToMove, Transform DeckContainerTo, float SizeFactor)
        {
            float TimeToEndAnimation = 0.75f;

            // Buscamos el Canvas donde esta aquel elemento de la UI
            Transform Canvas = UIElementToMove.transform;
            do
            {
                Canvas = Canvas.parent;
            } while (Canvas.parent != null);

            // Cambiamos de contenedor el elemento
            UIElementToMove.transform.SetParent(Canvas);
            TimeToEndAnimation = Animations.MoveUIElementToAnotherPosition(UIElementToMove.gameObject, DeckContainerTo.position, TimeToEndAnimation);
            // Scaling runs over the first three quarters of the move so it ends before the card
            // lands.
            Animations.ScaleUIElement(UIElementToMove.gameObject, SizeFactor, TimeToEndAnimation*0.75f);

            Sonido.Instance.Play(SONIDO_NOMBRE.JUGARCARTA);
            //Esperamos que acabe de cambiar
            StartCoroutine(MoveUIElementToUIContainerCoroutine(UIElementToMove.transform, DeckContainerTo.transform, TimeToEndAnimation));

            return TimeToEndAnimation;

        }

        private IEnumerator MoveUIElementToUIContainerCoroutine(Transform UIElement, Transform DeckContainerTo, float TimeToEndAnimation)
        {
            yield return new WaitForSeconds(TimeToEndAnimation);

            // Acaba de cambiar el contenedor

            UIElement.SetParent(DeckContainerTo.transform);
            // The final scale is reset to 1 after reparenting, undoing any scaling done during the
            // move.
            UIElement.localScale = Vector3.one;
        }

        /////////////////////////////
        ///
        /////// "Utilidades"
        /////////////////////////////


        //Por si el script lo necesita
        public int GetCardPositionInHandDeck(Cartas_Esp Card, int PlayerNumber)
        {
            Transform TargetContainer = HandsUIContainers[PlayerNumber].transform;
            // Cards are matched by identifier rather than reference, since the UI card and the
            // physical card are separate objects.
            int ID = Card.GetIdentifier();
            for (int i = 0; i < TargetContainer.childCount; ++i)
            {
                if (TargetContainer.GetChild(i).GetComponent<Cartas_Esp>().GetIdentifier() == ID)
                {
                    return i;
                }
            }
            // Returns -1 when no child matches; callers that pass this to GetChild will throw.
            return -1;

        }

        public int GetCardPositionInPhysicalDeck(Cartas_Esp Card, int PlayerNumber)
        {
            Transform TargetContainer = PlayerPhysicalHandContainer[PlayerNumber].transform;
            int ID = Card.GetIdentifier();
            for (int i = 0; i < TargetContainer.childCount; ++i)
            {
                if (TargetContainer.GetChild(i).GetComponent<Cartas_Esp>().GetIdentifier() == ID)
                {
                    return i;
                }
            }
            return -1;

        }


    }
}
