/*
 * State shared by the editor and its add-on modules: the working ROM image and its type, the
 * per-type address and value tables, the hooks into the main window, and the name tables.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using PSVRender;

namespace FluxShared
{
	public delegate void PostStatusDel(string sMsg);
	public delegate string GetStrFromGroupDel(StrRecType nGroup, ushort nIndex);

	public class GlobalShared
	{
		/// <summary>
		/// The ROM image being edited, indexed by file offset.
		/// </summary>
		public static byte[] WorkingData;

		/// <summary>
		/// 0, 1 or 2: the column of nRomAddr and nRomValue for the open image.
		/// </summary>
		public static byte nRomType;

		public static uint[][] nRomAddr = new uint[(int)RomAddr.Count][];
		public static ushort[][] nRomValue = new ushort[(int)RomValue.Count][];

		public static Dictionary<uint, string> KnownAddrHash = new Dictionary<uint, string>();

		public static int nZoomFactor = 1;

		public static PostStatusDel PostStatus;
		public static GetStrFromGroupDel GetStrFromGroup;
		public static DockPanel DockMan;
		public static StatusBarPanel CoordStatus;

		#region Names
		public static string[] sLocation = new string[512];
		public static string[] sDefLocation = NumberedNames("Location ", 512, 3);
		public static string[] sBetaLocation = new string[512];
		public static string[] sOverworld = new string[8];
		public static string[] sDefOverworld = NumberedNames("Overworld ", 8, 1);
		public static string[] sPC = { "Crono", "Marle", "Lucca", "Robo", "Frog", "Ayla", "Magus", "Epoch" };
		public static string[] sNPC = NumberedNames("NPC ", 256, 2);
		public static string[] sSoundEffect = NumberedNames("Sound ", 256, 2);
		// Index bits 0, 1 and 2 are the red, green and blue bits of the colour math value.
		public static string[] sColorMathColors = { "None", "Red", "Green", "Yellow", "Blue", "Magenta", "Cyan", "White" };
		public static string[] sCardDir = { "Up", "Down", "Left", "Right" };
		#endregion

		public static uint GetRomAddr(RomAddr nAddr)
		{
			return nRomAddr[(int)nAddr][nRomType];
		}

		public static ushort GetRomValue(RomValue nValue)
		{
			return nRomValue[(int)nValue][nRomType];
		}

		/// <summary>
		/// File offset of the data that the 3-byte pointer at nPtrAddr points to.
		/// </summary>
		public static uint GetFileOffset(int nPtrAddr)
		{
			return SNES.GetFileOffset(SNES.GetInt24(WorkingData, nPtrAddr));
		}

		/// <summary>
		/// Name of a known RAM address, else the address itself as "Mem.XXXXXX".
		/// </summary>
		public static string KnownAddr(uint nAddr)
		{
			string sName;
			if (KnownAddrHash.TryGetValue(nAddr, out sName))
				return sName;
			return "Mem." + nAddr.ToString("X6");
		}

		// Plain "{NNN} Name NNN" entries for names no table gives.
		private static string[] NumberedNames(string sName, int nCount, int nDigits)
		{
			string[] sNames = new string[nCount];
			for (int i = 0; i < nCount; i++)
			{
				string sNum = i.ToString("X" + nDigits);
				sNames[i] = "{" + sNum + "} " + sName + sNum;
			}
			return sNames;
		}
	}
}
