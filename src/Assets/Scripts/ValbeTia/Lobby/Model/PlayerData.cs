/*
 * Serializable player profile holding identity, balances, currency details, editable display texts
 * and favourite game ids. Private fields carry SerializeField so Unity's serializer still includes
 * them while code goes through the properties. Favourites arrive as one '|'-separated string read
 * by ReadFavouriteGameId, and Clone makes a partial copy for callers that need their own instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.Lobby.Model
{
    [Serializable]
    public class PlayerData : System.ICloneable
    {
        [SerializeField]
        private string username;
        [SerializeField]
        private double coinBalance;
        [SerializeField]
        private double currencyBalance;
        [SerializeField]
        private float exchangeRate;
        [SerializeField]
        private string currency;
        [SerializeField]
        private string operatorId;
        [SerializeField]
        private string playerId;
        [SerializeField]
        private string secondaryLoginId;
        public string personalMessage = null;
        public int personalMessageLimit;
        public bool isPersonalMessageEditable;

        public string displayName = null;
        public int displayNameLimit;
        public bool isDisplayNameEditable;

        public List<string> listOfFavouriteGameId = new List<string>();

        /// <summary>
        /// This constructor sets the username but leaves playerId null, and the other constructor
        /// does the reverse.
        /// </summary>
        public PlayerData(string username, double coinBalance, double currencyBalance)
        {
            this.username = username;
            this.coinBalance = coinBalance;
            this.currencyBalance = currencyBalance;
        }

        public PlayerData(double coinBalance, double currencyBalance, string id)
        {
            playerId = id;
            this.coinBalance = coinBalance;
            this.currencyBalance = currencyBalance;
        }

        public void ReadFavouriteGameId(string favouriteListRawData)
        {
            // Null or empty input keeps the current list rather than clearing it.
            if (string.IsNullOrEmpty(favouriteListRawData))
            {
                Debug.Log("favouriteList is empty, we have nothing to read");
                return;
            }

            // Split keeps empty parts, so "a||b" yields three ids with an empty one in the middle.
            // The old list is replaced, not merged.
            var favouriteList = favouriteListRawData.Split('|');
            listOfFavouriteGameId = new List<string>(favouriteList);
        }

        #region Getters & Setters

        public string OperatorId
        {
            set { operatorId = value; }
            get { return operatorId; }
        }

        public string PlayerId
        {
            set { playerId = value; }
            get { return playerId; }
        }

        public string SecondaryLoginId
        {
            set { secondaryLoginId = value; }
            get { return secondaryLoginId; }
        }
        public string Username
        {
            set { username = value; }
            get { return username; }
        }

        public double CoinBalance
        {
            set { coinBalance = value; }
            get { return coinBalance; }
        }

        public double CurrencyBalance
        {
            set { currencyBalance = value; }
            get { return currencyBalance; }
        }

        public float ExchangeRate
        {
            set { exchangeRate = value; }
            get { return exchangeRate; }
        }

        public string FormattedExchangeRate()
        {
            // The text is "100:", then the currency code, a space and the rate in currency format
            // for the current culture. For example, currency USD and rate 1.5 give "100:USD $1.50"
            // under en-US.
            return 100 + ":" + currency + " " + exchangeRate.ToString("C");
        }

        public string Currency
        {
            set { currency = value; }
            get { return currency; }
        }

        #endregion

        #region Override Functions

        public override string ToString()
        {
            return string.Format("[PlayerData: Username={0}, CoinBalance={1}, CurrencyBalance={2}, ExchangeRate={3}, Currency={4}]", Username, CoinBalance, CurrencyBalance, ExchangeRate, Currency);
        }

        #endregion
        #region Implemented ICloneable

        public object Clone()
        {
            // Copies the name, both balances, playerId, secondaryLoginId, personalMessage and
            // displayName. operatorId, currency, exchangeRate, the limits and the editable flags
            // stay at their defaults, and the favourites list starts empty.
            PlayerData tmp = new PlayerData(username, coinBalance, currencyBalance)
            {
                username = username, // override again
                playerId = playerId,
                secondaryLoginId = secondaryLoginId,
                personalMessage = personalMessage,
                displayName = displayName
            };
            return tmp;
        }
        #endregion

    }
}
