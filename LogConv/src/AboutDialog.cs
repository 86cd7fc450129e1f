/*
 * Shows a fixed-size About window with the program title, version text, an author line and a
 * home-page link; the OK button closes it, and the link marks itself visited and then asks the
 * operating system to open the page.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LogConv
{
	/// <summary>
	/// Summary description for AboutDialog.
	/// </summary>
	internal class AboutDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button AboutDialogOKButton;
		private System.Windows.Forms.Label TitleText;
		private System.Windows.Forms.Label AuthorText;
		private System.Windows.Forms.Label VersionText;
		private System.Windows.Forms.LinkLabel linkLabel1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public AboutDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only an explicit Dispose call passes true; the designer container is released then,
			// while the base class disposes the form's own controls either way.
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
			this.AboutDialogOKButton = new System.Windows.Forms.Button();
			this.TitleText = new System.Windows.Forms.Label();
			this.AuthorText = new System.Windows.Forms.Label();
			this.VersionText = new System.Windows.Forms.Label();
			this.linkLabel1 = new System.Windows.Forms.LinkLabel();
			this.SuspendLayout();
			// 
			// AboutDialogOKButton
			// 
			this.AboutDialogOKButton.Location = new System.Drawing.Point(84, 186);
			this.AboutDialogOKButton.Name = "AboutDialogOKButton";
			this.AboutDialogOKButton.Size = new System.Drawing.Size(75, 25);
			this.AboutDialogOKButton.TabIndex = 0;
			this.AboutDialogOKButton.Text = "OK";
			this.AboutDialogOKButton.Click += new System.EventHandler(this.AboutDialogOKButton_Click);
			// 
			// TitleText
			// 
			this.TitleText.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.TitleText.Location = new System.Drawing.Point(48, 18);
			this.TitleText.Name = "TitleText";
			this.TitleText.Size = new System.Drawing.Size(152, 32);
			this.TitleText.TabIndex = 1;
			this.TitleText.Text = "LogConv";
			this.TitleText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// AuthorText
			// 
			this.AuthorText.Location = new System.Drawing.Point(36, 90);
			this.AuthorText.Name = "AuthorText";
			this.AuthorText.Size = new System.Drawing.Size(176, 16);
			this.AuthorText.TabIndex = 2;
			this.AuthorText.Text = "(c) 2018, Jordan Sample, N0CALL";
			this.AuthorText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// VersionText
			// 
			this.VersionText.Location = new System.Drawing.Point(86, 58);
			this.VersionText.Name = "VersionText";
			this.VersionText.Size = new System.Drawing.Size(76, 16);
			this.VersionText.TabIndex = 3;
			this.VersionText.Text = "v 2.17";
			this.VersionText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.VersionText.Click += new System.EventHandler(this.VersionText_Click);
			// 
			// linkLabel1
			// 
			this.linkLabel1.Location = new System.Drawing.Point(64, 138);
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.Size = new System.Drawing.Size(112, 16);
			this.linkLabel1.TabIndex = 4;
			this.linkLabel1.TabStop = true;
			this.linkLabel1.Text = "LogConv Home Page";
			this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
			// 
			// AboutDialog
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(248, 237);
			this.Controls.Add(this.linkLabel1);
			this.Controls.Add(this.VersionText);
			this.Controls.Add(this.AuthorText);
			this.Controls.Add(this.TitleText);
			this.Controls.Add(this.AboutDialogOKButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutDialog";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "LogConv";
			this.Load += new System.EventHandler(this.AboutDialog_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void AboutDialogOKButton_Click(object sender, System.EventArgs e)
		{
			// Closing a non-modal form disposes it, while a dialog shown with ShowDialog is only
			// hidden and is left for the caller to dispose.
			this.Close();
		}

		private void linkLabel1_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// The link is marked visited before the page is opened, so it changes colour even if
			// starting the browser throws.
			linkLabel1.LinkVisited = true;
			// Process.Start with a web address relies on the shell's default handler for that
			// scheme rather than on a named program.
			System.Diagnostics.Process.Start("http://www.sample-author.example/Software/LogConv/");
		}

		private void AboutDialog_Load(object sender, System.EventArgs e)
		{
		
		}

		private void VersionText_Click(object sender, System.EventArgs e)
		{
		
		}

		}
}
