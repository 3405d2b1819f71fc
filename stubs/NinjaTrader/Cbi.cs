// Stand-in for the NinjaTrader 8 platform, which can't run here: the account and execution types
// that src/ uses.
using System;
using System.Collections.Generic;

namespace NinjaTrader.Cbi
{
    public enum LogLevel
    {
        Information,
        Error
    }

    public enum MarketPosition
    {
        Long,
        Short
    }

    public class Instrument
    {
        public string FullName { get; set; }
    }

    public class Account
    {
        private static readonly List<Account> all = new List<Account>();

        /// <summary>The platform's accounts; the stand-in starts with none.</summary>
        public static List<Account> All
        {
            get { return all; }
        }

        public string Name { get; set; }

        public event EventHandler<ExecutionEventArgs> ExecutionUpdate;
    }

    public class Execution
    {
        public Account Account { get; set; }
        public Instrument Instrument { get; set; }
        public DateTime Time { get; set; }
        public MarketPosition MarketPosition { get; set; }
        public double Price { get; set; }
        public int Quantity { get; set; }
        public double Commission { get; set; }
    }

    public class ExecutionEventArgs : EventArgs
    {
        public Execution Execution { get; set; }
    }
}
