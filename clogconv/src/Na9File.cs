/*
 * Reads a binary log's station header. parseFile opens the file, keeps a reader over it in the
 * inherited binaryReader field, and fills the call, name, address and club fields from the header
 * as ASCII text.
 */
using System;
using System.IO;
using System.Text;

namespace LogConv
{
    class Na9File : BinaryLogFile
    {
        const int NA9_CALL_SIZE = 12;

        byte[] Na9Header;

        public Na9File() { }

        public Na9File(string newFileName) : this()
        {
            this.fileName = newFileName;
        }

        internal override void parseFile()
        {
            FileStream fs = new FileStream(fileName, FileMode.Open);
            binaryReader = new BinaryReader(fs);
            // The header is read as one 800-byte block; the name, address and club fields follow
            // the 12-byte call at fixed offsets.
            Na9Header = binaryReader.ReadBytes(800);

            // Each field decodes its full fixed width, so padding bytes stay in the strings. A
            // file shorter than the header makes ReadBytes return fewer bytes, and these decodes
            // then throw.
            Callsign = Encoding.ASCII.GetString(Na9Header, 0, NA9_CALL_SIZE);
            MyName = Encoding.ASCII.GetString(Na9Header, NA9_CALL_SIZE, 30);
            MyStreet = Encoding.ASCII.GetString(Na9Header, (NA9_CALL_SIZE + 30), 30);
            MyCity = Encoding.ASCII.GetString(Na9Header, (NA9_CALL_SIZE + 60), 30);
            MyState = Encoding.ASCII.GetString(Na9Header, (NA9_CALL_SIZE + 90), 30);
            MyPostalCode = Encoding.ASCII.GetString(Na9Header, (NA9_CALL_SIZE + 120), 5);
            BitConverter.ToChar(Na9Header, (NA9_CALL_SIZE + 125));
            // The club name starts at byte 138, one byte past the 5-byte postal code at bytes 132
            // to 136.
            ClubName = Encoding.ASCII.GetString(Na9Header, (NA9_CALL_SIZE + 126), 30);

        }
    }
}
