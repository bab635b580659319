/*
 * Example add-on module: copy ExamplePlugin.dll into the Plugins folder beside the program. The
 * main window creates it, reads its name and schema, then calls Init, adds its menu, calls
 * GetRecords for each ROM opened, saves its modified records with Save ROM and calls Close.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FluxShared;

namespace ExamplePlugin
{
	public class ExamplePlugin : IFluxPlugin
	{
		/// <summary>
		/// The members called so far, in order.
		/// </summary>
		public string sCalls = "";

		public List<SaveRecord[]> RecList { get; set; }
		public MenuItem PlugMenu { get; set; }
		public Dictionary<string, int> RecDict { get; set; }

		public string sPlugName { get { return "Example Plugin"; } }
		public ushort nFluxSchema { get { return 1; } }
		public ushort nFluxVersion { get { return 0; } }
		public ushort nFluxMinVersion { get { return 0; } }
		public ushort nFluxMinSchema { get { return 1; } }

		public bool Init()
		{
			sCalls += "Init ";
			PlugMenu = new MenuItem("Example");
			PlugMenu.MenuItems.Add("Show Calls", (s, e) => GlobalShared.PostStatus(sPlugName + ": " + sCalls));
			RecDict = new Dictionary<string, int>();
			return true;
		}

		// Keeps the image's 21-byte internal title as one record, saved in place with Save ROM.
		public bool GetRecords()
		{
			sCalls += "GetRecords ";
			SaveRecord Title = new SaveRecord { nMaxSize = 21, bCompressed = false, Pointer = new PointerRecord[0] };
			Title.nData = new byte[21];
			Array.Copy(GlobalShared.WorkingData, 0xFFC0, Title.nData, 0, 21);
			Title.nDataSize = 21;
			Title.RecSave = () => { Array.Copy(Title.nData, 0, GlobalShared.WorkingData, 0xFFC0, 21); return true; };
			RecList = new List<SaveRecord[]> { new SaveRecord[] { Title } };
			RecDict["Title"] = 0;
			return true;
		}

		public bool Close()
		{
			sCalls += "Close ";
			return true;
		}
	}
}
