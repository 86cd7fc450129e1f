using System;
using System.IO;

namespace LogConv
{
/// <summary>
/// Base for binary logs; neither constructor opens the stream or reader, so both stay null until a
/// subclass assigns them.
/// </summary>
class BinaryLogFile: LogFile
{
    protected FileStream fileStream;                                            // The stream of the file that will be read from
    protected BinaryReader binaryReader;                                        // Helper object to parse a binary file

    // Create instance.
    public BinaryLogFile()
    {
    }

    // Create using a file name
    public BinaryLogFile(String newFileName)
    : base(newFileName)
    {
    }
}
}
