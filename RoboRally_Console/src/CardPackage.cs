using System;
using System.Collections.Generic;

namespace RoboRally
{
    /// <summary>
    /// A deck in which each card is paired with a random key. The draw order comes from sorting
    /// these keys.
    /// </summary>
    public class CardPackage<CardType> where CardType : ICloneable<CardType>
    {
        #region properties

        public int NumCards
        {
            // Counts both holders, so it includes cards that NextCard cannot return yet.
            get { return cards.Count + returned.Count; }
        }

        /// <summary>
        /// Holder of actual cards that will be used. Cards in this regular holder are accessble (enumerable)
        /// </summary>
        private List<KeyValuePair<int, CardType>> cards = new List<KeyValuePair<int, CardType>>();
        /// <summary>
        /// Holder of useused (returned) cards. They are collected during the session and
        /// injected into the regular holder by the next shuffling.
        /// </summary>
        private List<KeyValuePair<int, CardType>> returned = new List<KeyValuePair<int, CardType>>();

        #endregion

        #region card manipulation methods

        /// <summary>
        /// Card with indeteminate position is added to input holder and waits for injection to card holder in Shuffle() operation.
        /// </summary>
        /// <param name="card">Card, which will be appended to package.</param>
        public void AddCard(CardType card)
        {
            // An added card cannot be drawn until the next Shuffle.
            returned.Add(new KeyValuePair<int, CardType>(random.Next(), card));
        }
        /// <summary>
        /// Cards of the regular holder are moved to the input holder with new random keys, then the input holder
        /// becomes the regular one and is sorted by these keys.
        /// </summary>
        public void Shuffle()
        {
            foreach (KeyValuePair<int, CardType> x in cards)
            {
                returned.Add(new KeyValuePair<int, CardType>(random.Next(), x.Value));
            }
            cards.Clear();
            // The cleared list becomes the new input holder. After shuffling, the input holder is
            // empty and every card can be drawn.
            List<KeyValuePair<int, CardType>> tmp = cards;
            cards = returned;
            returned = tmp;
            cards.Sort(delegate(KeyValuePair<int, CardType> a, KeyValuePair<int, CardType> b)
            {
                // Random.Next keys are non-negative, so this difference cannot overflow.
                return a.Key - b.Key;
            });
        }
        public CardType NextCard()
        {
            // Draws only from the regular holder. Cards waiting in the input holder need a Shuffle
            // first.
            if (cards.Count == 0)
            {
                throw new Exception();
            }
            // The card with the highest key is drawn first.
            int end = cards.Count - 1;
            KeyValuePair<int, CardType> tmp = cards[end];
            cards.RemoveAt(end);
            return tmp.Value;
        }
        public void ReturnCard(CardType card)
        {
            if (card == null)
            {
                throw new ArgumentNullException();
            }
            returned.Add(new KeyValuePair<int, CardType>(random.Next(), card));
        }

        public bool RemoveCard(CardType c)
        {
            int indx;
            Predicate<KeyValuePair<int, CardType>> find = delegate(KeyValuePair<int, CardType> i)
            {
                // Uses Equals; the first match is removed, searching the regular holder first.
                return (i.Value.Equals(c));
            };
            if ((indx = cards.FindIndex(find)) != -1)
            {
                cards.RemoveAt(indx);
                return true;
            }
            if ((indx = returned.FindIndex(find)) != -1)
            {
                returned.RemoveAt(indx);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Gets enumeration of cards in regular holder followed by cards in input holder.
        /// </summary>
        /// <returns>Enumeration of cards in package.</returns>
        public IEnumerable<CardType> GetEnumerator()
        {
            foreach (KeyValuePair<int, CardType> card in cards)
            {
                yield return card.Value;
            }
            foreach (KeyValuePair<int, CardType> card in returned)
            {
                yield return card.Value;
            }
        }


        public CardPackage<CardType> Clone()
        {
            CardPackage<CardType> p = new CardPackage<CardType>();
            for (int i = 0; i < cards.Count; i++)
                p.cards.Add(new KeyValuePair<int, CardType>(cards[i].Key, cards[i].Value.Clone()));
            for (int i = 0; i < returned.Count; i++)
                p.returned.Add(new KeyValuePair<int, CardType>(returned[i].Key, returned[i].Value.Clone()));
            return p;
        }

        #endregion
        private static Random random = new Random();
    }
}
