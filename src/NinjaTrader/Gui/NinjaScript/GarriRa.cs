#region Using declarations
using System;
using System.Windows;
using System.Windows.Controls;
using NinjaTrader.Core;
using NinjaTrader.Gui.Tools;
using NinjaTrader.NinjaScript;
using Control = System.Windows.Controls.Control;
using NinjaTrader.NinjaScript.AddOns;
using NinjaTrader.NinjaScript.Indicators;
using System.Xml.Linq;
#endregion

//This namespace holds Add ons in this folder and is required. Do not change it. 
namespace NinjaTrader.Gui.NinjaScript
{
	/// <summary>
	/// Entrypoint / base class for your custom Add-On. This is the class that will be called by NinjaTrader to load your Add-On.
	/// </summary>
	public class GarriRa : NinjaTrader.NinjaScript.AddOnBase
	{
        private NTMenuItem addOnFrameworkMenuItem;
        private NTMenuItem existingMenuItemInControlCenter;

		protected override void OnStateChange()
		{
			if (State == State.SetDefaults)
			{
				Description                        = @"Zalberix Add On for NinjaTrader";
				Name                               = "Zalberix";
			}
		}

        #region Window Creation/Destruction
        /// <summary>
        /// Called by NinjaTrader's AddOnBase class once a NinjaTrader window has been created (NTWindow)
        /// Typically used to query a created window and create your own UI elements.
        /// </summary>
        /// <param name="window">The NTWindow object that was created</param>
        protected override void OnWindowCreated(Window window)
        {
            // Runs for every window NinjaTrader opens; only the Control Center gets the menu
            // entry.
            ControlCenter cc = window as ControlCenter;
            if (cc == null) return;

            // Find the Control Center menu
            existingMenuItemInControlCenter = cc.FindFirst("ControlCenterMenuItemNew") as NTMenuItem;
            if (existingMenuItemInControlCenter == null)
                return;

            // Create a new menu item for this add-on
            addOnFrameworkMenuItem = new NTMenuItem { Header = "Zalberix", Style = Application.Current.TryFindResource("MainMenuItem") as Style };
            existingMenuItemInControlCenter.Items.Add(addOnFrameworkMenuItem);
            addOnFrameworkMenuItem.Click += OnMenuItemClick;
        }

        /// <summary>
        /// Called by NinjaTrader's AddOnBase class once a NinjaTrader window has been destroyed
        /// Typically used to remove any UI elements you added in OnWindowCreated().
        /// </summary>
        /// <param name="window">The NTWindow object that was destroyed</param>
        protected override void OnWindowDestroyed(Window window)
        {
            // Only the Control Center's closing undoes the menu work, since no other window
            // received an entry.
            if (addOnFrameworkMenuItem != null && window is ControlCenter)
            {
                if (existingMenuItemInControlCenter != null && existingMenuItemInControlCenter.Items.Contains(addOnFrameworkMenuItem))
                    existingMenuItemInControlCenter.Items.Remove(addOnFrameworkMenuItem);
                // The handler is removed and the field cleared so a later Control Center can add a
                // fresh entry.
                addOnFrameworkMenuItem.Click -= OnMenuItemClick;
                addOnFrameworkMenuItem = null;
            }
        }

        private void OnMenuItemClick(object sender, RoutedEventArgs e)
        {
            // The window is opened through a NinjaTrader dispatcher rather than in the menu click
            // handler itself.
            Globals.RandomDispatcher.BeginInvoke(new Action(() =>
            {
                new AddOnFrameworkWindow().Show();
            }));
        }

        #endregion
    }

    /// <summary>
    /// NinjaTrader asks this factory for a window and a page when a tab is moved into its own
    /// window.
    /// </summary>
    public class AddOnFrameworkWindowFactory : INTTabFactory
    {
        public NTWindow CreateParentWindow()
        {
            return new AddOnFrameworkWindow();
        }

        /// <summary>
        /// Every request returns the same page type, whatever typeName is given.
        /// </summary>
        public NTTabPage CreateTabPage(string typeName, bool isTrue)
        {
            return new global::GarriRa.AddOnPage();
        }
    }

    /// <summary>
    /// This is the window or your Add On.
    /// </summary>
    public class AddOnFrameworkWindow : NTWindow, IWorkspacePersistence
    {
        public AddOnFrameworkWindow()
        {
            Caption = "Zalberix";
            Width = 75;
            Height = 150;

            var tabControl = new TabControl();
            TabControlManager.SetIsMovable(tabControl, true);
            TabControlManager.SetCanAddTabs(tabControl, false);
            TabControlManager.SetCanRemoveTabs(tabControl, false);
            TabControlManager.SetFactory(tabControl, new AddOnFrameworkWindowFactory());
            Content = tabControl;

            // The window opens with one page; the user can neither add nor remove tabs.
            tabControl.AddNTTabPage(new global::GarriRa.AddOnPage());

            // Generate a unique WorkspaceOptions Id for this window
            Loaded += (o, e) => 
            {
                // A window restored from a workspace already has options, so only a new window
                // gets an id. "N" gives 32 hex digits without hyphens.
                if (WorkspaceOptions == null)
                    WorkspaceOptions = new WorkspaceOptions("Zalberix-" + Guid.NewGuid().ToString("N"), this);
            };
        }
        #region Workspace Persistence
        /// <summary>
        /// Called when the window is being restored from a workspace.
        /// </summary>
        public void Restore(XDocument document, XElement element)
        {
            // Saving and restoring delegate to the tab control, so tab state round-trips through
            // the same element.
            if (MainTabControl != null)
                MainTabControl.RestoreFromXElement(element);
        }

        /// <summary>
        /// Called when the window is saving to a workspace.
        /// </summary>
        public void Save(XDocument document, XElement element)
        {
            if (MainTabControl != null)
                MainTabControl.SaveToXElement(element);
        }

        /// <summary>
        /// The WorkspaceOptions of this window
        /// </summary>
        public WorkspaceOptions WorkspaceOptions { get; set; }
        #endregion
    }
}
