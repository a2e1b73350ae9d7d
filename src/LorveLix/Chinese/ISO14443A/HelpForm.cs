/*
 * A fixed-size form that shows a read-only, scrollable help text whose title and body are loaded
 * from the shared UI texts.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LorveLix.Chinese.ISO14443A
{
	/// <summary>
	/// 帮助窗体：说明各个界面的用法
	/// </summary>
	public class HelpForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox txtHelp;
		private System.ComponentModel.IContainer components = null;
		private UIInfo.ControlName controlName = new UIInfo.ControlName();

		public HelpForm()
		{
			InitializeComponent();

			// This must run before the indexer reads below, because the indexer throws a
			// KeyNotFoundException for any "HelpForm" key that has not been loaded yet.
			UIInfo.GetControlName("RFID_HF_14443A", "HelpForm");
			this.Text = controlName["FormText", "HelpForm"];
			txtHelp.Text = controlName["txtHelp", "HelpForm"];
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.txtHelp = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// txtHelp
			// 
			this.txtHelp.Location = new System.Drawing.Point(1, 1);
			this.txtHelp.Multiline = true;
			this.txtHelp.Name = "txtHelp";
			this.txtHelp.ReadOnly = true;
			this.txtHelp.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtHelp.Size = new System.Drawing.Size(236, 268);
			this.txtHelp.TabIndex = 0;
			// 
			// HelpForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.ClientSize = new System.Drawing.Size(238, 270);
			this.Controls.Add(this.txtHelp);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "HelpForm";
			this.Text = "Help";
			this.ResumeLayout(false);
		}
	}
}
