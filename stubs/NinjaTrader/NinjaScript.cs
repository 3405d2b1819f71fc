// Stand-in for the NinjaTrader 8 platform, which can't run here: the log and the add-on base class
// that src/ uses.
using NinjaTrader.Cbi;
using System;
using System.Windows;

namespace NinjaTrader.NinjaScript
{
    public enum State
    {
        SetDefaults
    }

    public static class NinjaScript
    {
        public static void Log(string message)
        {
            Log(message, LogLevel.Information);
        }

        /// <summary>The platform writes to its log tab; the stand-in writes to the console.</summary>
        public static void Log(string message, LogLevel logLevel)
        {
            Console.WriteLine("{0} {1}", logLevel, message);
        }
    }

    public abstract class AddOnBase
    {
        public State State { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }

        protected virtual void OnStateChange() { }
        protected virtual void OnWindowCreated(Window window) { }
        protected virtual void OnWindowDestroyed(Window window) { }
    }
}

namespace NinjaTrader.Core
{
    public static class Globals
    {
        /// <summary>The platform picks one of its UI dispatchers; the stand-in has the current one.</summary>
        public static System.Windows.Threading.Dispatcher RandomDispatcher
        {
            get { return System.Windows.Threading.Dispatcher.CurrentDispatcher; }
        }
    }
}
