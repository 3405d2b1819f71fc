/*
 * Converts a NinjaTrader Execution into the trade record the web API receives. BrokerTrade copies
 * the execution's fields into strings and numbers. BrokerClientTrades pairs one trade with the
 * user's id to form the request body. ZalberixWebApi serializes that body with camel-case names
 * such as idUser and tradeList.
 */
using NinjaTrader.Cbi;
using System;
using System.Collections.Generic;

namespace GarriRa
{
    public class BrokerClientTrades
    {
        private string idUser;
        private List<BrokerTrade> tradeList;

        /// <summary>
        /// Starts a list of capacity one holding the single trade. The user must not be null,
        /// because its UserId is read here.
        /// </summary>
        public BrokerClientTrades(User user, BrokerTrade trade)
        {
            idUser = user.UserId;
            tradeList = new List<BrokerTrade>(1);
            tradeList.Add(trade);
        }

        public string IdUser 
        {
            get { return idUser;  }
            set { idUser = value;  }
        }

        public List<BrokerTrade> TradeList
        {
            get { return tradeList; }
            set { tradeList = value; }
        }
    }

    public class BrokerTrade
    {
        private string account;
        private string time;
        private string symbol;
        private string action;
        private Double price;
        private string currency;
        private Double quantity;
        private Double realizedPnl;
        private Double commission;

        /// <summary>
        /// Account and Symbol become null when the execution has no account or instrument. Currency
        /// and RealizedPnl are not set here, so they stay null and 0 unless assigned through their
        /// properties.
        /// </summary>
        public BrokerTrade(Execution exec)
        {
            account = exec.Account?.Name;
            // Time is written as the date digits, then two spaces, then a 24-hour clock with
            // seconds.
            time = exec.Time.ToString("yyyyMMdd  HH:mm:ss");
            symbol = exec.Instrument?.FullName;
            // The execution's side decides the action: a buy, opening a long or covering a short,
            // is sent as "BOT" and a sell as "SLD".
            action = exec.MarketPosition == MarketPosition.Long ? "BOT" : "SLD";
            price = exec.Price;
            quantity = exec.Quantity;
            commission = exec.Commission;
        }

        public override string ToString()
        {
            // Doubled braces emit literal braces, and currency and realizedPnl are left out of
            // this text.
            return string.Format("{{ account:{0}; time:{1}; symbol:{2}; action:{3}; price:{4}; quantity:{5}; commission:{6} }}", account, time, symbol, action, price, quantity, commission);
        }

        public string Account 
        { 
            get { return account; }
            set { account = value; }
        }

        public string Time
        { 
            get { return time; } 
            set { time = value; }
        }

        public string Symbol 
        { 
            get { return symbol; }
            set { symbol = value; }
        }

        public string Action
        { 
            get { return action; }
            set { action = value; }
        }

        public Double Price 
        { 
            get { return price; }
            set { price = value; }
        }

        public string Currency 
        { 
            get { return currency; }
            set { currency = value; }
        }

        public Double Quantity 
        { 
            get { return quantity; }
            set { quantity = value; }
        }

        public Double RealizedPnl 
        { 
            get { return realizedPnl; }
            set { realizedPnl = value; }
        }

        public Double Commission 
        { 
            get { return commission; }
            set { commission = value; }
        }
    }
}
