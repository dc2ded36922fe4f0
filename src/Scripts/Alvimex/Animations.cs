using DG.Tweening;
using static ScriptableObjects.MatchConfiguration;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Scripts.Utils.UnityLocalizationExtension;

namespace Scripts.Alvimex
{
    public class Animations : MonoBehaviour
    {
        /// <summary>
        /// Delay in seconds between each card falling during the shuffle; with 40 cards the shuffle
        /// lasts about 1.2 seconds.
        /// </summary>
        public readonly float CARD_TIME_BETWEEN_FALLS = 0.03f;
        public GameObject Moneda;
        public GameObject CenterScreenMessage;
        public GameObject DeckSpawnObject;
        public GameObject DrawedCard;

        private Vector3 _drawCardDefaultPosition;
        private Quaternion _drawCardDefaultRotation;

        /// <summary>
        /// Create a clone of the object DrawedCard (default object is a "L" card with the Chinchon Reverso deck)
        /// the new card appears in the position indicate in the parameters
        /// look at the rotation indicate
        /// get the texture of the card that is passed through the parameters of our card resources (cards are in Barajas directory)
        /// look to an object in special
        /// call the sound drawing card
        /// move the card and destroy it when the movement ends
        /// </summary>
        /// <param name="PositionFromHere"></param>
        /// <param name="RotationFromHere"></param>
        /// <param name="ToWhere"></param>
        /// <param name="HowManyTime"></param>
        /// <param name="CardName"></param>
        public void DrawACard(Vector3 PositionFromHere, Quaternion RotationFromHere, GameObject ToWhere, float HowManyTime, string CardName = "L")
        {
            var newCard = Instantiate(DrawedCard);
            newCard.SetActive(true);
            newCard.transform.position = PositionFromHere;
            newCard.transform.rotation = RotationFromHere;
            // The texture path is built from the deck name of the match configuration and the card
            // name; "L" is the default card.
            newCard.transform.GetChild(0).GetComponent<Renderer>().material.mainTexture = Resources.Load($"Barajas/{MatchConfigurationManager.GetInstance().DeckName}/{CardName}") as Texture;

            // LookAt runs after the position is set so the card faces its target from the starting
            // point.
            newCard.transform.LookAt(ToWhere.transform);

            Sonido.Instance.Play(SONIDO_NOMBRE.REPARTIR);

            newCard.transform.DOMove(ToWhere.transform.position, HowManyTime);

            // The clone is hidden and destroyed once HowManyTime has passed, which is also the
            // length of the move.
            StartCoroutine(EndAnimationAndDestroy(HowManyTime, newCard));
        }

        /// <summary>
        /// Same as the other overload, but the card starts at FromHere's position and rotation and
        /// moves to PositionToWhere, while it still faces ToWhere.
        /// </summary>
        public void DrawACard(GameObject FromHere, GameObject ToWhere, Vector3 PositionToWhere, float HowManyTime, string CardName = "L")
        {
            var newCard = Instantiate(DrawedCard);
            newCard.SetActive(true);
            newCard.transform.position = FromHere.transform.position;
            newCard.transform.rotation = FromHere.transform.rotation;
            newCard.transform.GetChild(0).GetComponent<Renderer>().material.mainTexture = Resources.Load($"Barajas/{MatchConfigurationManager.GetInstance().DeckName}/{CardName}") as Texture;

            newCard.transform.LookAt(ToWhere.transform);

            Sonido.Instance.Play(SONIDO_NOMBRE.REPARTIR);

            newCard.transform.DOMove(PositionToWhere, HowManyTime);

            StartCoroutine(EndAnimationAndDestroy(HowManyTime, newCard));
        }
        /// <summary>
        /// Implement the animation to choose who is the judge or who starts playing
        /// Parameter: A boolean to know if the player wins with Coin=true and Player 1 starts the play. If not the bot starts the play
        /// Return: void.
        /// </summary>
        public void ThrowCoin(bool WinPlayer1)
        {
            Moneda.SetActive(true);
            Sonido.Instance.Play(SONIDO_NOMBRE.MONEDA);
            if (WinPlayer1 == true)
            {
                Moneda.GetComponent<Animator>().Play("MonedaC");
            }
            else
            {
                Moneda.GetComponent<Animator>().Play("MonedaZ");
            }
            // The coin is hidden after 1.5 seconds, whichever side the animation shows.
            StartCoroutine(EndAnimation(1.5f, Moneda));
        }

        /// <summary>
        /// The method is to show messages in the screen of the user. An object has the fade animation and a text that is changed depending of the message needed to show.
        /// Parameter: A string with the message that has to be sent.
        /// Return: float seconds. The time showing the message.
        /// </summary>
        public float ShowMessage(string localeKey, string completeText = "{localeKey}", float seconds = 1.5f)
        {
            CenterScreenMessage.SetActive(true);

            var textMeshPro = CenterScreenMessage.transform.GetChild(0).GetComponent<TextMeshProUGUI>();
            textMeshPro.SetLocalizedText(localeKey, completeText);

            StartCoroutine(EndAnimation(seconds, CenterScreenMessage));

            // The display time is returned so that callers can wait for the message before going
            // on.
            return seconds;
        }

        /// <summary>
        /// A value of -1 means all the cards of the configured deck. The returned time counts every
        /// child of MainDeck, not CurrentCardsInDeck, and leaves out TimeToWaitBefore.
        /// </summary>
        public float DeckShuffleAnimation(Transform MainDeck, int CurrentCardsInDeck = -1, float TimeToWaitBefore = 0)
        {
            if (CurrentCardsInDeck == -1)
            {
                CurrentCardsInDeck = MatchConfigurationManager.GetInstance().NumCardsInDeck;
            }
            StartCoroutine(DeckShuffleAnimationCoroutine(MainDeck, CurrentCardsInDeck, TimeToWaitBefore));
            return CARD_TIME_BETWEEN_FALLS * MainDeck.childCount;
        }

        /// <summary>
        /// A picture of a generic card is put in the position of the original deck when there is a shuffle. The card is falling to the position of the deck and imitates a shuffle
        /// The method is an effect from the previews cards
        /// Parameter: A list of the cards to move and where they are going to be located. The number of cards that are used in the game 10 (till 7) and 40 the numbers of card in the deck.
        /// Return: void
        /// </summary>
        /// <param name="_mainDeck"></param>
        /// <param name="_currentCardsInDeck"></param>
        IEnumerator DeckShuffleAnimationCoroutine(Transform _mainDeck, int _currentCardsInDeck, float TimeToWaitBefore = 0)
        {
            yield return new WaitForSeconds(TimeToWaitBefore);
            Sonido.Instance.Play(SONIDO_NOMBRE.BARAJAR);
            DeckSpawnObject.SetActive(true);
            DeckSpawnObject.transform.GetChild(0).GetComponent<Renderer>().material.mainTexture = Resources.Load($"Barajas/{MatchConfigurationManager.GetInstance().DeckName}/L") as Texture;

            // Cards fall from the last child down to index childCount - _currentCardsInDeck, so
            // only the top _currentCardsInDeck children are animated.
            int PositionNextCardToFall = _mainDeck.childCount - 1;
            while (PositionNextCardToFall >= _mainDeck.childCount - _currentCardsInDeck)
            {
                var NextCardToFall = _mainDeck.GetChild(PositionNextCardToFall).gameObject;
                SortCardInDeckUpToDown(NextCardToFall);
                // An Animator is added only where none exists, so repeated shuffles reuse the same
                // component.
                if (NextCardToFall.GetComponent<Animator>() == null) NextCardToFall.AddComponent(typeof(Animator));
                NextCardToFall.GetComponent<Animator>().runtimeAnimatorController = Resources.Load("Animaciones/CartaMove") as RuntimeAnimatorController;
                // The pre-decrement ends the loop right after the last card, without waiting once
                // more; the spawn object is hidden and the looping shuffle sound is stopped there.
                if (--PositionNextCardToFall < _mainDeck.childCount - _currentCardsInDeck)
                {
                    DeckSpawnObject.SetActive(false);
                    Sonido.Instance.GetComponent<AudioSource>().loop = false;
                    Sonido.Instance.Play(SONIDO_NOMBRE.STOP);
                    break;
                }
                yield return new WaitForSeconds(CARD_TIME_BETWEEN_FALLS);
            }
        }

        public void SortDeckAfterWaiting(Transform DeckToSort, float TimeToWaitBefore, bool UpToDown = true)
        {
            StartCoroutine(SortDeckAfterWaitingCoroutine(DeckToSort, TimeToWaitBefore, UpToDown));
        }

        IEnumerator SortDeckAfterWaitingCoroutine(Transform _mainDeck, float _timeToWaitBefore, bool _upToDown)
        {
            yield return new WaitForSeconds(_timeToWaitBefore);

            // When UpToDown is true, child 0 lies farthest along the x axis and the last child at
            // 0; when it is false, the order is the reverse. Spacing is 0.01 per card, e.g. with 3
            // children and UpToDown the offsets are 0.02, 0.01 and 0.
            int DeckCardsCountLessOne = _upToDown ? _mainDeck.childCount - 1 : 0;
            Vector3 PositionWithSpacing = (Vector3.right * 0.01f);
            for (int i = 0; i < _mainDeck.childCount; i++)
            {
                Transform CurrentCard = _mainDeck.GetChild(i);
                Vector3 newPosition = PositionWithSpacing * Mathf.Abs(DeckCardsCountLessOne - i);
                CurrentCard.localPosition = newPosition;
            }
        }

        public float MoveOutCardsFromDecks(Transform _mainDeck)
        {
            Sonido.Instance.Play(SONIDO_NOMBRE.MOVEOUTCARDS);
            float FinalWaitTime = 0.5f;

            // Each card waits a random time from 0 to 0.5 seconds and then moves for 1 second.
            float CardsMoveTimes = 1;
            for (int i = 0; i < _mainDeck.childCount; i++)
            {
                StartCoroutine(MoveOutCardsFromDecksCoroutine(_mainDeck.GetChild(i), UnityEngine.Random.Range(0f, FinalWaitTime), CardsMoveTimes));
            }

            // The total is 0.5 + 1 + 0.5 = 2 seconds, so the shuffle starts only after every card
            // has arrived; the shuffle time is then added.
            FinalWaitTime += CardsMoveTimes + 0.5f;
            
            FinalWaitTime += DeckShuffleAnimation(_mainDeck.transform, _mainDeck.childCount, FinalWaitTime);

            return FinalWaitTime;
        }

        private Vector3 _deckSpawnObjectPosition;
        /// <summary>
        /// The spawn position is saved once at Awake, so later moves of DeckSpawnObject do not
        /// change where the cards are sent.
        /// </summary>
        private void Awake()
        {
            _deckSpawnObjectPosition = DeckSpawnObject.transform.position;
        }

        IEnumerator MoveOutCardsFromDecksCoroutine(Transform Card, float TimeToWaitBefore, float MoveTime)
        {
            yield return new WaitForSeconds(TimeToWaitBefore);
            Card.DOMove(_deckSpawnObjectPosition, MoveTime);
            // SetRelative flips each card 180 degrees on x from its current rotation, within the
            // first quarter of the move.
            Card.DORotate(Vector3.right * 180, MoveTime / 4, RotateMode.Fast).SetRelative();
        }

        public void OnOffAnimator(Transform Object, bool enable)
        {
            if (Object.TryGetComponent<Animator>(out var anim))
            {
                anim.enabled = enable;
            }
        }

        public void SortCardInDeckUpToDown(GameObject TheCard)
        {
            Transform CardSParent = TheCard.transform.parent;
            int CardIndex = GetCardPosition(TheCard, CardSParent);

            // This uses the same spacing rule as SortDeckAfterWaiting with UpToDown set to true,
            // e.g. the last child is placed at x 0.
            Vector3 newPosition = Vector3.right * (CardSParent.childCount - 1 - CardIndex) * 0.01f;
            TheCard.transform.localPosition = newPosition;
        }

        private int GetCardPosition(GameObject TheCard, Transform CardSParent)
        {
            int cardPosition = -1;
            // The search stops at the first match; the result is -1 if the card is not a child of
            // CardSParent.
            for (int i = 0; i < CardSParent.childCount && cardPosition == -1; i++)
            {
                if (CardSParent.GetChild(i).Equals(TheCard.transform))
                {
                    cardPosition = i;
                }
            }

            return cardPosition;
        }

        public void MoveTopCardToAnotherDeck(GameObject DeckContainerFrom, GameObject DeckContainerTo)
        {
            // Child 0 is taken as the top card; the Animator clip is the only thing that moves it.
            Transform TopCardOfStackOnTable = DeckContainerFrom.transform.GetChild(0);
            TopCardOfStackOnTable.GetComponent<Animator>().Play("Chinchon_Mazo_a_mazo_descarte");
            Sonido.Instance.Play(SONIDO_NOMBRE.MUESTRA);
        }

        public static float MoveUIElementToAnotherPosition(GameObject Element, Vector3 NewPosition, float AnimationTime = 1)
        {
            Element.transform.DOMove(NewPosition, AnimationTime);
            return AnimationTime;
        }

        public static float ScaleUIElement(GameObject Element, float SizeFactor, float AnimationTime = 1)
        {
            Vector3 NewElementScale = new Vector3(SizeFactor, SizeFactor, SizeFactor);
            Element.transform.DOScale(NewElementScale, AnimationTime);
            return AnimationTime;
        }

        public static void ShowWinnerInYellow(Transform PlayerRow, int PlayerNumber)
        {
            // Child 0 of the row is skipped, so player N uses child N+1, and its name, round score
            // and total score cells are coloured.
            PlayerRow.GetChild(PlayerNumber + 1).GetChild(0).GetComponent<TextMeshProUGUI>().color = Color.yellow;
            PlayerRow.GetChild(PlayerNumber + 1).GetChild(1).GetComponent<TextMeshProUGUI>().color = Color.yellow;
            PlayerRow.GetChild(PlayerNumber + 1).GetChild(2).GetComponent<TextMeshProUGUI>().color = Color.yellow;
        }

        public static void FillAndEnablePlayerRow(Transform PlayerRow, int PlayerNumber, int RoundScore)
        {
            PlayerRow.GetChild(PlayerNumber + 1).gameObject.SetActive(true);
            // The name and total score are indexed by PlayerNumber, so the lists of the match
            // configuration must cover that player.
            PlayerRow.GetChild(PlayerNumber + 1).GetChild(0).GetComponent<TextMeshProUGUI>().text = MatchConfigurationManager.GetInstance().GetPlayersNames()[PlayerNumber] + "";
            PlayerRow.GetChild(PlayerNumber + 1).GetChild(1).GetComponent<TextMeshProUGUI>().text = RoundScore + "";
            PlayerRow.GetChild(PlayerNumber + 1).GetChild(2).GetComponent<TextMeshProUGUI>().text = MatchConfigurationManager.GetInstance().CurrentScores[PlayerNumber] + "";
        }

        IEnumerator EndAnimation(float Seconds, GameObject TheGameObject)
        {
            yield return new WaitForSeconds(Seconds);
            TheGameObject.SetActive(false);
        }

        IEnumerator EndAnimation(float _seconds, GameObject _gameObject, SONIDO_NOMBRE _sonido)
        {
            yield return new WaitForSeconds(_seconds);
            _gameObject.SetActive(false);
            Sonido.Instance.Play(_sonido);
        }

        IEnumerator EndAnimationAndDestroy(float Seconds, GameObject TheGameObject)
        {
            // This call only creates the EndAnimation coroutine and never runs it, so nothing here
            // deactivates the object before it is destroyed.
            _ = EndAnimation(Seconds, TheGameObject);
            yield return new WaitForSeconds(Seconds);
            Destroy(TheGameObject);
        }
    }
}
