using System;
using System.Collections;
using System.Globalization;
using System.Reflection;

namespace LogConv
{
    /// <summary>
    /// One column of a fixed-width QSO line. fieldValue holds the column's text once extracted and
    /// whatever NormalizeFields turns it into.
    /// </summary>
    internal struct ColumnType
    {
        public FieldNameType fieldName;
        public string name;
        public int offset;
        public int size;
        public object fieldValue;

        public ColumnType(FieldNameType fieldName, string name, int offset, int size)
        {
            this.fieldName = fieldName;
            this.name = name;
            this.offset = offset;
            this.size = size;
            this.fieldValue = null;
        }
    }

    /// <summary>
    /// Base for text logs that hold one QSO per line in fixed columns; subclasses lay out columns.
    /// </summary>
    class FixedWidthLogFile : TextLogFile
    {
        protected ArrayList columns = new ArrayList();

        public FixedWidthLogFile() : base() { }
        public FixedWidthLogFile(string newFileName) : base(newFileName) { }

        public virtual void defineColumns(string buffer) { }

        public virtual QSO parseQSO(string line)
        {
            ExtractFields(line);
            NormalizeFields();
            QSO qso = new QSO();
            StoreRecordInfo(qso, ref columns);
            return qso;
        }

        /// <summary>
        /// Each column gets its text at its offset and size, trimmed; "" where the line is shorter.
        /// </summary>
        public virtual void ExtractFields(string line)
        {
            for (int i = 0; i < columns.Count; i++)
            {
                ColumnType column = (ColumnType)columns[i];
                if (line.Length > column.offset)
                    column.fieldValue = line.Substring(column.offset, Math.Min(column.size, line.Length - column.offset)).Trim();
                else
                    column.fieldValue = "";
                columns[i] = column;
            }
        }

        /// <summary>
        /// Stores each column with a value into the QSO field its FieldNameType names, or for
        /// FieldNameType.Unknown the field its name names; columns QSO has no field for are skipped.
        /// Date (yyyyMMdd) with TimeOn or TimeOff (HHmmss) gives timeOn and timeOff.
        /// </summary>
        internal void StoreRecordInfo(QSO qso, ref ArrayList recordColumns)
        {
            string date = null, timeOn = "000000", timeOff = null;
            foreach (ColumnType column in recordColumns)
            {
                string text = Convert.ToString(column.fieldValue);
                if (text == "")
                    continue;
                switch (column.fieldName)
                {
                    case FieldNameType.Date:
                        date = text;
                        continue;
                    case FieldNameType.TimeOn:
                        timeOn = text;
                        continue;
                    case FieldNameType.TimeOff:
                        timeOff = text;
                        continue;
                }
                FieldInfo field = typeof(QSO).GetField(column.fieldName == FieldNameType.Unknown ?
                    column.name : column.fieldName.ToString());
                if (field == null)
                    continue;
                try
                {
                    object value = column.fieldValue;
                    if (value is string && field.FieldType != typeof(string) && field.FieldType != typeof(object))
                    {
                        if (field.FieldType.IsEnum)
                        {
                            value = Enum.Parse(field.FieldType, text, true);
                            if (!Enum.IsDefined(field.FieldType, value))
                                throw new FormatException();
                        }
                        else
                            value = Convert.ChangeType(text, field.FieldType, CultureInfo.InvariantCulture);
                    }
                    field.SetValue(qso, value);
                }
                catch (Exception)
                {
                    LogFile.CallbackMessage(LogLevelType.Warning, "Unknown value for the field " + column.name + " - " + text);
                }
            }
            if (date == null)
                return;
            try
            {
                qso.timeOn = DateTime.ParseExact(date + timeOn, "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
                if (timeOff != null)
                    qso.timeOff = DateTime.ParseExact(date + timeOff, "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                LogFile.CallbackMessage(LogLevelType.Warning, "Invalid date/time - " + date + " " + timeOn + " " + timeOff);
            }
        }
    }
}
