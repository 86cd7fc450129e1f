using System;
using System.Text;
using System.IO;

namespace LogConv
{
	/// <summary>
	/// Reads a cty.dat text file line by line; the lines are not kept.
	/// </summary>
	class CtyDatFile
	{
		protected StreamReader textReader;

		public CtyDatFile()
		{
		}

		public CtyDatFile(string newFileName)
		{
            // An error opening or reading the file reaches the caller; the file is closed either
            // way.
            try
            {
				this.textReader = new StreamReader(newFileName, System.Text.Encoding.ASCII);
				string line = textReader.ReadLine();
				while (line != null)
				{
                    line = textReader.ReadLine();
				}
			}
			finally
			{
				if (this.textReader != null)
					this.textReader.Close();
			}
		}
    }
}
