/*
 * Lets the user pick an input and an output log file, detects each file's format, and converts one
 * log into the other. Leaving either path box, or closing a Browse dialog, runs
 * LogFile.GetLogFileType and shows the format name. The Convert button is enabled only while both
 * detected types are known. Leaving the input box also proposes an output path and format, until
 * the user sets the output path. A conversion parses the input, trims it in demo mode, copies it
 * into the output log and writes it. Its messages collect in the static messageList, which
 * ResultsDialog then displays.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace LogConv
{
	internal class MainForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button ConvertButton;
		private System.Windows.Forms.TextBox InputFileTextBox;
		private System.Windows.Forms.ErrorProvider myErrorProvider;
		private System.Windows.Forms.TextBox OutputFileTextBox;
		private System.Windows.Forms.Button InputFileBrowseButton;
		private System.Windows.Forms.Button OutputFileBrowseButton;
		private System.Windows.Forms.Label InputFileLabel;
		private System.Windows.Forms.Label OutputFileLabel;
		private System.Windows.Forms.Button AboutButton;
		private System.Windows.Forms.Button LicenseButton;

		/// <summary>
		/// Display names keyed by LogFileType. A detected type with no entry here (CT7 or CT8, for
		/// example) is shown as "Unknown" for input and as a blank for output.
		/// </summary>
		private System.Collections.SortedList fileFormatNames;
		private System.Windows.Forms.Label labelInputFileType;
		private System.Windows.Forms.Label labelOutputFileType;
		private System.Windows.Forms.Label labelInputFileTypeValue;
		private System.Windows.Forms.Label labelOutputFileTypeValue;

		/// <summary>
		/// Becomes true whenever the output box loses focus, even when it is empty. While true,
		/// InputFileTextBox_Leave no longer overwrites the output path. It is cleared after each
		/// completed conversion.
		/// </summary>
		private bool UserSuppliedOutputPath;
		private LogFileType InputFileType = LogFileType.Unknown;
		private LogFileType OutputFileType = LogFileType.Unknown;
		private System.Windows.Forms.Button Quit;
		private System.Windows.Forms.CheckBox checkExtrapolate;
		private System.Windows.Forms.Label labelOptions;
		private System.Windows.Forms.Button buttonHelp;
		private System.Windows.Forms.ComboBox comboBoxContests;
		private System.Windows.Forms.Label labelContestOverride;
		private System.Windows.Forms.CheckBox checkBoxGenericSRX;
		private System.Windows.Forms.CheckBox checkBoxAutoTimeIncrement;
		/// <summary>
		/// Shared with ResultsDialog, which reads it on load. It is cleared at the start of each
		/// conversion.
		/// </summary>
		public static System.Collections.ArrayList messageList = new System.Collections.ArrayList();
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Callback given to both log files. A message already in the list, with the same level and
		/// text, is dropped, so repeated warnings appear once.
		/// </summary>
		private static void WriteMessage(LogLevelType level, string message)
		{
			string msgtext = level.ToString() + " : " + message;
			if (!messageList.Contains(msgtext))
			{
				messageList.Add(msgtext);
			}
		}
		
		public MainForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			try
			{
				if (fileFormatNames == null)
				{
					fileFormatNames = new SortedList();
					fileFormatNames.Add(LogFileType.ADIF, "ADIF");
					fileFormatNames.Add(LogFileType.CBR, "Cabrillo");
					fileFormatNames.Add(LogFileType.CT9, "CTLog v9");
					fileFormatNames.Add(LogFileType.CT10, "CTLog v10");
					fileFormatNames.Add(LogFileType.DAT, "TR Log");
					fileFormatNames.Add(LogFileType.EQF, "LogEQF");
				}
			}
			catch (Exception Ex)
			{
				MessageBox.Show(Ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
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
			this.components = new System.ComponentModel.Container();
			this.ConvertButton = new System.Windows.Forms.Button();
			this.InputFileTextBox = new System.Windows.Forms.TextBox();
			this.myErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.OutputFileTextBox = new System.Windows.Forms.TextBox();
			this.InputFileBrowseButton = new System.Windows.Forms.Button();
			this.OutputFileBrowseButton = new System.Windows.Forms.Button();
			this.InputFileLabel = new System.Windows.Forms.Label();
			this.OutputFileLabel = new System.Windows.Forms.Label();
			this.AboutButton = new System.Windows.Forms.Button();
			this.LicenseButton = new System.Windows.Forms.Button();
			this.labelInputFileType = new System.Windows.Forms.Label();
			this.labelOutputFileType = new System.Windows.Forms.Label();
			this.labelInputFileTypeValue = new System.Windows.Forms.Label();
			this.labelOutputFileTypeValue = new System.Windows.Forms.Label();
			this.Quit = new System.Windows.Forms.Button();
			this.checkExtrapolate = new System.Windows.Forms.CheckBox();
			this.labelOptions = new System.Windows.Forms.Label();
			this.buttonHelp = new System.Windows.Forms.Button();
			this.comboBoxContests = new System.Windows.Forms.ComboBox();
			this.labelContestOverride = new System.Windows.Forms.Label();
			this.checkBoxGenericSRX = new System.Windows.Forms.CheckBox();
			this.checkBoxAutoTimeIncrement = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.myErrorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// ConvertButton
			// 
			this.ConvertButton.Enabled = false;
			this.ConvertButton.Location = new System.Drawing.Point(408, 24);
			this.ConvertButton.Name = "ConvertButton";
			this.ConvertButton.Size = new System.Drawing.Size(75, 25);
			this.ConvertButton.TabIndex = 6;
			this.ConvertButton.Text = "&Convert";
			this.ConvertButton.Click += new System.EventHandler(this.ConvertButton_Click);
			// 
			// InputFileTextBox
			// 
			this.InputFileTextBox.Location = new System.Drawing.Point(16, 48);
			this.InputFileTextBox.Name = "InputFileTextBox";
			this.InputFileTextBox.Size = new System.Drawing.Size(264, 20);
			this.InputFileTextBox.TabIndex = 1;
			this.InputFileTextBox.Leave += new System.EventHandler(this.InputFileTextBox_Leave);
			// 
			// myErrorProvider
			// 
			this.myErrorProvider.ContainerControl = this;
			// 
			// OutputFileTextBox
			// 
			this.OutputFileTextBox.Location = new System.Drawing.Point(16, 144);
			this.OutputFileTextBox.Name = "OutputFileTextBox";
			this.OutputFileTextBox.Size = new System.Drawing.Size(264, 20);
			this.OutputFileTextBox.TabIndex = 4;
			this.OutputFileTextBox.Leave += new System.EventHandler(this.OutputFileTextBox_Leave);
			// 
			// InputFileBrowseButton
			// 
			this.InputFileBrowseButton.Location = new System.Drawing.Point(296, 46);
			this.InputFileBrowseButton.Name = "InputFileBrowseButton";
			this.InputFileBrowseButton.Size = new System.Drawing.Size(75, 25);
			this.InputFileBrowseButton.TabIndex = 2;
			this.InputFileBrowseButton.Text = "Browse...";
			this.InputFileBrowseButton.Click += new System.EventHandler(this.InputFileBrowseButton_Click);
			// 
			// OutputFileBrowseButton
			// 
			this.OutputFileBrowseButton.Location = new System.Drawing.Point(296, 144);
			this.OutputFileBrowseButton.Name = "OutputFileBrowseButton";
			this.OutputFileBrowseButton.Size = new System.Drawing.Size(75, 25);
			this.OutputFileBrowseButton.TabIndex = 5;
			this.OutputFileBrowseButton.Text = "Browse...";
			this.OutputFileBrowseButton.Click += new System.EventHandler(this.OutputFileBrowseButton_Click);
			// 
			// InputFileLabel
			// 
			this.InputFileLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.InputFileLabel.Location = new System.Drawing.Point(16, 24);
			this.InputFileLabel.Name = "InputFileLabel";
			this.InputFileLabel.Size = new System.Drawing.Size(100, 16);
			this.InputFileLabel.TabIndex = 0;
			this.InputFileLabel.Text = "Input File:";
			// 
			// OutputFileLabel
			// 
			this.OutputFileLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.OutputFileLabel.Location = new System.Drawing.Point(16, 120);
			this.OutputFileLabel.Name = "OutputFileLabel";
			this.OutputFileLabel.Size = new System.Drawing.Size(100, 16);
			this.OutputFileLabel.TabIndex = 3;
			this.OutputFileLabel.Text = "Output File:";
			// 
			// AboutButton
			// 
			this.AboutButton.Location = new System.Drawing.Point(408, 72);
			this.AboutButton.Name = "AboutButton";
			this.AboutButton.Size = new System.Drawing.Size(75, 25);
			this.AboutButton.TabIndex = 7;
			this.AboutButton.Text = "&About";
			this.AboutButton.Click += new System.EventHandler(this.AboutButton_Click);
			// 
			// LicenseButton
			// 
			this.LicenseButton.Location = new System.Drawing.Point(408, 168);
			this.LicenseButton.Name = "LicenseButton";
			this.LicenseButton.Size = new System.Drawing.Size(75, 25);
			this.LicenseButton.TabIndex = 8;
			this.LicenseButton.Text = "&License";
			this.LicenseButton.Click += new System.EventHandler(this.LicenseButton_Click);
			// 
			// labelInputFileType
			// 
			this.labelInputFileType.Location = new System.Drawing.Point(16, 80);
			this.labelInputFileType.Name = "labelInputFileType";
			this.labelInputFileType.Size = new System.Drawing.Size(96, 16);
			this.labelInputFileType.TabIndex = 10;
			this.labelInputFileType.Text = "File Type:";
			// 
			// labelOutputFileType
			// 
			this.labelOutputFileType.Location = new System.Drawing.Point(16, 176);
			this.labelOutputFileType.Name = "labelOutputFileType";
			this.labelOutputFileType.Size = new System.Drawing.Size(96, 16);
			this.labelOutputFileType.TabIndex = 11;
			this.labelOutputFileType.Text = "File Type:";
			// 
			// labelInputFileTypeValue
			// 
			this.labelInputFileTypeValue.Location = new System.Drawing.Point(80, 80);
			this.labelInputFileTypeValue.Name = "labelInputFileTypeValue";
			this.labelInputFileTypeValue.Size = new System.Drawing.Size(192, 24);
			this.labelInputFileTypeValue.TabIndex = 12;
			// 
			// labelOutputFileTypeValue
			// 
			this.labelOutputFileTypeValue.Location = new System.Drawing.Point(80, 176);
			this.labelOutputFileTypeValue.Name = "labelOutputFileTypeValue";
			this.labelOutputFileTypeValue.Size = new System.Drawing.Size(200, 24);
			this.labelOutputFileTypeValue.TabIndex = 13;
			// 
			// Quit
			// 
			this.Quit.Location = new System.Drawing.Point(408, 216);
			this.Quit.Name = "Quit";
			this.Quit.Size = new System.Drawing.Size(75, 25);
			this.Quit.TabIndex = 14;
			this.Quit.Text = "&Quit";
			this.Quit.Click += new System.EventHandler(this.Quit_Click);
			// 
			// checkExtrapolate
			// 
			this.checkExtrapolate.Enabled = false;
			this.checkExtrapolate.Location = new System.Drawing.Point(16, 264);
			this.checkExtrapolate.Name = "checkExtrapolate";
			this.checkExtrapolate.Size = new System.Drawing.Size(144, 24);
			this.checkExtrapolate.TabIndex = 15;
			this.checkExtrapolate.Text = "Extrapolate QSO Data";
			this.checkExtrapolate.CheckedChanged += new System.EventHandler(this.checkExtrapolate_CheckedChanged);
			// 
			// labelOptions
			// 
			this.labelOptions.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelOptions.Location = new System.Drawing.Point(16, 240);
			this.labelOptions.Name = "labelOptions";
			this.labelOptions.Size = new System.Drawing.Size(136, 16);
			this.labelOptions.TabIndex = 16;
			this.labelOptions.Text = "Options:";
			// 
			// buttonHelp
			// 
			this.buttonHelp.Location = new System.Drawing.Point(408, 120);
			this.buttonHelp.Name = "buttonHelp";
			this.buttonHelp.Size = new System.Drawing.Size(75, 25);
			this.buttonHelp.TabIndex = 17;
			this.buttonHelp.Text = "&Help";
			this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
			// 
			// comboBoxContests
			// 
			this.comboBoxContests.Location = new System.Drawing.Point(280, 296);
			this.comboBoxContests.Name = "comboBoxContests";
			this.comboBoxContests.Size = new System.Drawing.Size(121, 21);
			this.comboBoxContests.TabIndex = 18;
			this.comboBoxContests.Text = "Auto Detect";
			this.comboBoxContests.SelectedIndexChanged += new System.EventHandler(this.comboBoxContests_SelectedIndexChanged);
			// 
			// labelContestOverride
			// 
			this.labelContestOverride.Location = new System.Drawing.Point(184, 296);
			this.labelContestOverride.Name = "labelContestOverride";
			this.labelContestOverride.Size = new System.Drawing.Size(96, 23);
			this.labelContestOverride.TabIndex = 19;
			this.labelContestOverride.Text = "Contest Override";
			// 
			// checkBoxGenericSRX
			// 
			this.checkBoxGenericSRX.Enabled = false;
			this.checkBoxGenericSRX.Location = new System.Drawing.Point(16, 296);
			this.checkBoxGenericSRX.Name = "checkBoxGenericSRX";
			this.checkBoxGenericSRX.Size = new System.Drawing.Size(144, 24);
			this.checkBoxGenericSRX.TabIndex = 20;
			this.checkBoxGenericSRX.Text = "Generic SRX Field";
			// 
			// checkBoxAutoTimeIncrement
			// 
			this.checkBoxAutoTimeIncrement.Location = new System.Drawing.Point(184, 264);
			this.checkBoxAutoTimeIncrement.Name = "checkBoxAutoTimeIncrement";
			this.checkBoxAutoTimeIncrement.Size = new System.Drawing.Size(128, 24);
			this.checkBoxAutoTimeIncrement.TabIndex = 21;
			this.checkBoxAutoTimeIncrement.Text = "Auto Time Increment";
			// 
			// MainForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(504, 328);
			this.Controls.Add(this.checkBoxAutoTimeIncrement);
			this.Controls.Add(this.checkBoxGenericSRX);
			this.Controls.Add(this.labelContestOverride);
			this.Controls.Add(this.comboBoxContests);
			this.Controls.Add(this.buttonHelp);
			this.Controls.Add(this.labelOptions);
			this.Controls.Add(this.checkExtrapolate);
			this.Controls.Add(this.Quit);
			this.Controls.Add(this.labelOutputFileTypeValue);
			this.Controls.Add(this.labelInputFileTypeValue);
			this.Controls.Add(this.labelOutputFileType);
			this.Controls.Add(this.labelInputFileType);
			this.Controls.Add(this.LicenseButton);
			this.Controls.Add(this.AboutButton);
			this.Controls.Add(this.OutputFileLabel);
			this.Controls.Add(this.InputFileLabel);
			this.Controls.Add(this.OutputFileBrowseButton);
			this.Controls.Add(this.InputFileBrowseButton);
			this.Controls.Add(this.OutputFileTextBox);
			this.Controls.Add(this.InputFileTextBox);
			this.Controls.Add(this.ConvertButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "MainForm";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Text = "LogConv";
			this.Load += new System.EventHandler(this.MainForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.myErrorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main( string[] args ) 
		{
			Application.Run(new MainForm());

		}

		/// <summary>
		/// The license check runs first, so the title and the License button reflect demo mode
		/// before the form is used. The combo box starts with the text "Auto Detect", which is not
		/// one of its items, so ContestOverride changes only when the user picks an entry.
		/// </summary>
		private void MainForm_Load(object sender, System.EventArgs e)
		{
			try
			{
				CheckLicense();
				// add configurable contests to the drop down box
				foreach (ContestType ct in Enum.GetValues(typeof(ContestType)))
				{
					this.comboBoxContests.Items.Add(ct);
				}
			}
			catch (Exception Ex)
			{
				MessageBox.Show(Ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		private void ConvertButton_Click(object sender, System.EventArgs e)
		{
			// Every control's error icon is cleared, and each empty text box is flagged. Controls
			// holds the output box before the input box, so when both are empty, focus ends on the
			// input box.
			bool goForBroke = true;
			try
			{
				// check for empty file names; a copy is walked, as SetError may add to Controls
				foreach (System.Windows.Forms.Control ctrl in new ArrayList(this.Controls))
				{
					this.myErrorProvider.SetError(ctrl, "");
					if ((ctrl is System.Windows.Forms.TextBox) && (ctrl.Text == ""))
					{
						this.myErrorProvider.SetError(ctrl, "Filename required.");
						ctrl.Focus();
						goForBroke = false;
					}
				}
				if (!goForBroke)
					return;
				// The first line of the results is the license or demo notice for this run.
				messageList.Clear();
				if (LogFile.DemoMode)
				{
					messageList.Add("Demo mode.  Only first 10 QSO's of log will be processed.");
				}
				else
				{
					messageList.Add("Licensed to " + LicenseFile.Callsign);
				}
				DateTime StartTime = DateTime.Now;
				LogFile In = LogFile.GetLogFile(InputFileTextBox.Text, true);
				LogFile Out = LogFile.GetLogFile(OutputFileTextBox.Text, false);

				// Messages from both sides go through WriteMessage, so a message raised by both
				// parse and serialize is listed once.
				In.SetLogCallback(new LogMessage(WriteMessage));
				Out.SetLogCallback(new LogMessage(WriteMessage));

				// apply program options to log
				if (ProgramOptions.ContestOverride != ContestType.Unknown)
					In.Contest = ProgramOptions.ContestOverride;
				// The check box values are stored in ProgramOptions before parsing and
				// serializing, so any later step that reads ProgramOptions sees this run's
				// settings.
				ProgramOptions.Extrapolate = this.checkExtrapolate.Checked;
				ProgramOptions.GenericSRX = this.checkBoxGenericSRX.Checked;
				ProgramOptions.AutoTimeIncrement = this.checkBoxAutoTimeIncrement.Checked;
				
				In.parseLogFile(ProgramOptions.Extrapolate);
				
				// For example, 25 parsed QSOs become RemoveRange(10, 15), leaving 10. The
				// "Finished converting" count below reports the trimmed number.
				if (LogFile.DemoMode)
				{
					// only keep first 10 QSO's if we're in demo mode
					if (In.qsos.Count > 10)
					{
						In.qsos.RemoveRange(10, In.qsos.Count - 10);
					}
				}
				
				// The output log is filled from the parsed input before it is serialized to the
				// output path.
				Out.CopyFrom(In);
				Out.Serialize();
				TimeSpan ExecTime = DateTime.Now - StartTime;
				// The rate is truncated to an int. For example, 500 QSOs in 0.25 s gives 2000 per
				// second. A conversion within the clock's resolution takes no time, and gets no rate.
				messageList.Add("Finished converting " + In.qsos.Count + " QSO's in " + ExecTime.TotalSeconds + " seconds (" + (ExecTime.TotalSeconds > 0 ? (int)(In.qsos.Count / ExecTime.TotalSeconds) : 0) + " per second).");
				
				ResultsDialog ResultsDlg = new ResultsDialog();
				ResultsDlg.ShowDialog();
				ResultsDlg.Dispose();
				// Lets the next input selection propose an output path again.
				UserSuppliedOutputPath = false;
			}
			catch (Exception Ex)
			{
				MessageBox.Show(Ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}

		}

		private void InputFileBrowseButton_Click(object sender, EventArgs e)
		{
			try
			{
				OpenFileDialog OpenFileDlg = new OpenFileDialog();
				string strFilter = "ADIF Files (*.adi)|*.adi" + "|Cabrillo files (*.cbr)|*.cbr" + "|CT Files (*.bin)|*.bin" + "|EQF Files (*.log)|*.log" + "|TRLog files (*.dat)|*.dat" + "|All files (*.*)|*.*";
				OpenFileDlg.Filter = strFilter;
				// FilterIndex is 1-based and follows strFilter's order. The type detected last
				// time picks the starting filter. ADIF and Unknown keep the default first entry,
				// *.adi, and all CT versions share *.bin.
				switch (this.InputFileType)
				{
					case LogFileType.CBR:
						OpenFileDlg.FilterIndex = 2;
						break;
					case LogFileType.CT7:
					case LogFileType.CT8:
					case LogFileType.CT9:
					case LogFileType.CT10:
						OpenFileDlg.FilterIndex = 3;
						break;
					case LogFileType.EQF:
						OpenFileDlg.FilterIndex = 4;
						break;
					case LogFileType.DAT:
						OpenFileDlg.FilterIndex = 5;
						break;
				}
				if (OpenFileDlg.ShowDialog() == DialogResult.OK)
				{
					this.InputFileTextBox.Text = OpenFileDlg.FileName;
				}
				// Runs even when the dialog is cancelled, so the box's current text is detected
				// again and the Convert button is re-evaluated.
				InputFileTextBox_Leave(sender, e);
			}
			catch (Exception Ex)
			{
				MessageBox.Show(Ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		private void OutputFileBrowseButton_Click(object sender, EventArgs e)
		{
			try
			{
				SaveFileDialog SaveFileDlg = new SaveFileDialog();
				string strFilter = "ADIF Files (*.adi)|*.adi" + "|Cabrillo files (*.cbr)|*.cbr";
				SaveFileDlg.Filter = strFilter;
				if (this.OutputFileType == LogFileType.CBR)
				{
					SaveFileDlg.FilterIndex = 2;
				}

				if (SaveFileDlg.ShowDialog() == DialogResult.OK)
				{
					this.OutputFileTextBox.Text = SaveFileDlg.FileName;
				}
				// Runs even on cancel, which also marks the output path as user supplied.
				OutputFileTextBox_Leave(sender, e);
			}
			catch (Exception Ex)
			{
				MessageBox.Show(Ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		private void AboutButton_Click(object sender, EventArgs e)
		{
			try
			{
				AboutDialog AboutDlg = new AboutDialog();
				AboutDlg.ShowDialog();
			}
			catch (Exception Ex)
			{
				MessageBox.Show(Ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// Sets the static LogFile.DemoMode, which ConvertButton_Click and ResultsDialog read. The
		/// License button stays usable only in demo mode.
		/// </summary>
		private void CheckLicense()
		{
			LogFile.DemoMode = LicenseFile.IsDemoMode();
			if (LogFile.DemoMode)
			{
				this.LicenseButton.Enabled = true;
				this.Text = "LogConv - Demo Version";
				return;
			}
			this.LicenseButton.Enabled = false;
			this.Text = "LogConv - Licensed to " + LicenseFile.Callsign;
		}

		private void LicenseButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				Process apply_license = new Process();
				apply_license.StartInfo.WorkingDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
				apply_license.StartInfo.FileName = "ApplyLicense.exe";
				apply_license.StartInfo.CreateNoWindow = false;
				apply_license.Start();
				apply_license.WaitForExit();
				// Only exit code 1 re-reads the license. Any other code leaves the title and mode
				// as they were.
				if (apply_license.ExitCode == 1)
					CheckLicense();
			}
			catch (Exception Ex)
			{
				MessageBox.Show(Ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// Extrapolation is offered only for ADIF output. An empty box resets the type to Unknown
		/// but leaves the old type label showing.
		/// </summary>
		private void OutputFileTextBox_Leave(object sender, System.EventArgs e)
		{
			try
			{
				if (this.OutputFileTextBox.Text != string.Empty)
				{
					OutputFileType = LogFile.GetLogFileType(this.OutputFileTextBox.Text, false);
					if ((OutputFileType != LogFileType.Unknown) && fileFormatNames.Contains(OutputFileType))
					{
						this.labelOutputFileTypeValue.Text = (string)fileFormatNames[OutputFileType];
					}
					else
					{
						this.labelOutputFileTypeValue.Text = "";
					}
					if (OutputFileType == LogFileType.ADIF)
					{
						this.checkExtrapolate.Enabled = true;
					}
					else
					{
						this.checkExtrapolate.Enabled = false;
					}
				}
				else
				{
					OutputFileType = LogFileType.Unknown;
				}
				UserSuppliedOutputPath = true;
				this.ConvertButton.Enabled = ((InputFileType != LogFileType.Unknown) && (OutputFileType != LogFileType.Unknown));
			}
			catch (Exception Ex)
			{
				MessageBox.Show(Ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// Runs on leaving the box and after the input Browse dialog closes. An empty box leaves
		/// the previous input type in effect.
		/// </summary>
		private void InputFileTextBox_Leave(object sender, System.EventArgs e)
		{
			try
			{
				if (this.InputFileTextBox.Text != string.Empty)
				{
					InputFileType = LogFile.GetLogFileType(this.InputFileTextBox.Text, true);
					if ((InputFileType != LogFileType.Unknown) && fileFormatNames.Contains(InputFileType))
					{
						this.labelInputFileTypeValue.Text = (string)fileFormatNames[InputFileType];
						if (!UserSuppliedOutputPath)
						{
							// Cuts the path at its last dot: "C:\logs\test.adi" gives
							// "C:\logs\test", then ".cbr" is appended. With no dot, LastIndexOf
							// returns -1, Substring throws, and the catch below shows the message.
							string file_root = this.InputFileTextBox.Text.Substring(0, this.InputFileTextBox.Text.LastIndexOf("."));
							// ADIF input proposes Cabrillo output, and every other known input
							// proposes ADIF. The extrapolate option follows the proposed output
							// type.
							if (InputFileType == LogFileType.ADIF)
							{
								OutputFileType = LogFileType.CBR;
								this.labelOutputFileTypeValue.Text = (string)fileFormatNames[LogFileType.CBR];
								this.OutputFileTextBox.Text = file_root + ".cbr";
								this.checkExtrapolate.Enabled = false;
							}
							else
							{
								OutputFileType = LogFileType.ADIF;
								this.labelOutputFileTypeValue.Text = (string)fileFormatNames[LogFileType.ADIF];
								this.OutputFileTextBox.Text = file_root + ".adi";
								this.checkExtrapolate.Enabled = true;
							}
						}
					}
					else
					{
						this.labelInputFileTypeValue.Text = "Unknown";
						MessageBox.Show("LogConv cannot determine the file type of " + Path.GetFileName(this.InputFileTextBox.Text) + ". Conversion will not be possible.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
					// The generic SRX option applies only to ADIF input. This check runs even
					// after the type was reported as unknown.
					if (InputFileType == LogFileType.ADIF)
					{
						this.checkBoxGenericSRX.Enabled = true;
					}
					else
					{
						this.checkBoxGenericSRX.Enabled = false;
					}
					if (InputFileType == LogFileType.EQF)
					{
						MessageBox.Show(EqfFile.FileTypeWarning(this.InputFileTextBox.Text), "Information", MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
				}
				// Recomputed here because the input type, and possibly the proposed output type,
				// have just changed.
				this.ConvertButton.Enabled = ((InputFileType != LogFileType.Unknown) && (OutputFileType != LogFileType.Unknown));
			}
			catch (Exception Ex)
			{
				MessageBox.Show(Ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		private void Quit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// "readme.htm" is looked up relative to the current working directory first, then at the
		/// fixed install path. The catch shows an error only when a path was chosen.
		/// </summary>
		private void buttonHelp_Click(object sender, System.EventArgs e)
		{
			string readme_file = null;
			try
			{
				// try to find the readme file
				if (File.Exists("readme.htm"))
				{
					readme_file = "readme.htm";
				}
				else if (File.Exists("C:\\Program Files\\TALNORIA Software\\LogConv\\readme.htm"))
				{
					readme_file = "C:\\Program Files\\TALNORIA Software\\LogConv\\readme.htm";
				}

				// start systems default application for readme.htm
				if (readme_file != null)
				{
					// Starting a document path opens it with the program associated with .htm
					// files. Mono on Unix finds xdg-open for a document but never runs it, so it
					// is started directly there.
					if (Environment.OSVersion.Platform == PlatformID.Unix)
						Process.Start("xdg-open", readme_file);
					else
						Process.Start(readme_file);

				}
                else
                {
                    MessageBox.Show("Cannot find readme file.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
			}
			catch (Exception ex)
			{
				if (readme_file != null)
				{
					MessageBox.Show("Failed to display readme file at " + readme_file + "\r\nReturned error was: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
		}

		private void comboBoxContests_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			try
			{
                // The items are the boxed ContestType values added in MainForm_Load, so the cast
                // recovers the enum value.
                ContestType selectedType = (ContestType)comboBoxContests.SelectedItem;
                ProgramOptions.ContestOverride = selectedType;
			}
			catch (Exception Ex)
			{
				MessageBox.Show(Ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		private void checkExtrapolate_CheckedChanged(object sender, System.EventArgs e)
		{

		}
	}
}
