using System.IO;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters;



namespace LogConv {
	/************** TEXT-BASED LOG FILE INHERITED CLASS **************/
	/*	Abstract class designed to provide an interface for all
	**	text-based log files.  Mainly useful if we encounter 
	**	file types that differ only in verbose fields.
	*/
	internal class TextLogFile: LogFile {

		// Variables
		protected FileStream	fileStream;
		/// <summary>
		/// Subclasses open and own these streams, and close them once their QSOs are read.
		/// </summary>
		protected StreamReader	textReader;
		protected StreamWriter	textWriter;
		

		// Default constructor
		public TextLogFile() {
		}

		// Constructor that takes filename as parameter
		public TextLogFile(string newFileName) : base(newFileName) {
		}
	}
}
