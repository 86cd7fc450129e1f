using System;
using System.IO;

namespace LogConv
{
    /// <summary>
    /// Reads a TR Log .dat log: a title line and a column header line, then one fixed-column line
    /// per QSO. The log names no contest, so Contest stays as the caller set it.
    /// </summary>
    class DatFile : FixedWidthLogFile
    {
        const string headerLine = "band    date    time  qso#  call";

        public DatFile(string newFileName) : base(newFileName)
        {
            this.defineColumns(null);
        }

        public override void defineColumns(string buffer)
        {
            this.columns.Add(new ColumnType(FieldNameType.Band, "BAND", 0, 3));
            this.columns.Add(new ColumnType(FieldNameType.Mode, "MODE", 3, 3));
            this.columns.Add(new ColumnType(FieldNameType.Date, "DATE", 7, 9));
            this.columns.Add(new ColumnType(FieldNameType.TimeOn, "TIME", 17, 5));
            this.columns.Add(new ColumnType(FieldNameType.QsoNum, "QSO#", 23, 5));
            this.columns.Add(new ColumnType(FieldNameType.Callsign, "CALL", 29, 14));
            this.columns.Add(new ColumnType(FieldNameType.RSTSent, "SENT", 44, 3));
            this.columns.Add(new ColumnType(FieldNameType.RSTReceived, "RCVD", 49, 3));
            this.columns.Add(new ColumnType(FieldNameType.ContestInformationReceived, "EXCH", 53, 4));
        }

        internal override void parseFile()
        {
            this.textReader = new StreamReader(this.fileName, System.Text.Encoding.ASCII);
            string line;
            // The lines up to and including the column header line are skipped.
            while ((line = this.textReader.ReadLine()) != null && line.ToLower().IndexOf(headerLine) == -1)
            {
            }
            // Only QSO lines are read: longer than 40 characters, with the mode at columns 3-5.
            while ((line = this.textReader.ReadLine()) != null)
            {
                if (line.Length > 40 && (line.Substring(3, 3) == "CW " || line.Substring(3, 3) == "SSB"))
                    this.qsos.Add(this.parseQSO(line));
            }
            this.textReader.Close();
        }

        internal override void NormalizeFields()
        {
            for (int i = 0; i < this.columns.Count; i++)
            {
                ColumnType column = (ColumnType)this.columns[i];
                string value = (string)column.fieldValue;
                switch (column.name)
                {
                    case "BAND":
                        // The band is given in metres, e.g. "20" for Band20M.
                        if (!Enum.IsDefined(typeof(BandType), "Band" + value + "M"))
                            throw new Exception("Invalid band identifier encountered: " + value);
                        column.fieldValue = Enum.Parse(typeof(BandType), "Band" + value + "M");
                        break;
                    case "DATE":
                        // dd-Mon-yy to yyyyMMdd; a two-digit year under 50 is 20yy, else 19yy.
                        int year = Convert.ToInt32(value.Substring(7, 2));
                        int month = (int)Enum.Parse(typeof(MonthType), value.Substring(3, 3), true);
                        column.fieldValue = (year < 50 ? 2000 + year : 1900 + year).ToString() +
                            month.ToString("00") + value.Substring(0, 2);
                        break;
                    case "TIME":
                        // hh:mm to HHmmss
                        column.fieldValue = value.Replace(":", "") + "00";
                        break;
                }
                this.columns[i] = column;
            }
        }
    }
}
