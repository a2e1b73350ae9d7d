/*
 * Reads ISO 14443A tag IDs through CeReader.RFID_14443A and logs each hit in a read-only text box.
 * One read routine, btnTest_Click, is driven by the Read button, the F9 key and, in continuous
 * mode, by timerScan ticks. Every attempt adds one to the total counter. A successful read also
 * adds one to the success counter and puts the hex ID and card type at the top of the log. Both
 * counters live only as label text, which is parsed and rewritten on each update.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;		//多线程
using System.Configuration;	//配置管理
using System.Media;

using CeReader;

//文件操作
using LorveLix.Chinese.Barcode2D;

namespace LorveLix.Chinese.ISO14443A
{
	/// <summary>
	/// TestCardForm 的摘要说明。
	/// </summary>
	public class TestCardForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button btnTest;
        private System.Windows.Forms.CheckBox chkUninterrupted;
        private System.Windows.Forms.Label lblInterval;
        private System.Windows.Forms.NumericUpDown numericUpDown1;
        private System.Windows.Forms.Label lblMs;
        private System.Windows.Forms.Label lblTotal;
        private System.Windows.Forms.Label lblSuccess;
        private System.Windows.Forms.Label labelSum;
        private System.Windows.Forms.Label labelSuccess;
        private System.Windows.Forms.TextBox textBoxRes;
        private System.Windows.Forms.Timer timerScan;
        private System.Windows.Forms.Button buttonClear;
        private System.Windows.Forms.StatusBar statusBar1;
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Lookup indexed by a key and the form name "TestCardForm"; it supplies captions, message
        /// box texts and the card type prefix used in the log.
        /// </summary>
        private UIInfo.ControlName controlName = new UIInfo.ControlName();
		public TestCardForm()
		{

			InitializeComponent();
		}

		/// <summary>
		/// 清理所有正在使用的资源。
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

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
            this.btnTest = new System.Windows.Forms.Button();
            this.chkUninterrupted = new System.Windows.Forms.CheckBox();
            this.lblInterval = new System.Windows.Forms.Label();
            this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
            this.lblMs = new System.Windows.Forms.Label();
            this.lblTotal = new System.Windows.Forms.Label();
            this.lblSuccess = new System.Windows.Forms.Label();
            this.labelSum = new System.Windows.Forms.Label();
            this.labelSuccess = new System.Windows.Forms.Label();
            this.textBoxRes = new System.Windows.Forms.TextBox();
            this.timerScan = new System.Windows.Forms.Timer();
            this.buttonClear = new System.Windows.Forms.Button();
            this.statusBar1 = new System.Windows.Forms.StatusBar();
            this.SuspendLayout();
            // 
            // btnTest
            // 
            this.btnTest.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.btnTest.Location = new System.Drawing.Point(15, 49);
            this.btnTest.Name = "btnTest";
            this.btnTest.Size = new System.Drawing.Size(86, 28);
            this.btnTest.TabIndex = 3;
            this.btnTest.Text = "Read";
            this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
            // 
            // chkUninterrupted
            // 
            this.chkUninterrupted.Location = new System.Drawing.Point(3, 4);
            this.chkUninterrupted.Name = "chkUninterrupted";
            this.chkUninterrupted.Size = new System.Drawing.Size(100, 20);
            this.chkUninterrupted.TabIndex = 7;
            this.chkUninterrupted.Text = "Continuous";
            this.chkUninterrupted.Click += new System.EventHandler(this.chkUninterrupted_Click);
            // 
            // lblInterval
            // 
            this.lblInterval.Location = new System.Drawing.Point(105, 5);
            this.lblInterval.Name = "lblInterval";
            this.lblInterval.Size = new System.Drawing.Size(71, 20);
            this.lblInterval.Text = "Interval";
            // 
            // numericUpDown1
            // 
            this.numericUpDown1.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.numericUpDown1.Location = new System.Drawing.Point(149, 1);
            this.numericUpDown1.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numericUpDown1.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.Size = new System.Drawing.Size(53, 24);
            this.numericUpDown1.TabIndex = 9;
            this.numericUpDown1.Value = new decimal(new int[] {
            200,
            0,
            0,
            0});
            // 
            // lblMs
            // 
            this.lblMs.Location = new System.Drawing.Point(207, 4);
            this.lblMs.Name = "lblMs";
            this.lblMs.Size = new System.Drawing.Size(46, 20);
            this.lblMs.Text = "ms";
            // 
            // lblTotal
            // 
            this.lblTotal.Location = new System.Drawing.Point(2, 27);
            this.lblTotal.Name = "lblTotal";
            this.lblTotal.Size = new System.Drawing.Size(83, 20);
            this.lblTotal.Text = "Total: ";
            // 
            // lblSuccess
            // 
            this.lblSuccess.Location = new System.Drawing.Point(116, 27);
            this.lblSuccess.Name = "lblSuccess";
            this.lblSuccess.Size = new System.Drawing.Size(100, 20);
            this.lblSuccess.Text = "Success:";
            // 
            // labelSum
            // 
            this.labelSum.Location = new System.Drawing.Point(73, 26);
            this.labelSum.Name = "labelSum";
            this.labelSum.Size = new System.Drawing.Size(43, 20);
            this.labelSum.Text = "0";
            // 
            // labelSuccess
            // 
            this.labelSuccess.Location = new System.Drawing.Point(187, 27);
            this.labelSuccess.Name = "labelSuccess";
            this.labelSuccess.Size = new System.Drawing.Size(48, 20);
            this.labelSuccess.Text = "0";
            // 
            // textBoxRes
            // 
            this.textBoxRes.Location = new System.Drawing.Point(4, 78);
            this.textBoxRes.Multiline = true;
            this.textBoxRes.Name = "textBoxRes";
            this.textBoxRes.ReadOnly = true;
            this.textBoxRes.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxRes.Size = new System.Drawing.Size(231, 167);
            this.textBoxRes.TabIndex = 15;
            // 
            // timerScan
            // 
            this.timerScan.Tick += new System.EventHandler(this.timerScan_Tick);
            // 
            // buttonClear
            // 
            this.buttonClear.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.buttonClear.Location = new System.Drawing.Point(128, 49);
            this.buttonClear.Name = "buttonClear";
            this.buttonClear.Size = new System.Drawing.Size(86, 28);
            this.buttonClear.TabIndex = 16;
            this.buttonClear.Text = "Clear";
            this.buttonClear.Click += new System.EventHandler(this.buttonClear_Click);
            // 
            // statusBar1
            // 
            this.statusBar1.Location = new System.Drawing.Point(0, 431);
            this.statusBar1.Name = "statusBar1";
            this.statusBar1.Size = new System.Drawing.Size(638, 24);
            this.statusBar1.Text = "F9--Read";
            // 
            // TestCardForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.ClientSize = new System.Drawing.Size(638, 455);
            this.Controls.Add(this.statusBar1);
            this.Controls.Add(this.buttonClear);
            this.Controls.Add(this.textBoxRes);
            this.Controls.Add(this.labelSuccess);
            this.Controls.Add(this.lblSuccess);
            this.Controls.Add(this.labelSum);
            this.Controls.Add(this.lblTotal);
            this.Controls.Add(this.lblMs);
            this.Controls.Add(this.numericUpDown1);
            this.Controls.Add(this.lblInterval);
            this.Controls.Add(this.chkUninterrupted);
            this.Controls.Add(this.btnTest);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TestCardForm";
            this.Text = "RFID_14443A_Test";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.TestCardForm_Load);
            this.Closed += new System.EventHandler(this.TestCardForm_Closed);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TestCardForm_KeyDown);
            this.ResumeLayout(false);
        }
		#endregion

        private void TestCardForm_Load(object sender, EventArgs e)
        {
            statusBar1.Text = "F9--Scan";
            // Runs before InitializationControlsName, which replaces the designer captions and
            // also the status bar text set just above.
            UIInfo.GetControlName("RFID_HF_14443A", "TestCardForm");
                InitializationControlsName();
                btnTest.Focus();
        }

        private void btnTest_Click(object sender, EventArgs e)
        {
            // Any exception from the read, the counter parsing or the sound is discarded, so a
            // timer-driven loop keeps ticking; the total may already have been incremented.
            try
            {
                // GetTagID receives this 8-byte buffer by ref, and the log prints the whole array
                // as it stands after the call.
                Byte[] tagid = new Byte[8];
                CeReader.RFID_14443A.tagType controlType = CeReader.RFID_14443A.tagType.Unknow;
                bool success = CeReader.RFID_14443A.GetTagID(ref tagid, ref controlType);

                // Counts every attempt, failed ones too; the label must hold an integer string or
                // Convert.ToInt32 throws into the empty catch.
                this.labelSum.Text = Convert.ToString(Convert.ToInt32(this.labelSum.Text) + 1);

                if (success == true)
                {
                    // Once the log exceeds 1500 characters it is emptied before the new line is
                    // added, so only the newest entry remains.
                    if (this.textBoxRes.Text.Length > 1500)
                    {
                        this.textBoxRes.Text = string.Empty;
                    }
                    // Newest entry goes first; BitConverter gives "04-A1-…", and removing dashes
                    // yields "04A1…".
                    this.textBoxRes.Text = "ID:" + BitConverter.ToString(tagid, 0, tagid.Length).Replace("-", "") + "   " + controlName["CardType","TestCardForm"] + controlType.ToString() + "\r\n" + this.textBoxRes.Text;
                    this.labelSuccess.Text = Convert.ToString(Convert.ToInt32(this.labelSuccess.Text) + 1);

                            CommonClass.PlaySound();
                   
                }
                else
                {
                    
                    return;
                }
            }
            catch (Exception)
            {
            }
        }



        private void TestCardForm_Closed(object sender, EventArgs e)
        {
            // Stops ticks so no further reads are started once the form has closed.
            this.timerScan.Enabled = false;
            this.timerScan.Dispose();
        }

        private void chkUninterrupted_Click(object sender, EventArgs e)
        {
            if (chkUninterrupted.Checked == true)
            {
                // OK starts continuous reading; Cancel unchecks the box and leaves manual reading
                // enabled.
                if (MessageBox.Show(controlName["MSG_2", "TestCardForm"], controlName["MSG_3", "TestCardForm"],
                MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.OK)
                {
                    this.btnTest.Enabled = false;
                    // Interval comes from the spinner (100–1000 ms in steps of 100, default 200);
                    // the spinner is locked while the timer runs and unlocked when continuous mode
                    // ends.
                    timerScan.Interval = (int)numericUpDown1.Value;
                    numericUpDown1.Enabled = false;
                    this.timerScan.Enabled = true;
                }
                else
                {
                    this.chkUninterrupted.Checked = false;
                    return;
                }
            }
            else
            {
                this.timerScan.Enabled = false;
                numericUpDown1.Enabled = true;
                this.btnTest.Enabled = true;
            }
        }


        private void timerScan_Tick(object sender, EventArgs e)
        {
            // Reuses the manual read path; the handler never reads its sender or event arguments.
            btnTest_Click(null, null);
        }

        private void buttonClear_Click(object sender, EventArgs e)
        {
            // Resets both counters to "0" so later parsing starts from zero.
            this.labelSum.Text = "0";
            this.labelSuccess.Text = "0";
            this.textBoxRes.Text = string.Empty;
        }

        private void TestCardForm_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is on, so F9 reaches the form even while a child control has focus.
            if (e.KeyCode == Keys.F9)
            {
                btnTest_Click(null, null);
            }
        }

        public void InitializationControlsName()
        {
            this.Text = controlName["FormText", "TestCardForm"];
            this.chkUninterrupted.Text = controlName["chkUninterrupted","TestCardForm"];
            this.lblInterval.Text = controlName["lblInterval", "TestCardForm"];
            this.lblMs.Text = controlName["lblMs", "TestCardForm"];
            this.lblTotal.Text = controlName["lblTotal", "TestCardForm"];
            this.lblSuccess.Text = controlName["lblSuccess", "TestCardForm"];
            this.btnTest.Text = controlName["btnTest", "TestCardForm"];
            this.buttonClear.Text = controlName["buttonClear", "TestCardForm"];
            this.statusBar1.Text = controlName["statusBar1", "TestCardForm"];
        }
	}
}
