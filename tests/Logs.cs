using System;
using System.IO;
using System.Linq;
using System.Text;

namespace LogConv.Tests
{
    /// <summary>
    /// Writes small logs of each input type, laid out as the readers expect them.
    /// </summary>
    public static class Logs
    {
        public static readonly string[] Calls =
            { "K1ABC", "W2XYZ", "DL1AA", "JA1ZZ", "VE3XX", "G4ABC", "F5XYZ", "I2AAA", "OH2BB", "SM5CC", "EA3DD", "PY2EE" };

        /// <summary>ADIF records; each extra field is a tag and value, the value may hold {0} for the QSO's index.</summary>
        public static string Adif(int count, string header, params string[] fields)
        {
            var text = new StringBuilder("Written by another logger\n" + header + "<eoh>\n");
            for (int i = 0; i < count; i++)
            {
                text.Append(Field("call", Calls[i]) + Field("qso_date", "20261128") + Field("time_on", (1200 + i).ToString()));
                for (int f = 0; f + 1 < fields.Length; f += 2)
                    text.Append(Field(fields[f], string.Format(fields[f + 1], i)));
                text.Append("<eor>\n");
            }
            return text.ToString();
        }

        public static string Field(string name, string value) => "<" + name + ":" + value.Length + ">" + value + " ";

        /// <summary>A CT .bin log, by default of the CQWW contest (code 0) with received zones 14, 15, ...: 4096-byte header,
        /// one record per QSO on 20 m CW, then tail bytes.</summary>
        public static byte[] Ct(int version, int count, int tail, byte contest = 0, params string[] exchanges)
        {
            var stream = new MemoryStream();
            var header = new byte[4096];
            Put(header, 0, "CT");
            Put(header, 32, "CT " + version + ".05");
            Put(header, 48, "N0CALL");
            header[256] = contest;
            header[258] = 0;      // category: single op
            Put(header, 500, "4"); // our CQ zone
            header[858] = 1;      // times are UTC
            stream.Write(header);
            for (int i = 0; i < count; i++)
            {
                var record = new byte[version == 10 ? 64 : 50];
                Put(record, 0, Calls[i]);
                Put(record, 16, i < exchanges.Length ? exchanges[i] : (14 + i).ToString());   // received exchange
                record[24] = 4;                          // band: 20 m
                record[25] = 1;                          // mode: CW
                BitConverter.GetBytes((ushort)599).CopyTo(record, 28);
                int seconds = (int)(new DateTime(2026, 11, 28, 12, i, 0) - new DateTime(1970, 1, 1)).TotalSeconds;
                BitConverter.GetBytes(seconds).CopyTo(record, 42);
                if (version == 10)
                    Put(record, 50, "14025.0");
                stream.Write(record);
            }
            stream.Write(new byte[tail]);
            return stream.ToArray();
        }

        static void Put(byte[] bytes, int offset, string text) => Encoding.ASCII.GetBytes(text).CopyTo(bytes, offset);

        /// <summary>A LogEQF log: one fixed-column line per QSO, the contest name in the INFORMATION column.</summary>
        public static string Eqf(int count, string contest)
        {
            var text = new StringBuilder();
            for (int i = 0; i < count; i++)
            {
                var line = new StringBuilder(new string(' ', 290));
                Set(line, 0, "20261128" + (120000 + i * 100) + (120030 + i * 100));
                Set(line, 20, Calls[i]);
                Set(line, 166, "599 04");
                Set(line, 176, "599");
                Set(line, 186, "14.025");
                Set(line, 195, "CW");
                Set(line, 220, contest);
                Set(line, 256, (14 + i).ToString());
                text.Append(line.ToString().TrimEnd() + "\n");
            }
            return text.ToString();
        }

        /// <summary>A TR Log .dat log: a title line, the column header, then QSO lines.</summary>
        public static string Dat(params string[] qsoLines) =>
            "TR LOG  Contest log of N0CALL\n\n Band    Date    Time  QSO#  Call worked      Sent   Rcvd   Exch\n\n" +
            string.Concat(qsoLines.Select(line => line + "\n")) + "\nTotal contacts\n";

        public static string DatLine(string band, string mode, string date, string time, int number, string call, string exchange) =>
            string.Format("{0,3}{1,-3} {2} {3} {4,5} {5,-14} 599  599 {6}", band, mode, date, time, number, call, exchange);

        static void Set(StringBuilder line, int offset, string text)
        {
            line.Remove(offset, text.Length).Insert(offset, text);
        }
    }
}
