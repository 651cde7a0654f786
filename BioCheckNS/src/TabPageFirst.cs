/*
 * Hosts one plugin tab page that builds its view, pairs it with a controller, then forwards load
 * and close events to that controller.
 */
using Resto.BackApi.Core;
using System.Windows.Forms;

namespace BioCheckNS
{
    public class TabPageFirst : PluginTabPageBase
    {
        private PageFirstController controller;
        private static string Name = "BioCheck";
        public TabPageFirst() : base(Name) { }
        
        /// <summary>
        /// This must run before LoadData or Closed, since both use the controller stored here.
        /// </summary>
        public override UserControl CreateControl()
        {
            PageFirst view = new PageFirst(null);
            controller = new PageFirstController(view);
            return view;
        }

        public override bool LoadData(UserControl control)
        {
            controller.OnLoadData();
            return true;
        }

        public override string GetTabPageId()
        {
            // The page title doubles as its identifier.
            return Name;
        }

        public override bool Closed(UserControl control)
        {
            controller.OnClosed();
            return base.Closed(control);
        }
    }
}
