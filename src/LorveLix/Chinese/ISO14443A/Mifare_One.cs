/*
 * Reads and writes one block of a contactless tag through the RFID_14443A calls. The tag type sets
 * how many sectors the sector list offers. The chosen sector then sets how many blocks the block
 * list offers, so the change handlers rebuild these lists in a chain. Reading and writing share
 * one sequence: get the tag ID and type, check the 12-digit hex key, verify the sector with key A
 * or B, then read or write the block. Each step adds its outcome to the result box, and all shown
 * text comes from controlName by key and form name.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LorveLix.Chinese.Barcode2D;
using CeReader;

namespace LorveLix.Chinese.ISO14443A
{
	/// <summary>
	/// Summary description for Mifare_One.
	/// </summary>
	public class Mifare_One : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblKeyType;
		private System.Windows.Forms.ComboBox comboBoxKey;
		private System.Windows.Forms.Label lblKey;
		private System.Windows.Forms.TextBox textBoxKey;
		private System.Windows.Forms.Label lblTagType;
		private System.Windows.Forms.ComboBox comboBoxTagType;
		private System.Windows.Forms.Label lblSector;
		private System.Windows.Forms.ComboBox comboBoxSector;
		private System.Windows.Forms.Label lblBlock;
		private System.Windows.Forms.ComboBox comboBoxBlock;
		private System.Windows.Forms.Label lblHexadecimal;
		private System.Windows.Forms.Button btnWrite;
		private System.Windows.Forms.Button btnRead;
		private System.Windows.Forms.TextBox textBoxRes;
		private System.Windows.Forms.StatusBar statusBar1;
		private System.Windows.Forms.Label lblcontent;
		private System.Windows.Forms.TextBox textBoxInput;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Indexed by a text key and the form name to get each caption and message this form shows.
		/// </summary>
		private UIInfo.ControlName controlName = new UIInfo.ControlName();//定义显示信息类对象
		public Mifare_One()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Called before any caption or message is read from controlName.
			UIInfo.GetControlName("RFID_HF_14443A", "Mifare_One");//填充UI信息
			InitializationControlsName();//初始化Form中控件显示名称

			// Setting the tag type to S50 raises its change handler, which already fills 16
			// sectors; the initSector(16) below repeats that and leaves sector 1, with four
			// blocks, selected.
			comboBoxTagType.SelectedIndex = 0;
			comboBoxKey.SelectedIndex = 0;
			comboBoxBlock.SelectedIndex = 0;

			initSector(16);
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
			this.lblKeyType = new System.Windows.Forms.Label();
			this.comboBoxKey = new System.Windows.Forms.ComboBox();
			this.lblKey = new System.Windows.Forms.Label();
			this.textBoxKey = new System.Windows.Forms.TextBox();
			this.lblTagType = new System.Windows.Forms.Label();
			this.comboBoxTagType = new System.Windows.Forms.ComboBox();
			this.lblSector = new System.Windows.Forms.Label();
			this.comboBoxSector = new System.Windows.Forms.ComboBox();
			this.lblBlock = new System.Windows.Forms.Label();
			this.comboBoxBlock = new System.Windows.Forms.ComboBox();
			this.lblHexadecimal = new System.Windows.Forms.Label();
			this.btnWrite = new System.Windows.Forms.Button();
			this.btnRead = new System.Windows.Forms.Button();
			this.textBoxRes = new System.Windows.Forms.TextBox();
			this.statusBar1 = new System.Windows.Forms.StatusBar();
			this.lblcontent = new System.Windows.Forms.Label();
			this.textBoxInput = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// lblKeyType
			// 
			this.lblKeyType.Location = new System.Drawing.Point(125, 4);
			this.lblKeyType.Name = "lblKeyType";
			this.lblKeyType.Size = new System.Drawing.Size(71, 16);
			this.lblKeyType.Text = "Key";
			// 
			// comboBoxKey
			// 
			this.comboBoxKey.Items.Add("A");
			this.comboBoxKey.Items.Add("B");
			this.comboBoxKey.Location = new System.Drawing.Point(188, 1);
			this.comboBoxKey.Name = "comboBoxKey";
			this.comboBoxKey.Size = new System.Drawing.Size(49, 23);
			this.comboBoxKey.TabIndex = 1;
			this.comboBoxKey.SelectedIndexChanged += new System.EventHandler(this.comboBoxKey_SelectedIndexChanged);
			// 
			// lblKey
			// 
			this.lblKey.Location = new System.Drawing.Point(0, 30);
			this.lblKey.Name = "lblKey";
			this.lblKey.Size = new System.Drawing.Size(100, 20);
			this.lblKey.Text = "Password";
			// 
			// textBoxKey
			// 
			this.textBoxKey.Location = new System.Drawing.Point(60, 28);
			this.textBoxKey.Name = "textBoxKey";
			this.textBoxKey.Size = new System.Drawing.Size(100, 23);
			this.textBoxKey.TabIndex = 3;
			this.textBoxKey.Text = "FFFFFFFFFFFF";
			// 
			// lblTagType
			// 
			this.lblTagType.Location = new System.Drawing.Point(1, 4);
			this.lblTagType.Name = "lblTagType";
			this.lblTagType.Size = new System.Drawing.Size(72, 21);
			this.lblTagType.Text = "Type";
			// 
			// comboBoxTagType
			// 
			this.comboBoxTagType.Items.Add("S50");
			this.comboBoxTagType.Items.Add("S70");
			this.comboBoxTagType.Location = new System.Drawing.Point(60, 1);
			this.comboBoxTagType.Name = "comboBoxTagType";
			this.comboBoxTagType.Size = new System.Drawing.Size(56, 23);
			this.comboBoxTagType.TabIndex = 5;
			this.comboBoxTagType.SelectedIndexChanged += new System.EventHandler(this.comboBoxTagType_SelectedIndexChanged);
			// 
			// lblSector
			// 
			this.lblSector.Location = new System.Drawing.Point(-2, 57);
			this.lblSector.Name = "lblSector";
			this.lblSector.Size = new System.Drawing.Size(100, 20);
			this.lblSector.Text = "Sector";
			// 
			// comboBoxSector
			// 
			this.comboBoxSector.Location = new System.Drawing.Point(36, 54);
			this.comboBoxSector.Name = "comboBoxSector";
			this.comboBoxSector.Size = new System.Drawing.Size(60, 23);
			this.comboBoxSector.TabIndex = 10;
			this.comboBoxSector.SelectedIndexChanged += new System.EventHandler(this.comboBoxSector_SelectedIndexChanged);
			// 
			// lblBlock
			// 
			this.lblBlock.Location = new System.Drawing.Point(95, 58);
			this.lblBlock.Name = "lblBlock";
			this.lblBlock.Size = new System.Drawing.Size(100, 20);
			this.lblBlock.Text = "Block";
			// 
			// comboBoxBlock
			// 
			this.comboBoxBlock.Items.Add("0");
			this.comboBoxBlock.Items.Add("1");
			this.comboBoxBlock.Items.Add("2");
			this.comboBoxBlock.Location = new System.Drawing.Point(145, 54);
			this.comboBoxBlock.Name = "comboBoxBlock";
			this.comboBoxBlock.Size = new System.Drawing.Size(46, 23);
			this.comboBoxBlock.TabIndex = 12;
			// 
			// lblHexadecimal
			// 
			this.lblHexadecimal.Location = new System.Drawing.Point(161, 30);
			this.lblHexadecimal.Name = "lblHexadecimal";
			this.lblHexadecimal.Size = new System.Drawing.Size(74, 20);
			this.lblHexadecimal.Text = "hex";
			// 
			// btnWrite
			// 
			this.btnWrite.Location = new System.Drawing.Point(182, 105);
			this.btnWrite.Name = "btnWrite";
			this.btnWrite.Size = new System.Drawing.Size(56, 26);
			this.btnWrite.TabIndex = 14;
			this.btnWrite.Text = "Write";
			this.btnWrite.Click += new System.EventHandler(this.btnWrite_Click);
			// 
			// btnRead
			// 
			this.btnRead.Location = new System.Drawing.Point(192, 53);
			this.btnRead.Name = "btnRead";
			this.btnRead.Size = new System.Drawing.Size(43, 26);
			this.btnRead.TabIndex = 15;
			this.btnRead.Text = "Read";
			this.btnRead.Click += new System.EventHandler(this.btnRead_Click);
			// 
			// textBoxRes
			// 
			this.textBoxRes.Location = new System.Drawing.Point(1, 134);
			this.textBoxRes.Multiline = true;
			this.textBoxRes.Name = "textBoxRes";
			this.textBoxRes.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textBoxRes.Size = new System.Drawing.Size(236, 110);
			this.textBoxRes.TabIndex = 16;
			// 
			// statusBar1
			// 
			this.statusBar1.Location = new System.Drawing.Point(0, 246);
			this.statusBar1.Name = "statusBar1";
			this.statusBar1.Size = new System.Drawing.Size(238, 24);
			this.statusBar1.Text = "F6--Read                    F7--Write";
			// 
			// lblcontent
			// 
			this.lblcontent.Location = new System.Drawing.Point(1, 86);
			this.lblcontent.Name = "lblcontent";
			this.lblcontent.Size = new System.Drawing.Size(237, 20);
			this.lblcontent.Text = "Please input the hex data.";
			// 
			// textBoxInput
			// 
			this.textBoxInput.Location = new System.Drawing.Point(3, 109);
			this.textBoxInput.Name = "textBoxInput";
			this.textBoxInput.Size = new System.Drawing.Size(173, 23);
			this.textBoxInput.TabIndex = 19;
			this.textBoxInput.Text = "0000000000000000";
			// 
			// Mifare_One
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.ClientSize = new System.Drawing.Size(238, 270);
			this.Controls.Add(this.btnWrite);
			this.Controls.Add(this.textBoxInput);
			this.Controls.Add(this.lblcontent);
			this.Controls.Add(this.statusBar1);
			this.Controls.Add(this.textBoxRes);
			this.Controls.Add(this.btnRead);
			this.Controls.Add(this.lblHexadecimal);
			this.Controls.Add(this.comboBoxBlock);
			this.Controls.Add(this.lblBlock);
			this.Controls.Add(this.comboBoxSector);
			this.Controls.Add(this.lblSector);
			this.Controls.Add(this.comboBoxTagType);
			this.Controls.Add(this.lblTagType);
			this.Controls.Add(this.textBoxKey);
			this.Controls.Add(this.lblKey);
			this.Controls.Add(this.comboBoxKey);
			this.Controls.Add(this.lblKeyType);
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Mifare_One";
			this.Text = "Mifare_One Demo";
			this.Load += new System.EventHandler(this.Mifare_One_Load);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Mifare_One_KeyDown);
			this.ResumeLayout(false);
		}
		#endregion


		/// <summary>
		/// Refills the block list with the numbers 0 to n-1 and selects block 0; with n of zero the
		/// list stays empty and nothing is selected.
		/// </summary>
		private void initBlock(byte n)
		{
			comboBoxBlock.Items.Clear();
			if(n>0)
			{
				for(byte i=0;i<n;i++)
				{
					comboBoxBlock.Items.Add(i);
				}
				comboBoxBlock.SelectedIndex = 0;
			}
		}

		/// <summary>
		/// Refills the sector list with 0 to n-1; selecting an entry raises
		/// comboBoxSector_SelectedIndexChanged, which rebuilds the block list to match.
		/// </summary>
		private void initSector(byte n)
		{
			comboBoxSector.Items.Clear();
			if(n>0)
			{
				for(byte i=0;i<n;i++)
				{
					comboBoxSector.Items.Add(i);
				}
				// With more than one sector the default is sector 1, not 0, so n of 16 leaves
				// sector 1 selected.
				if(n>1)
				{
					comboBoxSector.SelectedIndex = 1;
				}
				else
				{
					comboBoxSector.SelectedIndex = 0;
				}
				
			}
		}
  

		private void comboBoxTagType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Any text other than S50 is treated as the larger type and gets 40 sectors.
			if(comboBoxTagType.Text.Equals("S50"))
			{
				initSector(16);
			}
			else
			{
				initSector(40);
			}
			textBoxKey.Focus();
		}

		private void comboBoxKey_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			textBoxKey.Focus();
		}

		
		/// <summary>
		/// Checks the block choice and the input data first, then runs the same tag, key and sector
		/// steps as btnRead_Click before writing; any exception is shown in a message box.
		/// </summary>
		private void btnWrite_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Refuses block 0 of sector 0 and the last listed block of every sector; with four
				// blocks Items.Count-1 is 3, so block 3 is refused, and in sectors 32 to 39 block
				// 15 is refused.
				if(((comboBoxSector.SelectedIndex==0)
					&&(comboBoxBlock.SelectedIndex==0))
					||(comboBoxBlock.SelectedIndex==comboBoxBlock.Items.Count-1))
				{
					MessageBox.Show(controlName["MSG_1","Mifare_One"]);
					return;
				}

				string strInput;
				strInput = textBoxInput.Text.Trim();

				if(string.IsNullOrEmpty(strInput))
				{
					MessageBox.Show(controlName["MSG_4","Mifare_One"]);
					return;
				}
				else
				{
					if(!CLR_Regex.isHex(strInput))
					{
						MessageBox.Show(controlName["MSG_5","Mifare_One"]);
						return;
					}
				}

				// One-byte starting buffer; GetTagID replaces it through ref with the tag's ID
				// bytes, which are shown as hex without dashes.
				byte[] sTagID = new byte[1];
				RFID_14443A.tagType tagTypes=RFID_14443A.tagType.Unknow;
				bool success = RFID_14443A.GetTagID(ref sTagID,ref tagTypes);
				if(success)
				{
					string strTagID = BitConverter.ToString(sTagID, 0, sTagID.Length).Replace("-",""); 
					textBoxRes.Text = controlName["MSG_6","Mifare_One"] + strTagID;
					textBoxRes.Text += "\r\n"+controlName["MSG_7","Mifare_One"]+tagTypes.ToString();

					string strKey = textBoxKey.Text.Trim();
					if(checkKeyValue(strKey))
					{
						// Index 0 of comboBoxKey is A and index 1 is B, in the order
						// InitializeComponent adds them.
						RFID_14443A.KeyType keyType1 = RFID_14443A.KeyType.TypeA;
						if(comboBoxKey.SelectedIndex==1)
						{
							keyType1 = RFID_14443A.KeyType.TypeB;
						}
				
						success = RFID_14443A.VerifySector(comboBoxSector.SelectedIndex,strKey, keyType1);
								
						if(success)
						{
							textBoxRes.Text += "\r\n"+controlName["MSG_8","Mifare_One"];

							// sTagID is reused to hold the bytes converted from the hex input, and
							// the success message echoes those same bytes.
							RFID_14443A.M1_GetBlockData(strInput,out sTagID);

							success = RFID_14443A.M1_WriteData(comboBoxSector.SelectedIndex, comboBoxBlock.SelectedIndex, sTagID);

							if(success)
							{
								textBoxRes.Text = textBoxRes.Text + controlName["MSG_9_1","Mifare_One"]+"\r\n"+controlName["MSG_9_2","Mifare_One"] + comboBoxSector.SelectedIndex + controlName["MSG_10","Mifare_One"] + comboBoxBlock.SelectedIndex+"\r\n"+ controlName["MSG_11","Mifare_One"] +BitConverter.ToString(sTagID, 0, sTagID.Length).Replace("-",""); 

							}
							else
							{
								textBoxRes.Text += "\r\n"+controlName["MSG_12","Mifare_One"];
							}
						}
						else
						{
							textBoxRes.Text+= "\r\n"+controlName["MSG_13","Mifare_One"];
						}

					}
					else
					{
						// A key that fails checkKeyValue stops the sequence before any sector is
						// accessed.
						MessageBox.Show(controlName["MSG_14","Mifare_One"]);
					}

					// The sound plays whenever a tag was found, whatever the key, verify and write
					// steps returned.
					LorveLix.Chinese.Barcode2D.CommonClass.PlaySound();

				}
				else
				{
					textBoxRes.Text = controlName["MSG_15","Mifare_One"]; 
				}


			}
			catch(Exception ee)
			{
				MessageBox.Show(ee.Message); 
			}
		}

		/// <summary>
		/// Same sequence as writing, without the input checks or a try block; M1_ReadData replaces
		/// the one-byte buffer through ref with the block's bytes.
		/// </summary>
		private void btnRead_Click(object sender, System.EventArgs e)
		{
			byte[] sTagID = new byte[1];
			RFID_14443A.tagType tagTypes=RFID_14443A.tagType.Unknow;
			bool success = RFID_14443A.GetTagID(ref sTagID,ref tagTypes);
			if(success)
			{
				string strTagID = BitConverter.ToString(sTagID, 0, sTagID.Length).Replace("-",""); 
				textBoxRes.Text = controlName["MSG_16","Mifare_One"] + strTagID;
				textBoxRes.Text += "\r\n"+controlName["MSG_17","Mifare_One"]+tagTypes.ToString();

				string strKey = textBoxKey.Text.Trim();
				if(checkKeyValue(strKey))
				{
					RFID_14443A.KeyType keyType1 = RFID_14443A.KeyType.TypeA;
					if(comboBoxKey.SelectedIndex==1)
					{
						keyType1 = RFID_14443A.KeyType.TypeB;
					}
				
					success = RFID_14443A.VerifySector(comboBoxSector.SelectedIndex,strKey, keyType1);
								
					if(success)
					{
						textBoxRes.Text += "\r\n"+controlName["MSG_8","Mifare_One"];

						sTagID = new byte[1];
						success = RFID_14443A.M1_ReadData(comboBoxSector.SelectedIndex, comboBoxBlock.SelectedIndex, ref sTagID);

						if(success)
						{
							textBoxRes.Text = textBoxRes.Text + "\r\n"+controlName["MSG_9_2","Mifare_One"]+ comboBoxSector.SelectedIndex + controlName["MSG_10","Mifare_One"] + comboBoxBlock.SelectedIndex+controlName["MSG_19","Mifare_One"]+"\r\n"+BitConverter.ToString(sTagID, 0, sTagID.Length).Replace("-","");  
						}
						else
						{
							textBoxRes.Text += "\r\n"+controlName["MSG_20","Mifare_One"];
						}
					}
					else
					{
						textBoxRes.Text+= "\r\n"+controlName["MSG_13","Mifare_One"];
					}

				}
				else
				{
					MessageBox.Show(controlName["MSG_14","Mifare_One"]);
				}

				LorveLix.Chinese.Barcode2D.CommonClass.PlaySound();

			}
			else
			{
				textBoxRes.Text = controlName["MSG_21","Mifare_One"]; 
			}
		}

		/// <summary>
		/// Accepts only strings of exactly 12 characters that CLR_Regex.isHex also accepts; the
		/// default FFFFFFFFFFFF passes, while FFFF fails on length alone.
		/// </summary>
		private bool checkKeyValue(string key)
		{
			if(key.Length!=12)
			{
				return false;
			}
			else
			{
				return CLR_Regex.isHex(key);
			}
			
		}

		/// <summary>
		/// Sectors above 31 get 16 blocks and the rest get four, so with 40 sectors, sectors 32 to
		/// 39 list blocks 0 to 15.
		/// </summary>
		private void comboBoxSector_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(comboBoxSector.SelectedIndex>31)
			{
				initBlock(16);
			}
			else
			{
				initBlock(4);
			}
		}

		/// <summary>
		/// KeyPreview is set, so the form sees these keys before its controls; F10 reads and F11
		/// writes by calling the click handlers directly with null arguments.
		/// </summary>
		private void Mifare_One_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyCode==Keys.F10)
			{
				btnRead_Click(null,null);
			}
			else if(e.KeyCode==Keys.F11)
			{
				btnWrite_Click(null,null);
			}
		}

		private void Mifare_One_Load(object sender, System.EventArgs e)
		{
		
		}

		/// <summary>
		/// 初始化Form中控件显示名称
		/// </summary>
		public void InitializationControlsName()
		{
			// Replaces the designer captions, status bar text included, with the ones looked up
			// for this form.
			this.Text = controlName["FormText", "Mifare_One"];//Form名称
			lblTagType.Text = controlName["lblTagType", "Mifare_One"];
			lblKeyType.Text = controlName["lblKeyType", "Mifare_One"];
			lblKey.Text = controlName["lblKey", "Mifare_One"];
			lblHexadecimal.Text = controlName["lblHexadecimal", "Mifare_One"];
			lblSector.Text = controlName["lblSector", "Mifare_One"];
			lblBlock.Text = controlName["lblBlock", "Mifare_One"];
			btnRead.Text = controlName["btnRead", "Mifare_One"];
			lblcontent.Text = controlName["lblcontent", "Mifare_One"];
			btnWrite.Text = controlName["btnWrite", "Mifare_One"];
			statusBar1.Text = controlName["statusBar1", "Mifare_One"];
		}
	}
}
