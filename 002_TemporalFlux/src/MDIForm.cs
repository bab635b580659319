/*
 * Main window: an MDI container whose dock panel hosts the map windows and editors as documents
 * and the property panels as docked tool windows. It opens and saves the ROM image and posts
 * status text.
 */
using System;
using System.IO;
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
		private MenuItem mnuHelp;
		private MenuItem mnuAck;
		private System.ComponentModel.IContainer components;

		public MDIForm()
		{
			InitializeComponent();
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
			this.mnuHelp = new System.Windows.Forms.MenuItem();
			this.mnuAck = new System.Windows.Forms.MenuItem();
			((System.ComponentModel.ISupportInitialize)(this.MainStatus)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.CoordStatus)).BeginInit();
			this.SuspendLayout();
			//
			// DockMan
			//
			this.DockMan.Dock = System.Windows.Forms.DockStyle.Fill;
			this.DockMan.DocumentStyle = WeifenLuo.WinFormsUI.Docking.DocumentStyle.DockingMdi;
			this.DockMan.Name = "DockMan";
			this.DockMan.TabIndex = 0;
			this.DockMan.Theme = new DockTheme.PlainTheme();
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
			// mnuHelp
			//
			this.mnuHelp.Index = 1;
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
			((System.ComponentModel.ISupportInitialize)(this.MainStatus)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.CoordStatus)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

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
					nType = 2;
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

			mnuSave.Enabled = true;
			nOpenTime = DateTime.Now.Ticks;
			PostMainStatus("Opened " + Path.GetFileName(sFile) + " (" + ((Rom)nType).ToString() + ")");
			return true;
		}

		private void OnSaveROM(object sender, EventArgs e)
		{
			File.WriteAllBytes(OpenROM.FileName, GlobalShared.WorkingData);
			PostMainStatus("Saved " + Path.GetFileName(OpenROM.FileName));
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
