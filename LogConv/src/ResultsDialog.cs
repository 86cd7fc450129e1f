/*
 * Modal results window that MainForm opens after each conversion. On load it shows the licensee,
 * unless in demo mode, and lists each entry of MainForm.messageList, one per line.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace LogConv
{
	internal class ResultsDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button buttonResultsOK;
		private System.Windows.Forms.TextBox textResults;
		private System.Windows.Forms.Label labelLicensedTo;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Label labelLicensee;

		public ResultsDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Lets Enter insert new lines in the multiline results box.
			this.textResults.AcceptsReturn = true;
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
			this.buttonResultsOK = new System.Windows.Forms.Button();
			this.textResults = new System.Windows.Forms.TextBox();
			this.labelLicensedTo = new System.Windows.Forms.Label();
			this.labelLicensee = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// buttonResultsOK
			// 
			this.buttonResultsOK.Location = new System.Drawing.Point(191, 280);
			this.buttonResultsOK.Name = "buttonResultsOK";
			this.buttonResultsOK.Size = new System.Drawing.Size(75, 25);
			this.buttonResultsOK.TabIndex = 0;
			this.buttonResultsOK.Text = "OK";
			this.buttonResultsOK.Click += new System.EventHandler(this.buttonResultsOK_Click);
			// 
			// textResults
			// 
			this.textResults.Location = new System.Drawing.Point(16, 64);
			this.textResults.Multiline = true;
			this.textResults.Name = "textResults";
			this.textResults.Size = new System.Drawing.Size(424, 184);
			this.textResults.TabIndex = 1;
			this.textResults.Text = "";
			// 
			// labelLicensedTo
			// 
			this.labelLicensedTo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelLicensedTo.Location = new System.Drawing.Point(16, 16);
			this.labelLicensedTo.Name = "labelLicensedTo";
			this.labelLicensedTo.Size = new System.Drawing.Size(80, 16);
			this.labelLicensedTo.TabIndex = 2;
			this.labelLicensedTo.Text = "Licensed to:";
			// 
			// labelLicensee
			// 
			this.labelLicensee.Location = new System.Drawing.Point(112, 16);
			this.labelLicensee.Name = "labelLicensee";
			this.labelLicensee.Size = new System.Drawing.Size(328, 16);
			this.labelLicensee.TabIndex = 3;
			this.labelLicensee.Text = "N/A";
			// 
			// ResultsDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(456, 333);
			this.Controls.Add(this.labelLicensee);
			this.Controls.Add(this.labelLicensedTo);
			this.Controls.Add(this.textResults);
			this.Controls.Add(this.buttonResultsOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ResultsDialog";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "Conversion Results";
			this.Load += new System.EventHandler(this.ResultsDialog_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void buttonResultsOK_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void ResultsDialog_Load(object sender, System.EventArgs e)
		{
			// In demo mode the designer's "N/A" stays.
			if (!LogFile.DemoMode)
				this.labelLicensee.Text = LicenseFile.Callsign;
			// Reads the static list filled by the conversion that just ran, so the dialog must be
			// created after the run finishes. Each message ends with CRLF to give one line per
			// entry.
			foreach (string msg in MainForm.messageList)
			{
				this.textResults.Text += msg + "\r\n";
			}
		}
	}
}
