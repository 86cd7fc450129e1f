namespace LogConv
{
    /// <summary>
    /// Summary description for BlockTextLogFile.
    /// </summary>
    internal class BlockTextLogFile : TextLogFile
    {
        private const int bufferSize = 1024 * 1024; //Read 1 meg at a time

        protected int bufferIndex = -1;
        protected int iCurrChar;
        protected string stringBuffer;

        public BlockTextLogFile()
        {
        }

        public BlockTextLogFile(string newFileName) : base(newFileName)
        {
        }

        /// <summary>
        /// Read a block of text from the file. This is meant to be used by subclasses
        /// By subclassing and providing a Next() method that draws from this buffer, 
        /// we can provide a sequential lines of a file
        /// </summary>
        public string readBuffer()
        {
            char[] buffer = new char[bufferSize];

            // ReadBlock keeps reading until the requested count is filled or the stream ends, so a
            // count below the room left after iCurrChar means end of file.
            int cchars = textReader.ReadBlock(buffer, iCurrChar, bufferSize - iCurrChar);

            if (cchars == 0)
            {
                // An empty string marks end of input for the subclass's Next() loop.
                return "";
            }

            // The array holds a full megabyte, so trim to the chars read from iCurrChar on: 300
            // chars read gives a 300-char string.
            return new string(buffer).Substring(iCurrChar, cchars);
        }
    }
}
