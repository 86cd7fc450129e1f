/*
 * LogFile subtype that adds stream fields for text logs; both constructors only forward to the
 * base.
 */
using System.IO;

namespace LogConv
{
    class TextLogFile : LogFile
    {
        protected FileStream fileStream;
        protected StreamReader textReader;
        protected StreamWriter textWriter;

        public TextLogFile() : base() { }
        public TextLogFile(string newFileName) : base(newFileName) { }
    }
}
