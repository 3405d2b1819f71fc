/*
 * Lets the trader sign in from a tab with a user id box, a password box and a Connect button, and
 * then forwards the accounts' executions to the Zalberix web API. A successful Connect attaches
 * one handler to the ExecutionUpdate event of the accounts in Account.All. That handler passes
 * each execution to SendExecution on the same ZalberixWebApi instance that signed in, and Cleanup
 * detaches it again.
 */
using NinjaTrader.Cbi;
using NinjaTrader.Gui.Tools;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace GarriRa
{
    /// <summary>
    /// The add-on window's page: the trader signs in to the Zalberix web API, then every execution
    /// of the trader's accounts is uploaded as a broker trade.
    /// </summary>
    public class AddOnPage : NTTabPage
    {
        private ZalberixWebApi webApi = new ZalberixWebApi();
        private TextBox userIdBox = new TextBox();
        private PasswordBox passwordBox = new PasswordBox();
        /// <summary>
        /// Set on the first successful Connect, so a later Connect signs in again without attaching
        /// the handler a second time.
        /// </summary>
        private bool subscribed;

        public AddOnPage()
        {
            Button connectButton = new Button { Content = "Connect" };
            connectButton.Click += OnConnectClick;

            StackPanel panel = new StackPanel();
            panel.Children.Add(userIdBox);
            panel.Children.Add(passwordBox);
            panel.Children.Add(connectButton);
            Content = panel;
        }

        private async void OnConnectClick(object sender, RoutedEventArgs e)
        {
            try
            {
                await webApi.Auth(new User(userIdBox.Text, passwordBox.Password));
            }
            catch (Exception)
            {
                // Auth has logged it; the platform keeps running.
                return;
            }

            // A failed Auth returns above, so accounts get the handler only after a sign-in
            // succeeds.
            if (subscribed)
                return;
            subscribed = true;
            // Only accounts in the list at this moment get the handler.
            lock (Account.All)
                foreach (Account account in Account.All)
                    account.ExecutionUpdate += OnExecutionUpdate;
        }

        /// <summary>
        /// An async void handler hands control back to the event's raiser at the first await, so
        /// the raiser does not wait for the upload.
        /// </summary>
        private async void OnExecutionUpdate(object sender, ExecutionEventArgs e)
        {
            try
            {
                await webApi.SendExecution(e.Execution);
            }
            catch (Exception)
            {
                // SendExecution has logged it; the platform keeps running.
            }
        }

        public override void Cleanup()
        {
            // Clearing the flag lets a later Connect subscribe again.
            if (subscribed)
                lock (Account.All)
                    foreach (Account account in Account.All)
                        account.ExecutionUpdate -= OnExecutionUpdate;
            subscribed = false;
            base.Cleanup();
        }

        protected override string GetHeaderPart(string variable)
        {
            return "Zalberix";
        }

        /// <summary>
        /// Nothing is written or read here, so the user id is not kept with the workspace.
        /// </summary>
        protected override void Restore(XElement element)
        {
        }

        protected override void Save(XElement element)
        {
        }
    }
}
