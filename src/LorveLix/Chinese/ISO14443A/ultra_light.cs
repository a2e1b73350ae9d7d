/*
 * A form that reads and writes one page of an Ultralight card. Read and Write, or the F10 and F11
 * keys, first read the card's ID and type into the result box. Only when a card answers do they go
 * on to the page operation. The operation's outcome is appended below the ID and a sound is
 * played. All visible texts come from UIInfo, which must be loaded for "ultra_light" before
 * InitializationControlsName reads them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LorveLix.Chinese.Barcode2D;
using CeReader;

namespace LorveLix.Chinese.ISO14443A
{
	/// <summary>
	/// Ultralight 卡的页读写
	/// </summary>
	public class ultra_light : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblPage;
		private System.Windows.Forms.ComboBox comboBoxPage;
		private System.Windows.Forms.Button btnRead;
		private System.Windows.Forms.Label lblcontent;
		private System.Windows.Forms.TextBox textBoxInput;
		private System.Windows.Forms.Button btnWrite;
		private System.Windows.Forms.TextBox textBoxRes;
		private System.Windows.Forms.StatusBar statusBar1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Reads texts from UIInfo's shared table; it holds no texts of its own.
		/// </summary>
		private UIInfo.ControlName controlName = new UIInfo.ControlName();//定义显示信息类对象
		public ultra_light()
		{
			InitializeComponent();

			// Loading must come before InitializationControlsName, or its lookups throw for
			// missing keys.
			UIInfo.GetControlName("RFID_HF_14443A", "ultra_light");//填充UI信息
			InitializationControlsName();//初始化Form中控件显示名称

			// Items are added in order, so SelectedIndex equals the page number. For example,
			// index 4 is page 4, which is the preselected page.
			for (int i = 0; i < 16; i++)
			{
				comboBoxPage.Items.Add(i);
			}
			comboBoxPage.SelectedIndex = 4;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			this.lblPage = new System.Windows.Forms.Label();
			this.comboBoxPage = new System.Windows.Forms.ComboBox();
			this.btnRead = new System.Windows.Forms.Button();
			this.lblcontent = new System.Windows.Forms.Label();
			this.textBoxInput = new System.Windows.Forms.TextBox();
			this.btnWrite = new System.Windows.Forms.Button();
			this.textBoxRes = new System.Windows.Forms.TextBox();
			this.statusBar1 = new System.Windows.Forms.StatusBar();
			this.SuspendLayout();
			// 
			// lblPage
			// 
			this.lblPage.Location = new System.Drawing.Point(1, 4);
			this.lblPage.Name = "lblPage";
			this.lblPage.Size = new System.Drawing.Size(50, 20);
			this.lblPage.Text = "Page";
			// 
			// comboBoxPage
			// 
			this.comboBoxPage.Location = new System.Drawing.Point(60, 1);
			this.comboBoxPage.Name = "comboBoxPage";
			this.comboBoxPage.Size = new System.Drawing.Size(56, 23);
			this.comboBoxPage.TabIndex = 1;
			// 
			// btnRead
			// 
			this.btnRead.Location = new System.Drawing.Point(182, 1);
			this.btnRead.Name = "btnRead";
			this.btnRead.Size = new System.Drawing.Size(56, 26);
			this.btnRead.TabIndex = 2;
			this.btnRead.Text = "Read";
			this.btnRead.Click += new System.EventHandler(this.btnRead_Click);
			// 
			// lblcontent
			// 
			this.lblcontent.Location = new System.Drawing.Point(1, 34);
			this.lblcontent.Name = "lblcontent";
			this.lblcontent.Size = new System.Drawing.Size(237, 20);
			this.lblcontent.Text = "Please input 8 hex digits.";
			// 
			// textBoxInput
			// 
			this.textBoxInput.Location = new System.Drawing.Point(3, 57);
			this.textBoxInput.Name = "textBoxInput";
			this.textBoxInput.Size = new System.Drawing.Size(173, 23);
			this.textBoxInput.TabIndex = 3;
			this.textBoxInput.Text = "00000000";
			// 
			// btnWrite
			// 
			this.btnWrite.Location = new System.Drawing.Point(182, 55);
			this.btnWrite.Name = "btnWrite";
			this.btnWrite.Size = new System.Drawing.Size(56, 26);
			this.btnWrite.TabIndex = 4;
			this.btnWrite.Text = "Write";
			this.btnWrite.Click += new System.EventHandler(this.btnWrite_Click);
			// 
			// textBoxRes
			// 
			this.textBoxRes.Location = new System.Drawing.Point(1, 86);
			this.textBoxRes.Multiline = true;
			this.textBoxRes.Name = "textBoxRes";
			this.textBoxRes.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textBoxRes.Size = new System.Drawing.Size(236, 158);
			this.textBoxRes.TabIndex = 5;
			// 
			// statusBar1
			// 
			this.statusBar1.Location = new System.Drawing.Point(0, 246);
			this.statusBar1.Name = "statusBar1";
			this.statusBar1.Size = new System.Drawing.Size(238, 24);
			this.statusBar1.Text = "F10--Read                    F11--Write";
			// 
			// ultra_light
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.ClientSize = new System.Drawing.Size(238, 270);
			this.Controls.Add(this.statusBar1);
			this.Controls.Add(this.textBoxRes);
			this.Controls.Add(this.btnWrite);
			this.Controls.Add(this.textBoxInput);
			this.Controls.Add(this.lblcontent);
			this.Controls.Add(this.btnRead);
			this.Controls.Add(this.comboBoxPage);
			this.Controls.Add(this.lblPage);
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ultra_light";
			this.Text = "Ultralight Demo";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ultra_light_KeyDown);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// 读卡号和类型，成功则写入result框
		/// </summary>
		private bool showTagID()
		{
			// Passed by ref so the call can hand back an array of another length. The display
			// below uses sTagID.Length rather than a fixed size.
			byte[] sTagID = new byte[1];
			RFID_14443A.tagType tagTypes = RFID_14443A.tagType.Unknow;
			if (!RFID_14443A.GetTagID(ref sTagID, ref tagTypes))
			{
				textBoxRes.Text = controlName["MSG_3", "ultra_light"];
				return false;
			}
			// BitConverter gives text such as "04-6B-21", and removing the dashes turns it into
			// "046B21".
			textBoxRes.Text = controlName["MSG_4", "ultra_light"] + BitConverter.ToString(sTagID, 0, sTagID.Length).Replace("-", "");
			textBoxRes.Text += "\r\n" + controlName["MSG_5", "ultra_light"] + tagTypes.ToString();
			return true;
		}

		private void btnRead_Click(object sender, System.EventArgs e)
		{
			// With no card, the failure message stays in the result box, and no read is tried and
			// no sound plays.
			if (!showTagID())
			{
				return;
			}

			byte[] data = new byte[4];
			if (RFID_14443A.readUltData(comboBoxPage.SelectedIndex, ref data))
			{
				textBoxRes.Text += "\r\n" + controlName["MSG_6", "ultra_light"] + comboBoxPage.SelectedIndex + ": " + BitConverter.ToString(data, 0, data.Length).Replace("-", "");
			}
			else
			{
				textBoxRes.Text += "\r\n" + controlName["MSG_7", "ultra_light"];
			}
			// The sound plays whether or not the page read succeeded, provided a card answered.
			CommonClass.PlaySound();
		}

		private void btnWrite_Click(object sender, System.EventArgs e)
		{
			// Input is checked before the card is touched. Empty or whitespace-only text gives
			// MSG_1, and any non-hex character gives MSG_2; both cases return without reading the
			// ID.
			string strInput = textBoxInput.Text.Trim();
			if (string.IsNullOrEmpty(strInput))
			{
				MessageBox.Show(controlName["MSG_1", "ultra_light"]);
				return;
			}
			if (!CLR_Regex.isHex(strInput))
			{
				MessageBox.Show(controlName["MSG_2", "ultra_light"]);
				return;
			}
			if (!showTagID())
			{
				return;
			}

			byte[] data;
			RFID_14443A.getUltData(strInput, out data);
			if (RFID_14443A.data_ul_write(comboBoxPage.SelectedIndex, data))
			{
				// On success, the bytes that getUltData produced from the input are shown,
				// dash-free, after the page number.
				textBoxRes.Text += "\r\n" + controlName["MSG_6", "ultra_light"] + comboBoxPage.SelectedIndex + controlName["MSG_8", "ultra_light"] + BitConverter.ToString(data, 0, data.Length).Replace("-", "");
			}
			else
			{
				textBoxRes.Text += "\r\n" + controlName["MSG_9", "ultra_light"];
			}
			CommonClass.PlaySound();
		}

		/// <summary>
		/// KeyPreview is set in InitializeComponent, so the form sees F10/F11 even while a text box
		/// has focus.
		/// </summary>
		private void ultra_light_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.F10)
			{
				// The handlers ignore sender and args, so passing null is fine here.
				btnRead_Click(null, null);
			}
			else if (e.KeyCode == Keys.F11)
			{
				btnWrite_Click(null, null);
			}
		}

		/// <summary>
		/// 初始化Form中控件显示名称
		/// </summary>
		public void InitializationControlsName()
		{
			// All lookups use the "ultra_light" form name, the one loaded in the constructor.
			this.Text = controlName["FormText", "ultra_light"];
			lblPage.Text = controlName["lblPage", "ultra_light"];
			btnRead.Text = controlName["btnRead", "ultra_light"];
			lblcontent.Text = controlName["lblcontent", "ultra_light"];
			btnWrite.Text = controlName["btnWrite", "ultra_light"];
			statusBar1.Text = controlName["statusBar1", "ultra_light"];
		}
	}
}
