/*
 * Main window: an MDI container whose dock panel hosts the map windows and editors as documents
 * and the property panels as docked tool windows. It opens and saves the ROM image and posts
 * status text.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using FluxShared;

namespace Temporal_Flux
{
	internal class MDIForm : Form
	{
		/// <summary>
		/// The image as read from the file, kept untouched for Revert.
		/// </summary>
		public byte[] RomData;
		/// <summary>
		/// Ticks when a window last opened; map clicks right after it are ignored.
		/// </summary>
		public long nOpenTime;

		public TranslationForm TransForm;
		public StringForm StrForm;
		public OverworldPropertiesForm OWPropForm;
		public ExitForm ExForm;
		public TreasureForm ChestForm;
		public TilePropsForm TPropForm;
		public MapHeaderForm MapPropForm;
		public MusicTransitionForm MusicTransForm;
		public MusicTableForm MusicForm;
		public OWTilePropsForm OWTPropForm;
		public TilesForm L12SubtilesForm, L3SubtilesForm;
		public MiscSettingsForm MSForm;
		public OWExitForm OWExForm;
		/// <summary>
		/// States of patches the callers read: enabled means not applied. No patch code exists,
		/// so they stay enabled and are on no menu.
		/// </summary>
		public MenuItem mnuAllNLZ = new MenuItem("All NLZ");
		public MenuItem mnuStartupLoc = new MenuItem("Startup Location");
		public List<IFluxPlugin> Plugins = new List<IFluxPlugin>();

		public DockPanel DockMan;
		public OpenFileDialog OpenROM;
		public StatusBarPanel CoordStatus;
		private StatusBarPanel MainStatus;
		private StatusBar StatusBar1;
		private MainMenu MainMenu1;
		private MenuItem mnuFile;
		private MenuItem mnuOpen;
		private MenuItem mnuSave;
		private MenuItem mnuExit;
		private MenuItem mnuWindow;
		private MenuItem mnuLocWin;
		private MenuItem mnuOWWin;
		private MenuItem menuItem1;
		private MenuItem mnuPanels;
		private MenuItem mnuZoom;
		private MenuItem mnuHelp;
		private MenuItem mnuAck;
		private System.ComponentModel.IContainer components;

		public MDIForm()
		{
			InitializeComponent();

			// The editors read TransForm's fonts and GlobalState.Init reads StrForm, so these two
			// come first; Init runs once per process.
			TransForm = new TranslationForm(this);
			StrForm = new StringForm(this);
			GlobalState.Init(this);
			OWPropForm = new OverworldPropertiesForm(this);
			ExForm = new ExitForm(this);
			ChestForm = new TreasureForm(this);
			TPropForm = new TilePropsForm(this);
			MapPropForm = new MapHeaderForm(this);
			MusicTransForm = new MusicTransitionForm(this);
			MusicForm = new MusicTableForm(this);
			OWTPropForm = new OWTilePropsForm(this);
			L12SubtilesForm = new TilesForm(this);
			L12SubtilesForm.TabText = "L12 Subtiles";
			L3SubtilesForm = new TilesForm(this);
			L3SubtilesForm.TabText = "L3 Subtiles";
			MSForm = new MiscSettingsForm(this);
			OWExForm = new OWExitForm(this);

			// Windows > Panels lists every docked window by its tab text.
			DockContent[] Panels = { GlobalState.LocPropForm, MapPropForm, ExForm, ChestForm, TPropForm, MusicForm,
				OWPropForm, OWExForm, MusicTransForm, OWTPropForm, GlobalState.L12TilesForm, GlobalState.L3TilesForm,
				L12SubtilesForm, L3SubtilesForm, StrForm, TransForm, MSForm };
			foreach (DockContent Panel in Panels)
				mnuPanels.MenuItems.Add(new MenuItem(Panel.TabText, OnShowPanel) { Tag = Panel });
			for (int i = 1; i <= 4; i++)
				mnuZoom.MenuItems.Add(new MenuItem(i + "x", OnZoom) { Tag = i, RadioCheck = true, Checked = i == 1 });

			LoadPlugins();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.DockMan = new WeifenLuo.WinFormsUI.Docking.DockPanel();
			this.OpenROM = new System.Windows.Forms.OpenFileDialog();
			this.StatusBar1 = new System.Windows.Forms.StatusBar();
			this.MainStatus = new System.Windows.Forms.StatusBarPanel();
			this.CoordStatus = new System.Windows.Forms.StatusBarPanel();
			this.MainMenu1 = new System.Windows.Forms.MainMenu(this.components);
			this.mnuFile = new System.Windows.Forms.MenuItem();
			this.mnuOpen = new System.Windows.Forms.MenuItem();
			this.mnuSave = new System.Windows.Forms.MenuItem();
			this.mnuExit = new System.Windows.Forms.MenuItem();
			this.mnuWindow = new System.Windows.Forms.MenuItem();
			this.mnuLocWin = new System.Windows.Forms.MenuItem();
			this.mnuOWWin = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.mnuPanels = new System.Windows.Forms.MenuItem();
			this.mnuZoom = new System.Windows.Forms.MenuItem();
			this.mnuHelp = new System.Windows.Forms.MenuItem();
			this.mnuAck = new System.Windows.Forms.MenuItem();
			((System.ComponentModel.ISupportInitialize)(this.MainStatus)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.CoordStatus)).BeginInit();
			this.SuspendLayout();
			//
			// DockMan
			//
			this.DockMan.Dock = System.Windows.Forms.DockStyle.Fill;
			this.DockMan.DocumentStyle = WeifenLuo.WinFormsUI.Docking.DocumentStyle.DockingWindow;
			this.DockMan.Name = "DockMan";
			this.DockMan.TabIndex = 0;
			this.DockMan.Theme = new DockTheme.PlainTheme();
			this.DockMan.ContentAdded += new System.EventHandler<WeifenLuo.WinFormsUI.Docking.DockContentEventArgs>(this.OnContentAdded);
			this.DockMan.ContentRemoved += new System.EventHandler<WeifenLuo.WinFormsUI.Docking.DockContentEventArgs>(this.OnContentRemoved);
			//
			// OpenROM
			//
			this.OpenROM.Filter = "SNES ROM Images (*.smc;*.sfc)|*.smc;*.sfc|All Files (*.*)|*.*";
			this.OpenROM.Title = "Open ROM";
			//
			// StatusBar1
			//
			this.StatusBar1.Name = "StatusBar1";
			this.StatusBar1.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
				this.MainStatus,
				this.CoordStatus});
			this.StatusBar1.ShowPanels = true;
			this.StatusBar1.Size = new System.Drawing.Size(792, 22);
			//
			// MainStatus
			//
			this.MainStatus.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.MainStatus.Text = "Open a ROM to begin";
			//
			// CoordStatus
			//
			this.CoordStatus.Width = 90;
			//
			// MainMenu1
			//
			this.MainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.mnuFile,
				this.mnuWindow,
				this.mnuHelp});
			//
			// mnuFile
			//
			this.mnuFile.Index = 0;
			this.mnuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.mnuOpen,
				this.mnuSave,
				this.mnuExit});
			this.mnuFile.Text = "&File";
			//
			// mnuOpen
			//
			this.mnuOpen.Index = 0;
			this.mnuOpen.Shortcut = System.Windows.Forms.Shortcut.CtrlO;
			this.mnuOpen.Text = "&Open ROM...";
			this.mnuOpen.Click += new System.EventHandler(this.OnOpenROM);
			//
			// mnuSave
			//
			this.mnuSave.Enabled = false;
			this.mnuSave.Index = 1;
			this.mnuSave.Text = "&Save ROM";
			this.mnuSave.Click += new System.EventHandler(this.OnSaveROM);
			//
			// mnuExit
			//
			this.mnuExit.Index = 2;
			this.mnuExit.Text = "E&xit";
			this.mnuExit.Click += new System.EventHandler(this.OnExit);
			//
			// mnuWindow
			//
			this.mnuWindow.Enabled = false;
			this.mnuWindow.Index = 1;
			this.mnuWindow.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.mnuLocWin,
				this.mnuOWWin,
				this.menuItem1,
				this.mnuPanels,
				this.mnuZoom});
			this.mnuWindow.Text = "&Windows";
			//
			// mnuLocWin
			//
			this.mnuLocWin.Index = 0;
			this.mnuLocWin.Shortcut = System.Windows.Forms.Shortcut.CtrlL;
			this.mnuLocWin.Text = "&Location Map";
			this.mnuLocWin.Click += new System.EventHandler(this.OnLocationWin);
			//
			// mnuOWWin
			//
			this.mnuOWWin.Index = 1;
			this.mnuOWWin.Shortcut = System.Windows.Forms.Shortcut.CtrlW;
			this.mnuOWWin.Text = "&Overworld Map";
			this.mnuOWWin.Click += new System.EventHandler(this.OnOverworldWin);
			//
			// menuItem1
			//
			this.menuItem1.Index = 2;
			this.menuItem1.Text = "-";
			//
			// mnuPanels
			//
			this.mnuPanels.Index = 3;
			this.mnuPanels.Text = "&Panels";
			//
			// mnuZoom
			//
			this.mnuZoom.Index = 4;
			this.mnuZoom.Text = "&Zoom";
			//
			// mnuHelp
			//
			this.mnuHelp.Index = 2;
			this.mnuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.mnuAck});
			this.mnuHelp.Text = "&Help";
			//
			// mnuAck
			//
			this.mnuAck.Index = 0;
			this.mnuAck.Text = "&Acknowledgements";
			this.mnuAck.Click += new System.EventHandler(this.OnAck);
			//
			// MDIForm
			//
			this.ClientSize = new System.Drawing.Size(792, 573);
			this.Controls.Add(this.DockMan);
			this.Controls.Add(this.StatusBar1);
			this.IsMdiContainer = true;
			this.Menu = this.MainMenu1;
			this.Name = "MDIForm";
			this.Text = "ROM Editor";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OnClose);
			((System.ComponentModel.ISupportInitialize)(this.MainStatus)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.CoordStatus)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// The dock panel's documents: the map windows and editors. Mono can't keep an MDI child
		/// in a dock pane, so the documents are docked windows and stand in for the MDI children.
		/// </summary>
		public new Form[] MdiChildren
		{
			get { return DockMan.DocumentsToArray().Select(Doc => (Form)Doc).ToArray(); }
		}

		/// <summary>
		/// The document last active, which stays active while a docked panel has the focus.
		/// </summary>
		public new Form ActiveMdiChild
		{
			get { return ActiveDoc; }
		}
		private Form ActiveDoc;

		// Under Mono the dock panel tracks no focus: its documents get no Activated or Deactivate
		// and its ActiveDocument stays put. The shown tab of a document pane is the active
		// document instead, and the change is passed on to the documents in MDI order.
		private void OnContentAdded(object sender, DockContentEventArgs e)
		{
			e.Content.DockHandler.Form.VisibleChanged += OnDocumentSwitch;
		}

		private void OnContentRemoved(object sender, DockContentEventArgs e)
		{
			e.Content.DockHandler.Form.VisibleChanged -= OnDocumentSwitch;
			if (e.Content == ActiveDoc)
				SetActiveDoc(null);
		}

		private void OnDocumentSwitch(object sender, EventArgs e)
		{
			DockContent Doc = (DockContent)sender;
			if (Doc.Visible && Doc.DockState == DockState.Document)
				SetActiveDoc(Doc);
			else if (Doc == ActiveDoc)
				SetActiveDoc(null);
		}

		private void SetActiveDoc(Form Doc)
		{
			if (Doc == ActiveDoc)
				return;
			Form OldDoc = ActiveDoc;
			ActiveDoc = Doc;
			RaiseFormEvent(OldDoc, "OnDeactivate");
			// The active document's own menu joins the main menu after File, as an MDI child's
			// menu would, and goes back to the document when another one becomes active.
			foreach (MenuItem Item in DocMenu)
			{
				MainMenu1.MenuItems.Remove(Item);
				if (!OldDoc.IsDisposed)
					OldDoc.Menu.MenuItems.Add(Item);
			}
			DocMenu = Doc == null || Doc.Menu == null ? new MenuItem[0] : Doc.Menu.MenuItems.Cast<MenuItem>().ToArray();
			for (int i = 0; i < DocMenu.Length; i++)
			{
				Doc.Menu.MenuItems.Remove(DocMenu[i]);
				MainMenu1.MenuItems.Add(1 + i, DocMenu[i]);
			}
			RaiseFormEvent(Doc, "OnActivated");
		}
		private MenuItem[] DocMenu = new MenuItem[0];

		private static void RaiseFormEvent(Form Doc, string sMethod)
		{
			if (Doc != null && !Doc.IsDisposed)
				typeof(Form).GetMethod(sMethod, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Doc, new object[] { EventArgs.Empty });
		}

		public void PostMainStatus(string sMsg)
		{
			MainStatus.Text = sMsg;
			StatusBar1.Refresh();
		}

		private void OnOpenROM(object sender, EventArgs e)
		{
			string sOldFile = OpenROM.FileName;
			if (OpenROM.ShowDialog(this) != DialogResult.OK)
				return;
			// A refused file leaves the open ROM's path in place.
			if (!LoadROM(OpenROM.FileName))
			{
				MessageBox.Show(this, MainStatus.Text, "Open ROM", MessageBoxButtons.OK, MessageBoxIcon.Error);
				OpenROM.FileName = sOldFile;
			}
		}

		/// <summary>
		/// Reads the image and sets its type from the internal HiROM header: region 1 with version
		/// 0 or 1 gives type 0 or 1, region 0 version 0 gives type 2. Anything else, or an image
		/// under 4 MiB, is refused with a status message.
		/// </summary>
		public bool LoadROM(string sFile)
		{
			byte[] nFile = File.ReadAllBytes(sFile);
			int nType = -1;
			if (nFile.Length >= 0x400000)
			{
				byte nRegion = nFile[0xFFD9], nVersion = nFile[0xFFDB];
				if (nRegion == 1 && nVersion < 2)
					nType = nVersion;
				else if (nRegion == 0 && nVersion == 0)
					nType = (int)Rom.JPN10;
			}
			if (nType < 0)
			{
				PostMainStatus("Not a supported 4 MiB ROM image: " + Path.GetFileName(sFile));
				return false;
			}

			RomData = nFile;
			OpenROM.FileName = sFile;
			GlobalShared.WorkingData = (byte[])nFile.Clone();
			GlobalShared.nRomType = (byte)nType;
			LoadRecords();
			MusicForm.InitForm();
			// Resets the names and fills every list that shows them.
			MapForm.OnDefaultNames(null, EventArgs.Empty);
			StrForm.InitForm();
			// Posted before the settings load, so that its error stays in view.
			PostMainStatus("Opened " + Path.GetFileName(sFile) + " (" + ((Rom)nType).ToString() + ")");
			MSForm.InitForm();
			foreach (IFluxPlugin Plugin in Plugins)
				Plugin.GetRecords();

			mnuSave.Enabled = true;
			mnuWindow.Enabled = true;
			nOpenTime = DateTime.Now.Ticks;
			return true;
		}

		/// <summary>
		/// Fills every GlobalState.SaveRec slot from the image: records behind 3-byte pointer
		/// tables, the two per-location containers, and the string groups that StrForm.InitForm
		/// points at their tables.
		/// </summary>
		private void LoadRecords()
		{
			List<SaveRecord[]> Rec = GlobalState.SaveRec;
			GlobalState.GetSimpleRec(Rec[(int)RecType.OWMap] = new SaveRecord[8], 0x3000, RomAddr.OWMap, false);
			GlobalState.GetSimpleRec(Rec[(int)RecType.LocMap] = new SaveRecord[256], 24582, RomAddr.LocMap, false);
			GlobalState.GetSimpleRec(Rec[(int)RecType.OWExit] = new SaveRecord[8], 0xC00, RomAddr.OWExit, false);
			GlobalState.GetSimpleRec(Rec[(int)RecType.OWMTD] = new SaveRecord[8], 0xC00, RomAddr.OWMTD, false);
			GlobalState.GetSimpleRec(Rec[(int)RecType.LocTileAsmL12] = new SaveRecord[64], 4096, RomAddr.LocTileAsmL12, false);
			GlobalState.GetSimpleRec(Rec[(int)RecType.OWTileAsmL12] = new SaveRecord[8], 4096, RomAddr.OWTileAsmL12, false);
			GlobalState.GetSimpleRec(Rec[(int)RecType.LocTileAsmL3] = new SaveRecord[23], 2048, RomAddr.LocTileAsmL3, false);
			GlobalState.GetSimpleRec(Rec[(int)RecType.OWTileAsmL3] = new SaveRecord[8], 2048, RomAddr.OWTileAsmL3, false);
			GlobalState.GetSimpleRec(Rec[(int)RecType.OWTileProps] = new SaveRecord[8], 512, RomAddr.OWTileProps, false);

			Rec[(int)RecType.OWEvent] = new SaveRecord[8];
			for (ushort i = 0; i < 8; i++)
				GetEventRec(Rec[(int)RecType.OWEvent], i, new OESaveRecord(this), RomAddr.OWEvent);
			Rec[(int)RecType.LocEvent] = new SaveRecord[513];
			for (ushort i = 0; i < 513; i++)
				GetEventRec(Rec[(int)RecType.LocEvent], i, new LESaveRecord(this), RomAddr.LocEvent);

			// 7-byte exits and 4-byte chests, up to 128 of each per location.
			Rec[(int)RecType.LocExits] = new SaveRecord[] { GetLocalRec(128 * 7, RomAddr.LocExit) };
			Rec[(int)RecType.Treasure] = new SaveRecord[] { GetLocalRec(128 * 4, RomAddr.Treasure) };

			Rec[(int)RecType.Strings] = new SaveRecord[(int)StrRecType.Count];
			for (byte i = 0; i < (byte)StrRecType.Count; i++)
				Rec[(int)RecType.Strings][i] = new StrSaveRecord();
			Rec[(int)RecType.Substrings] = new SaveRecord[0];
			Rec[(int)RecType.CustomData] = new SaveRecord[0];
		}

		private void GetEventRec(SaveRecord[] RecArray, ushort nID, OESaveRecord EventRec, RomAddr nBaseAddr)
		{
			EventRec.nID = nID;
			EventRec.nMaxSize = 0x2000;
			EventRec.bCompressed = true;
			EventRec.Pointer = new PointerRecord[] { new PointerRecord(GlobalShared.GetRomAddr(nBaseAddr) + nID * 3) };
			EventRec.Get();
			RecArray[nID] = EventRec;
		}

		private SaveRecord GetLocalRec(uint nMaxSize, RomAddr nBaseAddr)
		{
			SaveRecord LocalRec = new SaveRecord();
			LocalRec.nMaxSize = nMaxSize;
			LocalRec.LocalRec = new SaveRecord[512];
			LocalRec.Pointer = new PointerRecord[] { new PointerRecord(GlobalShared.GetRomAddr(nBaseAddr)) };
			LocalRec.Get();
			return LocalRec;
		}

		/// <summary>
		/// Puts the current location and overworld names into every list that shows them. The
		/// destination lists get their entries replaced in place, so their panels write nothing
		/// back; the location and overworld lists choose their entry again, which reloads the
		/// open maps from the image.
		/// </summary>
		public void FillNameLists()
		{
			SetNames(ExForm.DestCombo, GlobalShared.sLocation, false);
			SetNames(OWExForm.DestCombo, GlobalShared.sLocation, false);
			SetNames(GlobalState.LocPropForm.LocationCombo, GlobalShared.sLocation, true);
			SetNames(OWPropForm.OverworldCombo, GlobalShared.sOverworld, true);
		}

		private static void SetNames(ComboBox List, string[] sNames, bool bReselect)
		{
			int nSel = List.SelectedIndex;
			if (bReselect || List.Items.Count == 0)
			{
				List.Items.Clear();
				List.Items.AddRange(sNames);
				List.SelectedIndex = nSel;
			}
			else
				for (int i = 0; i < sNames.Length; i++)
					List.Items[i] = sNames[i];
		}

		private void OnSaveROM(object sender, EventArgs e)
		{
			SaveROM();
		}

		/// <summary>
		/// Saves every modified record, the built-in ones and the plugins', then writes the image.
		/// </summary>
		public void SaveROM()
		{
			List<SaveRecord[]> RecLists = new List<SaveRecord[]>(GlobalState.SaveRec);
			foreach (IFluxPlugin Plugin in Plugins)
				if (Plugin.RecList != null)
					RecLists.AddRange(Plugin.RecList);
			PostMainStatus("Saving records");
			foreach (SaveRecord[] RecArray in RecLists)
				foreach (SaveRecord Rec in RecArray)
					if (Rec != null && Rec.bModified)
					{
						Rec.RecSave();
						Rec.bModified = false;
					}
			File.WriteAllBytes(OpenROM.FileName, GlobalShared.WorkingData);
			PostMainStatus("Saved " + Path.GetFileName(OpenROM.FileName));
		}

		public void OnLocationWin(object sender, EventArgs e)
		{
			LocationForm LocForm = new LocationForm(this);
			LocForm.nLocation = (ushort)Math.Max(0, GlobalState.LocPropForm.LocationCombo.SelectedIndex);
			ShowMapForm(LocForm, new DockContent[] { GlobalState.LocPropForm, MapPropForm, MusicForm,
				GlobalState.L12TilesForm, GlobalState.L3TilesForm });
			GlobalState.LocPropForm.ActiveMap = LocForm;
			// The panel loads the location it shows; before the first window it shows none.
			LocForm.bNoUpdate = true;
			GlobalState.LocPropForm.LocationCombo.SelectedIndex = LocForm.nLocation;
			LocForm.bNoUpdate = false;
			GlobalState.LocPropForm.OnChangeLocation(null, EventArgs.Empty);
		}

		public void OnOverworldWin(object sender, EventArgs e)
		{
			// OnChangeOverworld reads the selected overworld's record, so an empty selection
			// (nothing chosen since Open ROM) starts at overworld 0.
			if (OWPropForm.OverworldCombo.SelectedIndex < 0)
				OWPropForm.OverworldCombo.SelectedIndex = 0;
			OverworldForm OWForm = new OverworldForm(this);
			OWForm.nLocation = (ushort)OWPropForm.OverworldCombo.SelectedIndex;
			ShowMapForm(OWForm, new DockContent[] { OWPropForm, GlobalState.L12TilesForm });
			OWPropForm.ActiveMap = OWForm;
			OWPropForm.OnChangeOverworld(null, EventArgs.Empty);
		}

		// The new window takes focus with bNoUpdate set, so its empty state is not pushed into the
		// panels; the caller then loads it through the panel.
		private void ShowMapForm(MapForm Map, DockContent[] Panels)
		{
			nOpenTime = DateTime.Now.Ticks;
			foreach (DockContent Panel in Panels)
				Panel.Show(DockMan);
			Map.bNoUpdate = true;
			Map.Show(DockMan, DockState.Document);
			Map.bNoUpdate = false;
		}

		public void OnExitsWin(object sender, EventArgs e)
		{
			ExForm.Show(DockMan);
		}

		public void OnTreasure(object sender, EventArgs e)
		{
			ChestForm.Show(DockMan);
			// Shown the first time, the data-bound item list selects its first entry: reload the chest.
			if (GlobalState.LocPropForm.ActiveMap != null)
				ChestForm.LocationFocusEnter(GlobalState.LocPropForm.ActiveMap);
		}

		public void OnTilePropsWin(object sender, EventArgs e)
		{
			TPropForm.Show(DockMan);
		}

		public void OnOWExitsWin(object sender, EventArgs e)
		{
			OWExForm.Show(DockMan);
		}

		public void OnMusicTransWin(object sender, EventArgs e)
		{
			MusicTransForm.Show(DockMan);
		}

		public void OnOWTilePropsWin(object sender, EventArgs e)
		{
			OWTPropForm.Show(DockMan);
		}

		public void EditLocEvents(ushort nEvent, LocationForm Map)
		{
			LocEventEditorForm LEForm = new LocEventEditorForm(this);
			LEForm.DecodeEvents(nEvent, Map);
			nOpenTime = DateTime.Now.Ticks;
			LEForm.Show(DockMan, DockState.Document);
		}

		public void EditOWEvents(ushort nEvent)
		{
			OWEventEditorForm OWEForm = new OWEventEditorForm(this);
			OWEForm.DecodeEvents(nEvent);
			nOpenTime = DateTime.Now.Ticks;
			OWEForm.Show(DockMan, DockState.Document);
		}

		private void OnShowPanel(object sender, EventArgs e)
		{
			((DockContent)((MenuItem)sender).Tag).Show(DockMan);
		}

		private void OnZoom(object sender, EventArgs e)
		{
			foreach (MenuItem Item in mnuZoom.MenuItems)
				Item.Checked = Item == sender;
			GlobalShared.nZoomFactor = (int)((MenuItem)sender).Tag;
			foreach (Form Child in MdiChildren)
				if (Child is MapForm)
					((MapForm)Child).OnUpdateZoom();
			TilesForm[] Tiles = { GlobalState.L12TilesForm, GlobalState.L3TilesForm, L12SubtilesForm, L3SubtilesForm };
			foreach (TilesForm Tile in Tiles)
				Tile.OnUpdateZoom();
		}

		/// <summary>
		/// Loads every public IFluxPlugin class from the assemblies in the Plugins folder beside
		/// the program, posts its name and schema, runs Init and adds its menu.
		/// </summary>
		private void LoadPlugins()
		{
			string sDir = Path.Combine(Path.GetDirectoryName(typeof(MDIForm).Assembly.Location), "Plugins");
			if (!Directory.Exists(sDir))
				return;
			foreach (string sFile in Directory.GetFiles(sDir, "*.dll"))
				foreach (Type PlugType in Assembly.LoadFrom(sFile).GetExportedTypes())
				{
					if (PlugType.IsAbstract || !typeof(IFluxPlugin).IsAssignableFrom(PlugType))
						continue;
					IFluxPlugin Plugin = (IFluxPlugin)Activator.CreateInstance(PlugType);
					PostMainStatus(Plugin.sPlugName + " schema " + Plugin.nFluxSchema + "." + Plugin.nFluxVersion +
						" (reads " + Plugin.nFluxMinSchema + "." + Plugin.nFluxMinVersion + ")");
					Plugin.Init();
					if (Plugin.PlugMenu != null)
						MainMenu1.MenuItems.Add(MainMenu1.MenuItems.Count - 1, Plugin.PlugMenu);
					Plugins.Add(Plugin);
				}
		}

		private void OnClose(object sender, FormClosedEventArgs e)
		{
			foreach (IFluxPlugin Plugin in Plugins)
				Plugin.Close();
		}

		private void OnExit(object sender, EventArgs e)
		{
			Close();
		}

		private void OnAck(object sender, EventArgs e)
		{
			new Ack().ShowDialog(this);
		}
	}
}
