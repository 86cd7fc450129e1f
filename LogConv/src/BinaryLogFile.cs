/*
 * Extends LogFile with a file stream and binary reader for derived classes; neither constructor
 * here assigns them.
 */
using System.IO;

namespace LogConv
{
    /// <summary>
    /// Summary description for BinaryLogFile.
    /// </summary>
    internal class BinaryLogFile : LogFile
    {
        protected FileStream fileStream;
        protected BinaryReader binaryReader;

        public BinaryLogFile()
        {
        }

        /// <summary>
        /// Passes the file name on to LogFile without opening anything.
        /// </summary>
        public BinaryLogFile(string newFileName) : base(newFileName)
        {
        }
    }
}
