/*
 * Main window of the ISO14443A reader tool. When the form loads, it sets the localized captions,
 * opens the reader module and shows the module's hardware version. When the form closes, it frees
 * the module. The Test, Mifare One, Ultralight and Desfire buttons each open their own form as a
 * modal dialog and dispose it afterwards. Help opens a window that does not block this one.
 * Because the module is reached only through static CeReader.RFID_14443A calls, InitModule in Load
 * and freeModule in Closed mark the span in which the card forms can use it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO.Ports;
using LorveLix.Chinese.Barcode2D;

namespace LorveLix.Chinese.ISO14443A
{
	public class ISO14443AMain : System.Windows.Forms.Form
	{
		private const int TestCard = 0;
		private const int S50Help=1;
		private const int S70Help=2;
		private const int UltHelp=3;
		private System.Windows.Forms.Button buttonTest;
		private System.Windows.Forms.Button buttonHelp;
		private System.Windows.Forms.Button buttonM1;
		private System.Windows.Forms.Button buttonUlt;
		private System.Windows.Forms.Label lblRFID;
		private System.Windows.Forms.Label lblFrequency;
		private System.Windows.Forms.Label lblTag;
		private System.Windows.Forms.Label lblMifare_1;
		private System.Windows.Forms.Label lblMifare_2;
		private System.Windows.Forms.Label lblUltraLight;
		private System.Windows.Forms.Label lblHardwareVersion;
		private System.Windows.Forms.Label lblVersion;
		private System.Windows.Forms.Label lblDesfire;
		private System.Windows.Forms.Button btnDesfire;

		/// <summary>
		/// Looked up by control name and form name to supply caption text in
		/// InitializationControlsName.
		/// </summary>
		UIInfo.ControlName controlName=new UIInfo.ControlName();

		private System.ComponentModel.IContainer components = null;


		public ISO14443AMain()
		{
			InitializeComponent();
			// Stores the product type in CommonClass.systemVersion; the constructor taking an
			// image skips this step.
			LorveLix.Chinese.Barcode2D.CommonClass.GetSystemVersion ();
		}

		/// <summary>
		/// Builds the same controls but does not use pic and does not read the system version.
		/// </summary>
		public ISO14443AMain(Image pic)
		{
			InitializeComponent();
		}
        private void MainForm_Closed(object sender, EventArgs e)
		{
			// Releases the reader module opened in ISO14443AMain_Load.
			CeReader.RFID_14443A.freeModule ();
			GC.Collect ();
		}

		private void ISO14443AMain_Load(object sender, System.EventArgs e)
		{
			// Called before InitializationControlsName, which reads this form's captions through
			// controlName.
			UIInfo.GetControlName("RFID_HF_14443A","ISO14443AMain");
			InitializationControlsName();

			// On failure only a message is shown: lblVersion stays empty and the buttons remain
			// enabled.
			if (!CeReader.RFID_14443A.InitModule ())
			{
				MessageBox.Show ("Open the serial failure!");
			}
			else
			{
				lblVersion.Text = CeReader.RFID_14443A.GetHardware_version ();
			}            
		}

		private void buttonTest_Click(object sender, System.EventArgs e)
		{
			TestCardForm TestCard = new TestCardForm ();
			// ShowDialog blocks until the card form closes. The Dispose call that follows is
			// needed because a form shown as a dialog is not disposed when it closes.
			TestCard.ShowDialog ();
			TestCard.Dispose ();
		}

		private void buttonM1_Click(object sender, System.EventArgs e)
		{
			Mifare_One m =  new Mifare_One ();
			m.ShowDialog ();		
			m.Dispose ();
		}

		private void buttonHelp_Click(object sender, System.EventArgs e)
		{
			HelpForm frmHelp = new HelpForm ();
			// Not modal and not disposed here, so each click opens another help window.
			frmHelp.Show ();	
		}

		private void buttonUlt_Click(object sender, System.EventArgs e)
		{
			ultra_light ULT = new ultra_light ();
			ULT.ShowDialog ();		
			ULT.Dispose ();
		}

		private void lblVersion_ParentChanged(object sender, EventArgs e)
		{
		
		}

		public void InitializationControlsName()
		{            
			this.Text=controlName["FormText","ISO14443AMain"];            
			lblRFID.Text=controlName["lblRFID","ISO14443AMain"];
			lblFrequency.Text = controlName["lblFrequency","ISO14443AMain"];
			lblHardwareVersion.Text = controlName["lblHardwareVersion","ISO14443AMain"];
			lblTag.Text = controlName["lblTag","ISO14443AMain"];
			buttonTest.Text=controlName["buttonTest","ISO14443AMain"];
			buttonHelp.Text=controlName["buttonHelp","ISO14443AMain"];

			// For Chinese captions, lblVersion moves left from its designer position (110,61) to
			// (92,61).
			if(UIInfo.languageType==UIInfo.LanguageType.CN)
			{
				lblVersion.Location=new System.Drawing.Point(92,61);
			}
		}

		private void lblDesfire_ParentChanged(object sender, EventArgs e)
		{
		
		}

		private void btnDesfire_Click(object sender, EventArgs e)
		{
			Mifare_Desfire Desfire = new Mifare_Desfire();
			Desfire.ShowDialog ();		
			Desfire.Dispose ();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates the controls, lays them out on a 238x270 client area and wires Load and Closed
		/// to the handlers above.
		/// </summary>
		private void InitializeComponent()
		{
			this.buttonTest = new System.Windows.Forms.Button();
			this.buttonHelp = new System.Windows.Forms.Button();
			this.buttonM1 = new System.Windows.Forms.Button();
			this.buttonUlt = new System.Windows.Forms.Button();
			this.lblRFID = new System.Windows.Forms.Label();
			this.lblFrequency = new System.Windows.Forms.Label();
			this.lblTag = new System.Windows.Forms.Label();
			this.lblMifare_1 = new System.Windows.Forms.Label();
			this.lblMifare_2 = new System.Windows.Forms.Label();
			this.lblUltraLight = new System.Windows.Forms.Label();
			this.lblHardwareVersion = new System.Windows.Forms.Label();
			this.lblVersion = new System.Windows.Forms.Label();
			this.lblDesfire = new System.Windows.Forms.Label();
			this.btnDesfire = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// buttonTest
			// 
			this.buttonTest.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.buttonTest.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
			this.buttonTest.Location = new System.Drawing.Point(15, 180);
			this.buttonTest.Name = "buttonTest";
			this.buttonTest.Size = new System.Drawing.Size(52, 20);
			this.buttonTest.TabIndex = 17;
			this.buttonTest.Text = "Test";
			this.buttonTest.Click += new System.EventHandler(this.buttonTest_Click);
			// 
			// buttonHelp
			// 
			this.buttonHelp.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.buttonHelp.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
			this.buttonHelp.Location = new System.Drawing.Point(15, 202);
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.Size = new System.Drawing.Size(52, 20);
			this.buttonHelp.TabIndex = 18;
			this.buttonHelp.Text = "Help";
			this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
			// 
			// buttonM1
			// 
			this.buttonM1.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.buttonM1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
			this.buttonM1.Location = new System.Drawing.Point(77, 179);
			this.buttonM1.Name = "buttonM1";
			this.buttonM1.Size = new System.Drawing.Size(73, 20);
			this.buttonM1.TabIndex = 19;
			this.buttonM1.Text = "Mifare_one";
			this.buttonM1.Click += new System.EventHandler(this.buttonM1_Click);
			// 
			// buttonUlt
			// 
			this.buttonUlt.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.buttonUlt.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
			this.buttonUlt.Location = new System.Drawing.Point(157, 179);
			this.buttonUlt.Name = "buttonUlt";
			this.buttonUlt.Size = new System.Drawing.Size(61, 20);
			this.buttonUlt.TabIndex = 20;
			this.buttonUlt.Text = "Ultra light";
			this.buttonUlt.Click += new System.EventHandler(this.buttonUlt_Click);
			// 
			// lblRFID
			// 
			this.lblRFID.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.lblRFID.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular);
			this.lblRFID.Location = new System.Drawing.Point(6, 6);
			this.lblRFID.Name = "lblRFID";
			this.lblRFID.Size = new System.Drawing.Size(229, 28);
			this.lblRFID.Text = "Protocol: ISO14443A";
			// 
			// lblFrequency
			// 
			this.lblFrequency.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.lblFrequency.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular);
			this.lblFrequency.Location = new System.Drawing.Point(6, 29);
			this.lblFrequency.Name = "lblFrequency";
			this.lblFrequency.Size = new System.Drawing.Size(229, 28);
			this.lblFrequency.Text = "Frequency: 13.56MHz";
			// 
			// lblTag
			// 
			this.lblTag.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.lblTag.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular);
			this.lblTag.Location = new System.Drawing.Point(6, 83);
			this.lblTag.Name = "lblTag";
			this.lblTag.Size = new System.Drawing.Size(229, 28);
			this.lblTag.Text = "Tags: ";
			// 
			// lblMifare_1
			// 
			this.lblMifare_1.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.lblMifare_1.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
			this.lblMifare_1.Location = new System.Drawing.Point(6, 106);
			this.lblMifare_1.Name = "lblMifare_1";
			this.lblMifare_1.Size = new System.Drawing.Size(148, 20);
			this.lblMifare_1.Text = "Mifare_one(S50)";
			// 
			// lblMifare_2
			// 
			this.lblMifare_2.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.lblMifare_2.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
			this.lblMifare_2.Location = new System.Drawing.Point(6, 128);
			this.lblMifare_2.Name = "lblMifare_2";
			this.lblMifare_2.Size = new System.Drawing.Size(95, 20);
			this.lblMifare_2.Text = "Mifare_one(S70)";
			// 
			// lblUltraLight
			// 
			this.lblUltraLight.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.lblUltraLight.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
			this.lblUltraLight.Location = new System.Drawing.Point(123, 128);
			this.lblUltraLight.Name = "lblUltraLight";
			this.lblUltraLight.Size = new System.Drawing.Size(66, 20);
			this.lblUltraLight.Text = "UltraLight";
			// 
			// lblHardwareVersion
			// 
			this.lblHardwareVersion.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular);
			this.lblHardwareVersion.Location = new System.Drawing.Point(6, 57);
			this.lblHardwareVersion.Name = "lblHardwareVersion";
			this.lblHardwareVersion.Size = new System.Drawing.Size(155, 20);
			this.lblHardwareVersion.Text = "RFID version: ";
			// 
			// lblVersion
			// 
			this.lblVersion.Location = new System.Drawing.Point(110, 61);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size(127, 20);
			this.lblVersion.ParentChanged += new System.EventHandler(this.lblVersion_ParentChanged);
			// 
			// lblDesfire
			// 
			this.lblDesfire.Location = new System.Drawing.Point(124, 105);
			this.lblDesfire.Name = "lblDesfire";
			this.lblDesfire.Size = new System.Drawing.Size(49, 20);
			this.lblDesfire.Text = "Desfire";
			this.lblDesfire.ParentChanged += new System.EventHandler(this.lblDesfire_ParentChanged);
			// 
			// btnDesfire
			// 
			this.btnDesfire.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.btnDesfire.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
			this.btnDesfire.Location = new System.Drawing.Point(77, 203);
			this.btnDesfire.Name = "btnDesfire";
			this.btnDesfire.Size = new System.Drawing.Size(51, 20);
			this.btnDesfire.TabIndex = 22;
			this.btnDesfire.Text = "Desfire";
			this.btnDesfire.Click += new System.EventHandler(this.btnDesfire_Click);
			// 
			// ISO14443AMain
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.ClientSize = new System.Drawing.Size(238, 270);
			this.Controls.Add(this.btnDesfire);
			this.Controls.Add(this.lblDesfire);
			this.Controls.Add(this.lblVersion);
			this.Controls.Add(this.lblHardwareVersion);
			this.Controls.Add(this.lblUltraLight);
			this.Controls.Add(this.lblMifare_2);
			this.Controls.Add(this.lblMifare_1);
			this.Controls.Add(this.lblTag);
			this.Controls.Add(this.lblFrequency);
			this.Controls.Add(this.lblRFID);
			this.Controls.Add(this.buttonUlt);
			this.Controls.Add(this.buttonM1);
			this.Controls.Add(this.buttonHelp);
			this.Controls.Add(this.buttonTest);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ISO14443AMain";
			this.Text = "ISO14443A";
			this.Load += new System.EventHandler(this.ISO14443AMain_Load);
			this.Closed += new System.EventHandler(this.MainForm_Closed);
			this.ResumeLayout(false);
		}
	}
}
