// STAND-IN: the back office's plugin API, which no registry serves. Only the types and members
// that the BioCheck office plugin calls; the office example plays the host.
using System.Collections.Generic;
using System.Windows.Forms;

namespace Resto.BackApi.Core
{
    public abstract class BaseMenuItem
    {
        protected BaseMenuItem(string name)
        {
        }
    }

    public class MenuItem : BaseMenuItem
    {
        public MenuItem(PluginTabPageBase tabPage, string name) : base(name)
        {
            TabPage = tabPage;
        }

        public PluginTabPageBase TabPage { get; }
    }

    public class MenuGroup
    {
        public MenuGroup(string name, BaseMenuItem[] items, string id)
        {
            Name = name;
            Items = items;
        }

        public string Name { get; }
        public IReadOnlyList<BaseMenuItem> Items { get; }
    }

    /// <summary>
    /// A tab of the back office: the host calls CreateControl, shows it, calls LoadData, and
    /// Closed when the tab closes.
    /// </summary>
    public abstract class PluginTabPageBase
    {
        protected PluginTabPageBase(string name)
        {
        }

        public abstract UserControl CreateControl();

        public abstract bool LoadData(UserControl control);

        public abstract string GetTabPageId();

        public virtual bool Closed(UserControl control) => true;
    }
}

namespace Resto.BackApi.Core.Plugin
{
    public interface IPluginAdapter
    {
    }

    public interface INavBarPlugin
    {
        MenuGroup MenuGroup { get; }

        void SetAdapter(IPluginAdapter adapter);
    }
}
