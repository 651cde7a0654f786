/*
 * Supplies a navigation-bar plugin whose menu group holds one tab page; every read of MenuGroup
 * also resets the log folder and writes a start message.
 */
using Logger;
using Resto.BackApi.Core;
using Resto.BackApi.Core.Plugin;
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using MenuItem = Resto.BackApi.Core.MenuItem;

namespace BioCheckNS
{
    public class BioChekOfficePlugin : INavBarPlugin
    {
		private string MenuName = "BioCheck 3.14";
		public MenuGroup MenuGroup
		{
			get
			{
				Log.LogsFolderPath = AppDomain.CurrentDomain.BaseDirectory + "Plugins\\" + MenuName + "\\";
				Log.Info("Плагин Запустился версия 3.14");

				return new MenuGroup(MenuName, new BaseMenuItem[]
				{
					new MenuItem(new TabPageFirst(), MenuName), //Главная закладка  
				}, MenuName);
			}
		}
		/// <summary>
		/// The adapter is ignored; nothing is kept from it.
		/// </summary>
		public void SetAdapter(IPluginAdapter adapter) { }
    }
}
