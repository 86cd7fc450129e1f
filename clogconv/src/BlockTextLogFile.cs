using System;

namespace LogConv
{
/*
 * Reads a text based log file block-by-block, requiring less lookups on file access
 */
class BlockTextLogFile : TextLogFile
{
    /// <summary>
    /// Block size in characters: 1048576 = 1024 * 1024, so each read returns at most this many.
    /// </summary>
    private const int bufferSize = 1048576;
    protected int bufferIndex = -1, iCurrChar;
    protected string stringBuffer;

    public BlockTextLogFile()
    {
    }

    // Create using a file name
    public BlockTextLogFile(String newFileName)
    : base(newFileName)
    {
    }

    // Read the next block and return it
    public string readBuffer()
    {
        char[] newCharBuffer = new char[bufferSize];                    // make a new buffer (using char[] so String object is a bit faster because it builds it from char[])
        int iLenRead = textReader.ReadBlock(newCharBuffer, iCurrChar, bufferSize - iCurrChar);    // read new buffer into array, from iCurrChar on

        // Zero chars read means end of input, giving an empty string. Otherwise the string is cut
        // to the chars read, dropping the unfilled parts of the array.
        if(iLenRead == 0)
            return "";
        else
            return new string(newCharBuffer).Substring(iCurrChar, iLenRead);
    }
}
}
