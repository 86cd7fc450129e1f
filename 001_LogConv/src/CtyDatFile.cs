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
            try
            {
                // The path argument is replaced by a fixed path, so the passed file name is never
                // used.
                newFileName = @"c:\temp\cty.dat";
				this.textReader = new StreamReader(newFileName, System.Text.Encoding.ASCII);
				string line = null;
                line = textReader.ReadLine();
				while (line != null)
				{
                    line = textReader.ReadLine();
				}
			}
			catch (Exception)
			{
			}
		}
    }
}
