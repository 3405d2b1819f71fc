// Stand-in for the NinjaTrader 8 platform, which can't run here: the windows, menu, tab pages and
// workspace types that src/ uses. WPF does not run here either, so these are compiled, not started.
using NinjaTrader.Gui.Tools;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace NinjaTrader.Gui
{
    public class ControlCenter : NTWindow
    {
        public DependencyObject FindFirst(string name)
        {
            return LogicalTreeHelper.FindLogicalNode(this, name);
        }
    }

    public interface IWorkspacePersistence
    {
        void Restore(XDocument document, XElement element);
        void Save(XDocument document, XElement element);
        WorkspaceOptions WorkspaceOptions { get; set; }
    }

    public class WorkspaceOptions
    {
        public WorkspaceOptions(string persistenceId, IWorkspacePersistence window)
        {
            PersistenceId = persistenceId;
            Window = window;
        }

        public string PersistenceId { get; private set; }
        public IWorkspacePersistence Window { get; private set; }
    }
}

namespace NinjaTrader.Gui.Tools
{
    public class NTMenuItem : MenuItem { }

    public class NTWindow : Window
    {
        public string Caption
        {
            get { return Title; }
            set { Title = value; }
        }

        public TabControl MainTabControl
        {
            get { return Content as TabControl; }
        }
    }

    public abstract class NTTabPage : UserControl
    {
        public virtual void Cleanup() { }
        protected internal abstract string GetHeaderPart(string variable);
        protected internal abstract void Restore(XElement element);
        protected internal abstract void Save(XElement element);
    }

    public interface INTTabFactory
    {
        NTWindow CreateParentWindow();
        NTTabPage CreateTabPage(string typeName, bool isTrue);
    }

    public static class TabControlManager
    {
        public static readonly DependencyProperty IsMovableProperty = DependencyProperty.RegisterAttached("IsMovable", typeof(bool), typeof(TabControlManager));
        public static readonly DependencyProperty CanAddTabsProperty = DependencyProperty.RegisterAttached("CanAddTabs", typeof(bool), typeof(TabControlManager));
        public static readonly DependencyProperty CanRemoveTabsProperty = DependencyProperty.RegisterAttached("CanRemoveTabs", typeof(bool), typeof(TabControlManager));
        public static readonly DependencyProperty FactoryProperty = DependencyProperty.RegisterAttached("Factory", typeof(INTTabFactory), typeof(TabControlManager));

        public static void SetIsMovable(TabControl tabControl, bool value) { tabControl.SetValue(IsMovableProperty, value); }
        public static void SetCanAddTabs(TabControl tabControl, bool value) { tabControl.SetValue(CanAddTabsProperty, value); }
        public static void SetCanRemoveTabs(TabControl tabControl, bool value) { tabControl.SetValue(CanRemoveTabsProperty, value); }
        public static void SetFactory(TabControl tabControl, INTTabFactory value) { tabControl.SetValue(FactoryProperty, value); }
    }

    public static class TabControlExtensions
    {
        public static void AddNTTabPage(this TabControl tabControl, NTTabPage page)
        {
            tabControl.SelectedIndex = tabControl.Items.Add(new TabItem { Header = page.GetHeaderPart(null), Content = page });
        }

        public static void RestoreFromXElement(this TabControl tabControl, XElement element)
        {
            foreach (TabItem item in tabControl.Items)
                (item.Content as NTTabPage)?.Restore(element);
        }

        public static void SaveToXElement(this TabControl tabControl, XElement element)
        {
            foreach (TabItem item in tabControl.Items)
                (item.Content as NTTabPage)?.Save(element);
        }
    }
}
