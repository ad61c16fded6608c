/*
 * Builds the window's menus and views, then sends each menu command to the object that carries it
 * out and appends the outcome to the message box. The constructor adds sixteen configuration
 * labels and then creates WinPicPr2, which receives the shared Extern and the views; Load then
 * calls FormCreate before the first UpdateAllSheets. Opening a file and programming go through
 * WinPicPr2, reading uses a new PIC_PRG2, the tools run inside frmResult, firmware updates go
 * through GTP_USB and the PICkit 2 items call the static PICkit_Functions. WinPicPr2 and PIC_PRG2
 * share the same ex, so the data one loads is what the other sees.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace gUSB_Programmer
{
	/// <summary>
	/// The main window: the code, data, configuration and ID views, the configuration words,
	/// the message box and the menus that start every command.
	/// </summary>
	public class frmMain : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components = null;
        internal System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem mnuFile;
        private System.Windows.Forms.ToolStripMenuItem mnuFileOpen;
        private System.Windows.Forms.ToolStripMenuItem mnuDevice;
        private System.Windows.Forms.ToolStripMenuItem mnuDeviceProgram;
        private System.Windows.Forms.ToolStripMenuItem mnuDeviceRead;
        private System.Windows.Forms.ToolStripMenuItem mnuTools;
        private System.Windows.Forms.ToolStripMenuItem mnuToolsHardwareTest;
        private System.Windows.Forms.ToolStripMenuItem mnuToolsDetectPIC16F;
        private System.Windows.Forms.ToolStripMenuItem mnuToolsDetectPIC18F;
        private System.Windows.Forms.ToolStripMenuItem mnuFirmware;
        private System.Windows.Forms.ToolStripMenuItem mnuFirmwarePIC;
        private System.Windows.Forms.ToolStripMenuItem mnuFirmwareAVR;
        private System.Windows.Forms.ToolStripMenuItem mnuFirmwareBODY2;
        private System.Windows.Forms.ToolStripMenuItem mnuFirmwareBOOTSEC;
        private System.Windows.Forms.ToolStripMenuItem mnuFirmwareBOOTPRI;
        private System.Windows.Forms.ToolStripMenuItem mnuPICkit;
        private System.Windows.Forms.ToolStripMenuItem mnuPICkitDetect;
        private System.Windows.Forms.ToolStripMenuItem mnuPICkitVddOff;
        private System.Windows.Forms.ToolStripMenuItem mnuPICkitEnterBootloader;
        private System.Windows.Forms.ToolStripMenuItem mnuPICkitMyEnterBootloader;
        private System.Windows.Forms.TabControl tabMemory;
        private System.Windows.Forms.TabPage tabCode;
        private System.Windows.Forms.TabPage tabData;
        private System.Windows.Forms.TabPage tabConfig;
        private System.Windows.Forms.TabPage tabID;
        internal System.Windows.Forms.RichTextBox richTextCode;
        internal System.Windows.Forms.RichTextBox richTextData;
        private System.Windows.Forms.RichTextBox richTextConfig;
        private System.Windows.Forms.RichTextBox richTextID;
        internal System.Windows.Forms.GroupBox grpSetting;
        internal System.Windows.Forms.Label lblDevice;
        private System.Windows.Forms.Label lblAddress;
        private System.Windows.Forms.Label lblValue;
        internal System.Windows.Forms.RichTextBox richTextMessage;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripProgressBar toolStripProgressBar1;

        /// <summary>
        /// Created by a field initializer, so it exists before the constructor passes it to
        /// WinPicPr2.
        /// </summary>
        internal Extern ex = new Extern();
        private WinPicPr2 winPicPr;
        /// <summary>
        /// Each form creates its own GTP_USB instance.
        /// </summary>
        private GTP_USB usbapi = new GTP_USB();

		public frmMain()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            // UpdateIdAndConfMemDisplay writes configuration location i into
            // grpSetting.Controls[INDEX_OF_LABEL_ADDRESS_MY + i] and
            // Controls[INDEX_OF_LABEL_CONFIG_MY + i], so the eight address labels follow the three
            // labels of the designer, and the eight value labels follow them.
            for (int i = 0; i < 16; i++)
            {
                // The first eight labels form a column at x 12 and the last eight one at x 110,
                // both starting at y 70 and spaced 24 apart; i = 9 gives (110, 94), beside address
                // label 1.
                Label lbl = new Label();
                lbl.AutoSize = true;
                lbl.Location = new System.Drawing.Point(i < 8 ? 12 : 110, 70 + 24 * (i % 8));
                // The labels must be added after InitializeComponent so that the designer's three
                // labels keep the lowest indexes.
                this.grpSetting.Controls.Add(lbl);
            }

            // Created only after all labels exist, so grpSetting already holds its nineteen labels
            // when WinPicPr2 receives it.
            this.winPicPr = new WinPicPr2(this.ex, this.richTextCode, this.richTextData, this.richTextConfig, this.richTextID,
                                          this.grpSetting, this.richTextMessage, this.toolStripProgressBar1);
		}

        private void frmMain_Load(object sender, EventArgs e)
        {
            // FormCreate runs before the first redraw, and the device label is read only after
            // both calls, so it shows the name they leave in PIC_DeviceInfo.
            this.winPicPr.FormCreate();
            this.winPicPr.UpdateAllSheets();
            this.lblDevice.Text = this.ex.PIC_DeviceInfo.sz40DeviceName;
        }

        private void ShowMessage(string text)
        {
            // The line break comes before the text, so every message starts on its own line and
            // the box, empty at start, keeps a blank first line.
            this.richTextMessage.AppendText(Environment.NewLine + " " + text);
        }

        private void mnuFileOpen_Click(object sender, EventArgs e)
        {
            // If the dialog reports false, the buffers and views are left untouched.
            if (this.winPicPr.RunHexOpenDialog())
            {
                LoadHexFile();
            }
        }

        /// <summary>
        /// Loads Config.sz255HexFileName, the file the open dialog chose, and shows the buffers.
        /// A bad file is reported by LoadFileAndProgramPic.
        /// </summary>
        internal void LoadHexFile()
        {
            if (this.winPicPr.LoadFileAndProgramPic(this.ex.Config.sz255HexFileName, false))
            {
                ShowMessage(this.ex.Config.sz255HexFileName + " loaded");
            }
            // The views are redrawn whether or not the load succeeded, so they always show the
            // buffers as they now stand.
            this.winPicPr.UpdateAllSheets();
        }

        private void mnuDeviceProgram_Click(object sender, EventArgs e)
        {
            // The device name appears only on success; a failure gives the fixed text.
            ShowMessage(this.winPicPr.ProgramPic() ? this.ex.PIC_DeviceInfo.sz40DeviceName + " programmed" : "Programming failed");
        }

        private unsafe void mnuDeviceRead_Click(object sender, EventArgs e)
        {
            // Each read uses a new PIC_PRG2 over the shared ex, so what it reads lands in the
            // buffers that UpdateAllSheets then shows.
            PIC_PRG2 prg = new PIC_PRG2(this.ex, this.toolStripProgressBar1);
            ShowMessage(prg.PIC_PRG_ReadAll(false, null) ? this.ex.PIC_DeviceInfo.sz40DeviceName + " read" : "Reading failed");
            this.winPicPr.UpdateAllSheets();
        }

        /// <summary>
        /// frmResult runs its job when it is shown; its text is kept here once it is closed.
        /// </summary>
        private void RunResult(string job, string parameter)
        {
            using (frmResult frm = new frmResult(job, parameter))
            {
                // ShowDialog blocks until the dialog closes; its text is copied inside the using
                // block, while the form is not yet disposed.
                frm.ShowDialog(this);
                // Unlike ShowMessage, no space is inserted before the text.
                this.richTextMessage.AppendText(Environment.NewLine + frm.txtMessage.Text);
            }
        }

        private void mnuToolsHardwareTest_Click(object sender, EventArgs e)
        {
            RunResult("Hardware Test", "");
        }

        private void mnuToolsDetectPIC16F_Click(object sender, EventArgs e)
        {
            // The parameter keeps its leading space and is passed to frmResult unchanged.
            RunResult("Detect Device", " PIC16F");
        }

        private void mnuToolsDetectPIC18F_Click(object sender, EventArgs e)
        {
            RunResult("Detect Device", " PIC18F");
        }

        private void mnuFirmwarePIC_Click(object sender, EventArgs e)
        {
            // GTP_USB receives the progress bar and the message box and reports into them itself,
            // so this handler writes nothing.
            this.usbapi.updateFirmware("PIC", this.toolStripProgressBar1, this.richTextMessage);
        }

        private void mnuFirmwareAVR_Click(object sender, EventArgs e)
        {
            this.usbapi.updateFirmware("AVR", this.toolStripProgressBar1, this.richTextMessage);
        }

        private void mnuFirmwareBODY2_Click(object sender, EventArgs e)
        {
            // BODY2 uses its own GTP_USB method but is passed the same "PIC" as the plain PIC body
            // update.
            this.usbapi.updateFirmwareBODY2("PIC", this.toolStripProgressBar1, this.richTextMessage);
        }

        private void mnuFirmwareBOOTSEC_Click(object sender, EventArgs e)
        {
            this.usbapi.updateFirmwareBOOT("SEC", this.toolStripProgressBar1, this.richTextMessage);
        }

        private void mnuFirmwareBOOTPRI_Click(object sender, EventArgs e)
        {
            this.usbapi.updateFirmwareBOOT("PRI", this.toolStripProgressBar1, this.richTextMessage);
        }

        private void mnuPICkitDetect_Click(object sender, EventArgs e)
        {
            // Detection runs first; the own-version query, the firmware version and the unit ID
            // are read after it in that order, and result is printed by its enum name, such as
            // found.
            PICkit_Constants.PICkit2USB result = PICkit_Functions.DetectPICkit2Device(0, true);
            PICkit_Functions.MyFirmwareVersion = PICkit_Functions.GetMyVersion();
            ShowMessage("PICkit 2: " + result + ", firmware " + PICkit_Functions.FirmwareVersion
                        + ", own firmware " + PICkit_Functions.MyFirmwareVersion + ", unit " + PICkit_Functions.GetSerialUnitID());
        }

        private void mnuPICkitVddOff_Click(object sender, EventArgs e)
        {
            // VddOff returns a bool, and its outcome is reported either way.
            ShowMessage(PICkit_Functions.VddOff() ? "PICkit 2: Vdd off" : "PICkit 2: Vdd off failed");
        }

        private void mnuPICkitEnterBootloader_Click(object sender, EventArgs e)
        {
            ShowMessage(PICkit_Functions.EnterBootloader() ? "PICkit 2: bootloader entered" : "PICkit 2: entering the bootloader failed");
        }

        private void mnuPICkitMyEnterBootloader_Click(object sender, EventArgs e)
        {
            ShowMessage(PICkit_Functions.MyEnterBootloader() ? "PICkit 2: bootloader entered (own firmware)" : "PICkit 2: entering the bootloader failed (own firmware)");
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.mnuFile = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFileOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuDevice = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuDeviceProgram = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuDeviceRead = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuTools = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuToolsHardwareTest = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuToolsDetectPIC16F = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuToolsDetectPIC18F = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFirmware = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFirmwarePIC = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFirmwareAVR = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFirmwareBODY2 = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFirmwareBOOTSEC = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuFirmwareBOOTPRI = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuPICkit = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuPICkitDetect = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuPICkitVddOff = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuPICkitEnterBootloader = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuPICkitMyEnterBootloader = new System.Windows.Forms.ToolStripMenuItem();
            this.tabMemory = new System.Windows.Forms.TabControl();
            this.tabCode = new System.Windows.Forms.TabPage();
            this.richTextCode = new System.Windows.Forms.RichTextBox();
            this.tabData = new System.Windows.Forms.TabPage();
            this.richTextData = new System.Windows.Forms.RichTextBox();
            this.tabConfig = new System.Windows.Forms.TabPage();
            this.richTextConfig = new System.Windows.Forms.RichTextBox();
            this.tabID = new System.Windows.Forms.TabPage();
            this.richTextID = new System.Windows.Forms.RichTextBox();
            this.grpSetting = new System.Windows.Forms.GroupBox();
            this.lblDevice = new System.Windows.Forms.Label();
            this.lblAddress = new System.Windows.Forms.Label();
            this.lblValue = new System.Windows.Forms.Label();
            this.richTextMessage = new System.Windows.Forms.RichTextBox();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripProgressBar1 = new System.Windows.Forms.ToolStripProgressBar();
            this.menuStrip1.SuspendLayout();
            this.tabMemory.SuspendLayout();
            this.tabCode.SuspendLayout();
            this.tabData.SuspendLayout();
            this.tabConfig.SuspendLayout();
            this.tabID.SuspendLayout();
            this.grpSetting.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuFile,
            this.mnuDevice,
            this.mnuTools,
            this.mnuFirmware,
            this.mnuPICkit});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(760, 24);
            this.menuStrip1.TabIndex = 0;
            // 
            // mnuFile
            // 
            this.mnuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuFileOpen});
            this.mnuFile.Name = "mnuFile";
            this.mnuFile.Text = "&File";
            // 
            // mnuFileOpen
            // 
            this.mnuFileOpen.Name = "mnuFileOpen";
            this.mnuFileOpen.Text = "&Open...";
            this.mnuFileOpen.Click += new System.EventHandler(this.mnuFileOpen_Click);
            // 
            // mnuDevice
            // 
            this.mnuDevice.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuDeviceProgram,
            this.mnuDeviceRead});
            this.mnuDevice.Name = "mnuDevice";
            this.mnuDevice.Text = "&Device";
            // 
            // mnuDeviceProgram
            // 
            this.mnuDeviceProgram.Name = "mnuDeviceProgram";
            this.mnuDeviceProgram.Text = "&Program";
            this.mnuDeviceProgram.Click += new System.EventHandler(this.mnuDeviceProgram_Click);
            // 
            // mnuDeviceRead
            // 
            this.mnuDeviceRead.Name = "mnuDeviceRead";
            this.mnuDeviceRead.Text = "&Read";
            this.mnuDeviceRead.Click += new System.EventHandler(this.mnuDeviceRead_Click);
            // 
            // mnuTools
            // 
            this.mnuTools.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuToolsHardwareTest,
            this.mnuToolsDetectPIC16F,
            this.mnuToolsDetectPIC18F});
            this.mnuTools.Name = "mnuTools";
            this.mnuTools.Text = "&Tools";
            // 
            // mnuToolsHardwareTest
            // 
            this.mnuToolsHardwareTest.Name = "mnuToolsHardwareTest";
            this.mnuToolsHardwareTest.Text = "&Hardware Test";
            this.mnuToolsHardwareTest.Click += new System.EventHandler(this.mnuToolsHardwareTest_Click);
            // 
            // mnuToolsDetectPIC16F
            // 
            this.mnuToolsDetectPIC16F.Name = "mnuToolsDetectPIC16F";
            this.mnuToolsDetectPIC16F.Text = "Detect PIC1&6F";
            this.mnuToolsDetectPIC16F.Click += new System.EventHandler(this.mnuToolsDetectPIC16F_Click);
            // 
            // mnuToolsDetectPIC18F
            // 
            this.mnuToolsDetectPIC18F.Name = "mnuToolsDetectPIC18F";
            this.mnuToolsDetectPIC18F.Text = "Detect PIC1&8F";
            this.mnuToolsDetectPIC18F.Click += new System.EventHandler(this.mnuToolsDetectPIC18F_Click);
            // 
            // mnuFirmware
            // 
            this.mnuFirmware.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuFirmwarePIC,
            this.mnuFirmwareAVR,
            this.mnuFirmwareBODY2,
            this.mnuFirmwareBOOTSEC,
            this.mnuFirmwareBOOTPRI});
            this.mnuFirmware.Name = "mnuFirmware";
            this.mnuFirmware.Text = "F&irmware";
            // 
            // mnuFirmwarePIC
            // 
            this.mnuFirmwarePIC.Name = "mnuFirmwarePIC";
            this.mnuFirmwarePIC.Text = "Update &PIC body";
            this.mnuFirmwarePIC.Click += new System.EventHandler(this.mnuFirmwarePIC_Click);
            // 
            // mnuFirmwareAVR
            // 
            this.mnuFirmwareAVR.Name = "mnuFirmwareAVR";
            this.mnuFirmwareAVR.Text = "Update &AVR body";
            this.mnuFirmwareAVR.Click += new System.EventHandler(this.mnuFirmwareAVR_Click);
            // 
            // mnuFirmwareBODY2
            // 
            this.mnuFirmwareBODY2.Name = "mnuFirmwareBODY2";
            this.mnuFirmwareBODY2.Text = "Update PIC body &2";
            this.mnuFirmwareBODY2.Click += new System.EventHandler(this.mnuFirmwareBODY2_Click);
            // 
            // mnuFirmwareBOOTSEC
            // 
            this.mnuFirmwareBOOTSEC.Name = "mnuFirmwareBOOTSEC";
            this.mnuFirmwareBOOTSEC.Text = "Update &secondary bootloader";
            this.mnuFirmwareBOOTSEC.Click += new System.EventHandler(this.mnuFirmwareBOOTSEC_Click);
            // 
            // mnuFirmwareBOOTPRI
            // 
            this.mnuFirmwareBOOTPRI.Name = "mnuFirmwareBOOTPRI";
            this.mnuFirmwareBOOTPRI.Text = "Update p&rimary bootloader";
            this.mnuFirmwareBOOTPRI.Click += new System.EventHandler(this.mnuFirmwareBOOTPRI_Click);
            // 
            // mnuPICkit
            // 
            this.mnuPICkit.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuPICkitDetect,
            this.mnuPICkitVddOff,
            this.mnuPICkitEnterBootloader,
            this.mnuPICkitMyEnterBootloader});
            this.mnuPICkit.Name = "mnuPICkit";
            this.mnuPICkit.Text = "PIC&kit 2";
            // 
            // mnuPICkitDetect
            // 
            this.mnuPICkitDetect.Name = "mnuPICkitDetect";
            this.mnuPICkitDetect.Text = "&Detect";
            this.mnuPICkitDetect.Click += new System.EventHandler(this.mnuPICkitDetect_Click);
            // 
            // mnuPICkitVddOff
            // 
            this.mnuPICkitVddOff.Name = "mnuPICkitVddOff";
            this.mnuPICkitVddOff.Text = "&Vdd Off";
            this.mnuPICkitVddOff.Click += new System.EventHandler(this.mnuPICkitVddOff_Click);
            // 
            // mnuPICkitEnterBootloader
            // 
            this.mnuPICkitEnterBootloader.Name = "mnuPICkitEnterBootloader";
            this.mnuPICkitEnterBootloader.Text = "Enter &Bootloader";
            this.mnuPICkitEnterBootloader.Click += new System.EventHandler(this.mnuPICkitEnterBootloader_Click);
            // 
            // mnuPICkitMyEnterBootloader
            // 
            this.mnuPICkitMyEnterBootloader.Name = "mnuPICkitMyEnterBootloader";
            this.mnuPICkitMyEnterBootloader.Text = "Enter Bootloader (&own firmware)";
            this.mnuPICkitMyEnterBootloader.Click += new System.EventHandler(this.mnuPICkitMyEnterBootloader_Click);
            // 
            // tabMemory
            // 
            this.tabMemory.Controls.Add(this.tabCode);
            this.tabMemory.Controls.Add(this.tabData);
            this.tabMemory.Controls.Add(this.tabConfig);
            this.tabMemory.Controls.Add(this.tabID);
            this.tabMemory.Location = new System.Drawing.Point(12, 30);
            this.tabMemory.Name = "tabMemory";
            this.tabMemory.SelectedIndex = 0;
            this.tabMemory.Size = new System.Drawing.Size(520, 330);
            this.tabMemory.TabIndex = 1;
            // 
            // tabCode
            // 
            this.tabCode.Controls.Add(this.richTextCode);
            this.tabCode.Name = "tabCode";
            this.tabCode.Text = "Code";
            // 
            // richTextCode
            // 
            this.richTextCode.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextCode.Font = new System.Drawing.Font("Courier New", 9F);
            this.richTextCode.Name = "richTextCode";
            this.richTextCode.ReadOnly = true;
            this.richTextCode.WordWrap = false;
            // 
            // tabData
            // 
            this.tabData.Controls.Add(this.richTextData);
            this.tabData.Name = "tabData";
            this.tabData.Text = "Data";
            // 
            // richTextData
            // 
            this.richTextData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextData.Font = new System.Drawing.Font("Courier New", 9F);
            this.richTextData.Name = "richTextData";
            this.richTextData.ReadOnly = true;
            this.richTextData.WordWrap = false;
            // 
            // tabConfig
            // 
            this.tabConfig.Controls.Add(this.richTextConfig);
            this.tabConfig.Name = "tabConfig";
            this.tabConfig.Text = "Config";
            // 
            // richTextConfig
            // 
            this.richTextConfig.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextConfig.Font = new System.Drawing.Font("Courier New", 9F);
            this.richTextConfig.Name = "richTextConfig";
            this.richTextConfig.ReadOnly = true;
            // 
            // tabID
            // 
            this.tabID.Controls.Add(this.richTextID);
            this.tabID.Name = "tabID";
            this.tabID.Text = "ID";
            // 
            // richTextID
            // 
            this.richTextID.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextID.Font = new System.Drawing.Font("Courier New", 9F);
            this.richTextID.Name = "richTextID";
            this.richTextID.ReadOnly = true;
            // 
            // grpSetting
            // 
            this.grpSetting.Controls.Add(this.lblDevice);
            this.grpSetting.Controls.Add(this.lblAddress);
            this.grpSetting.Controls.Add(this.lblValue);
            this.grpSetting.Location = new System.Drawing.Point(540, 30);
            this.grpSetting.Name = "grpSetting";
            this.grpSetting.Size = new System.Drawing.Size(208, 330);
            this.grpSetting.TabIndex = 2;
            this.grpSetting.TabStop = false;
            this.grpSetting.Text = "Configuration";
            // 
            // lblDevice
            // 
            this.lblDevice.AutoSize = true;
            this.lblDevice.Location = new System.Drawing.Point(12, 22);
            this.lblDevice.Name = "lblDevice";
            // 
            // lblAddress
            // 
            this.lblAddress.AutoSize = true;
            this.lblAddress.Location = new System.Drawing.Point(12, 46);
            this.lblAddress.Name = "lblAddress";
            this.lblAddress.Text = "Address";
            // 
            // lblValue
            // 
            this.lblValue.AutoSize = true;
            this.lblValue.Location = new System.Drawing.Point(110, 46);
            this.lblValue.Name = "lblValue";
            this.lblValue.Text = "Value";
            // 
            // richTextMessage
            // 
            this.richTextMessage.Font = new System.Drawing.Font("Courier New", 9F);
            this.richTextMessage.Location = new System.Drawing.Point(12, 368);
            this.richTextMessage.Name = "richTextMessage";
            this.richTextMessage.ReadOnly = true;
            this.richTextMessage.Size = new System.Drawing.Size(736, 120);
            this.richTextMessage.TabIndex = 3;
            this.richTextMessage.Text = "";
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripProgressBar1});
            this.statusStrip1.Location = new System.Drawing.Point(0, 498);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(760, 22);
            this.statusStrip1.TabIndex = 4;
            // 
            // toolStripProgressBar1
            // 
            this.toolStripProgressBar1.Name = "toolStripProgressBar1";
            this.toolStripProgressBar1.Size = new System.Drawing.Size(200, 16);
            // 
            // frmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(760, 520);
            this.Controls.Add(this.tabMemory);
            this.Controls.Add(this.grpSetting);
            this.Controls.Add(this.richTextMessage);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "frmMain";
            this.Text = "gUSB Programmer";
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.tabMemory.ResumeLayout(false);
            this.tabCode.ResumeLayout(false);
            this.tabData.ResumeLayout(false);
            this.tabConfig.ResumeLayout(false);
            this.tabID.ResumeLayout(false);
            this.grpSetting.ResumeLayout(false);
            this.grpSetting.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}


        #endregion

    }
}
