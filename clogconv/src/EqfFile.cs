/*
 * Reads a fixed-width log file in which each line is one QSO record with fields at fixed character
 * offsets. The file constructor opens the file and reads the first line. It takes the contest from
 * characters 220–255 of that line, then lays out the columns for that contest through
 * defineColumns. parseFile later reuses that already-read line before reading the rest, handing
 * each line to parseQSO. NormalizeFields turns each column's raw text into typed values using
 * lookup tables that CommonStartup builds, and both constructors call CommonStartup before
 * anything else.
 */
using System;
using System.Text;
using System.IO;

namespace LogConv
{
	internal class EqfFile : FixedWidthLogFile
	{
		#region constructors

        /// <summary>
        /// Maps the right-trimmed text from characters 220–255 of the first line to a contest.
        /// Several texts share one ContestType, so the phone/CW distinction is not kept in Contest.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        private System.Collections.SortedList contestNames;
        /// <summary>
        /// Maps the text of a BAND column to a BandType; NormalizeFields throws for any text not
        /// listed here.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        private System.Collections.SortedList bandNames;
        /// <summary>
        /// Mode aliases that ParseMode consults only after the text fails to match a ModeType name
        /// directly.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public System.Collections.SortedList modeNames;
        /// <summary>
        /// Keyed by FieldNameType with header text as the value, the reverse direction of the other
        /// three tables.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        private System.Collections.SortedList fieldNames;
        /// <summary>
        /// Holds the line most recently read. The constructor fills it with the first record so its
        /// contest text can be inspected, and parseFile parses it before reading further; it is
        /// null once the reader reaches end of file.
        /// </summary>
        private string buffer;

        /// <summary>
        /// Builds all four lookup tables from scratch. SortedList.Add throws ArgumentException on a
        /// repeated key, so each key must stay unique within its table. Keys are compared
        /// case-sensitively by the default comparer, so file text must match the listed case
        /// exactly: "usb" would not find the "USB" entry.
        /// </summary>
        public void CommonStartup()
        {
            this.contestNames = new System.Collections.SortedList();
            this.contestNames.Add("ARRL 10-Meter", ContestType.ARRL_10M);
            this.contestNames.Add("ARRL 160-Meter", ContestType.ARRL_160M);
            this.contestNames.Add("ARRL International DX - Phone", ContestType.ARRL_DX); // may be phone or CW; determine mode later
            this.contestNames.Add("ARRL International DX - CW", ContestType.ARRL_DX);
            this.contestNames.Add("ARRL RTTY", ContestType.ARRL_RTTY); 
            this.contestNames.Add("ARRL Sweepstakes - Phone", ContestType.ARRL_SS); // may be phone or CW; determine mode later
            this.contestNames.Add("ARRL Sweepstakes - CW", ContestType.ARRL_SS);
            this.contestNames.Add("ARRL VHF - January QSO Party", ContestType.ARRL_VHF_QP);
            this.contestNames.Add("ARRL VHF - JUNE QSO Party", ContestType.ARRL_VHF_QP);
            this.contestNames.Add("ARRL VHF - September QSO Party", ContestType.ARRL_VHF_SS);
            this.contestNames.Add("California QSO Party", ContestType.CQP);
            this.contestNames.Add("CQ WW 160 Meter CW", ContestType.CQ_160M); // may be phone or CW; determine mode later
            this.contestNames.Add("CQ WW 160 Meter Phone", ContestType.CQ_160M);
            this.contestNames.Add("CQ VHF CONTEST", ContestType.CQ_VHF); // may be phone or CW; determine mode later
            this.contestNames.Add("CQ WW DX Contest - Phone", ContestType.CQWW); // may be phone or CW; determine mode later
            this.contestNames.Add("CQ WW DX Contest - CW", ContestType.CQWW);
            this.contestNames.Add("Field Day", ContestType.ARRL_FD);
            this.contestNames.Add("IARU HF Contest", ContestType.IARU);
            this.contestNames.Add("JAPAN INTERNATIONAL DX CONTEST", ContestType.JIDX);
            this.contestNames.Add("MI QSO PARTY", ContestType.MI_QP);
            this.contestNames.Add("NA QSO Party - Phone", ContestType.NA_QP);
            this.contestNames.Add("NA QSO Party - CW", ContestType.NA_QP);
            this.contestNames.Add("Ten-Ten Contest", ContestType.TEN_TEN);


            this.bandNames = new System.Collections.SortedList();
            bandNames.Add("160", BandType.Band160M);
            bandNames.Add("80", BandType.Band80M);
            bandNames.Add("60", BandType.Band60M);
            bandNames.Add("40", BandType.Band40M);
            bandNames.Add("30", BandType.Band30M);
            bandNames.Add("20", BandType.Band20M);
            bandNames.Add("17", BandType.Band17M);
            bandNames.Add("15", BandType.Band15M);
            bandNames.Add("12", BandType.Band12M);
            bandNames.Add("10", BandType.Band10M);
            bandNames.Add("6", BandType.Band6M);
            bandNames.Add("2", BandType.Band2M);
            bandNames.Add("222", BandType.Band222);
            bandNames.Add("432", BandType.Band432);
            bandNames.Add("902", BandType.Band902);
            bandNames.Add("1GH", BandType.Band1G);
            bandNames.Add("2GH", BandType.Band2G);
            bandNames.Add("3GH", BandType.Band3G);
            bandNames.Add("5GH", BandType.Band5G);
            bandNames.Add("10G", BandType.Band10G);
            bandNames.Add("24G", BandType.Band24G);
            bandNames.Add("LGT", BandType.BandLight);

            this.modeNames = new System.Collections.SortedList();
            modeNames.Add("DIG", ModeType.RTTY);
            modeNames.Add("FSK", ModeType.RTTY);
            modeNames.Add("LSB", ModeType.SSB);
            modeNames.Add("MFSK", ModeType.MFSK16);
            modeNames.Add("PSK", ModeType.PSK31);
            modeNames.Add("PSK3", ModeType.PSK31);
            modeNames.Add("PSK6", ModeType.PSK63);
            modeNames.Add("REP", ModeType.FM);
            modeNames.Add("USB", ModeType.SSB);
            
            this.fieldNames = new System.Collections.SortedList();
            fieldNames.Add(FieldNameType.Age, "AGE");
            fieldNames.Add(FieldNameType.ArrlSection, "ARRLSECTION");
            fieldNames.Add(FieldNameType.Band, "BAND");
            fieldNames.Add(FieldNameType.Callsign, "CALL-WORKED");
            fieldNames.Add(FieldNameType.Check, "CK");
            fieldNames.Add(FieldNameType.Class, "CLASS");
            fieldNames.Add(FieldNameType.ITUZone, "ITUZONE");
            fieldNames.Add(FieldNameType.Mode, "MODE");
            fieldNames.Add(FieldNameType.Date, "DATE");
            fieldNames.Add(FieldNameType.Mults, "MULTS");
            fieldNames.Add(FieldNameType.Name, "NAME");
            fieldNames.Add(FieldNameType.TransmitterPowerReceived, "POWER");
            fieldNames.Add(FieldNameType.Points, "PTS");
            fieldNames.Add(FieldNameType.Precedence, "P");
            fieldNames.Add(FieldNameType.Operator, "OP");
            fieldNames.Add(FieldNameType.Qth, "QTH");
            fieldNames.Add(FieldNameType.QsoNum, "QSO#");
            fieldNames.Add(FieldNameType.ContestInformationReceived, "RCVD");
            fieldNames.Add(FieldNameType.RSTReceived, "RST_RCVD");
            fieldNames.Add(FieldNameType.RSTSent, "SENT");
            fieldNames.Add(FieldNameType.SerialNumberReceived, "SERIALNUM");
            fieldNames.Add(FieldNameType.SerialNumberSent, "STX");
            fieldNames.Add(FieldNameType.TimeOn, "TIME");
            fieldNames.Add(FieldNameType.Zone, "ZONE");
        }

		/// <summary>
		/// Builds the lookup tables only. It opens no file and sets no Contest, so buffer holds no
		/// line for parseFile to process.
		/// </summary>
		public EqfFile()
		{
            this.CommonStartup();
		}

		/// <summary>
		/// The first line must exist and reach character 256. An empty file leaves buffer null and
		/// the Substring below throws NullReferenceException, and a shorter first line throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public EqfFile(string newFileName): base(newFileName)
		{
            this.CommonStartup();
            this.fileName = newFileName;
            this.textReader = new StreamReader(this.fileName, System.Text.Encoding.ASCII);
            // The first record is read here and kept. It serves both as the contest marker and as
            // the first QSO that parseFile stores.
            this.buffer = this.textReader.ReadLine();

            // Determine contest type from file
            string contestName = this.buffer.Substring(220, 36).TrimEnd(new char[] { ' ' });
            // The SortedList indexer returns null for a missing key, so this test covers any
            // unlisted text. Year is taken from the first four characters, the start of the DATE
            // column, only when the contest is recognised.
            if (this.contestNames[contestName] != null)
            {
                this.Contest = (ContestType)this.contestNames[contestName];
                this.Year = this.buffer.Substring(0, 4);
            }
            else
            {
                this.Contest = ContestType.GENERAL_QSO; // Assume generic if we don't recognize the comment string
            }

            // Must come after Contest is set, since the layout branches on it. With an
            // unrecognised text, GENERAL_QSO gets STATE at 82, SENT at 166 and RCVD at 176, and
            // nothing at 256.
            this.defineColumns(buffer);
        }

        /// <summary>
        /// Define tab stop locations and field names, as appropriate for the particular contest type.
        /// Implemented as a specific function so the method can be replaced by an extended class.
        /// </summary>
        public override void defineColumns(string buffer)
        {
            // Each column is a start offset and a length within the line. The shared fields from
            // DATE through CITY fill characters 0–81 back to back; for example, TIME_ON starts at
            // 8 because DATE covers 0–7.
            this.columns.Add(new ColumnType(FieldNameType.Date, "DATE", 0, 8));
            this.columns.Add(new ColumnType(FieldNameType.TimeOn, "TIME_ON", 8, 6));
            this.columns.Add(new ColumnType(FieldNameType.TimeOff, "TIME_OFF", 14, 6));
            this.columns.Add(new ColumnType(FieldNameType.Callsign, "CALLSIGN", 20, 12));
            this.columns.Add(new ColumnType(FieldNameType.Name, "NAME", 32, 25));
            this.columns.Add(new ColumnType(FieldNameType.City, "CITY", 57, 25));

            // Characters 82–86 hold the received exchange for ARRL_RTTY and a state for most
            // contests. CQ_160M maps nothing there and reads its location from 87–94 as QTH
            // instead.
            if (this.Contest == ContestType.ARRL_RTTY)
            {
                this.columns.Add(new ColumnType(FieldNameType.ContestInformationReceived, "RCVD", 82, 5));
            }
            else if (this.Contest != ContestType.CQ_160M)
            {
                this.columns.Add(new ColumnType(FieldNameType.State, "STATE", 82, 5));
            }

            if (this.Contest == ContestType.CQ_160M)
            {
                this.columns.Add(new ColumnType(FieldNameType.Qth, "QTH", 87, 8));
            }

            // Characters 95–118 and 131–135 are not mapped for any contest.
            this.columns.Add(new ColumnType(FieldNameType.Iota, "IOTA", 119, 6));
            this.columns.Add(new ColumnType(FieldNameType.GridSquare, "GRIDSQUARE", 125, 6));
            this.columns.Add(new ColumnType(FieldNameType.County, "COUNTY", 136, 20));
            this.columns.Add(new ColumnType(FieldNameType.TenTenNum, "TENTEN", 156, 6));
            this.columns.Add(new ColumnType(FieldNameType.Prefix, "PREFIX", 162, 4));

            // The two ARRL VHF contests get no SENT column. For all others, 166–175 holds the sent
            // exchange, of which NormalizeFields keeps only the part before the first space.
            if (this.Contest != ContestType.ARRL_VHF_QP &&
                this.Contest != ContestType.ARRL_VHF_SS)
            {
                this.columns.Add(new ColumnType(FieldNameType.Sent, "SENT", 166, 10));
            }

            // Characters 176–185 carry the contest-specific received exchange under a different
            // field per contest. Sweepstakes splits the range into serial number 176–179,
            // precedence 181 and check 183–184, leaving 180, 182 and 185 unread.
            if (this.Contest == ContestType.ARRL_FD)
            {
                this.columns.Add(new ColumnType(FieldNameType.Class, "CLASS", 176, 10));
            }
            else if (this.Contest == ContestType.ARRL_SS)
            {
                this.columns.Add(new ColumnType(FieldNameType.SerialNumberReceived, "SERIALNUM", 176, 4));
                this.columns.Add(new ColumnType(FieldNameType.Precedence, "P", 181, 1));
                this.columns.Add(new ColumnType(FieldNameType.Check, "CK", 183, 2));
            }
            else if (this.Contest == ContestType.ARRL_RTTY ||
                     this.Contest == ContestType.ARRL_DX)
            {
                this.columns.Add(new ColumnType(FieldNameType.RSTReceived, "RST_RECEIVED", 176, 10));
            }
            else if (this.Contest == ContestType.NA_QP ||
                     this.Contest == ContestType.TEN_TEN)
            {
                this.columns.Add(new ColumnType(FieldNameType.Name, "NAME", 176, 10));
            }
            else
            {
                this.columns.Add(new ColumnType(FieldNameType.ContestInformationReceived, "RCVD", 176, 10));
            }

            // FREQ, MODE and transmitter power sit back to back from 186 to 202, and the two QSL
            // flags are single characters at 203 and 204.
            this.columns.Add(new ColumnType(FieldNameType.Freq, "FREQ", 186, 9));
            this.columns.Add(new ColumnType(FieldNameType.Mode, "MODE", 195, 4));
            this.columns.Add(new ColumnType(FieldNameType.TransmitterPower, "TRANSMITTERPOWER", 199, 4));
            this.columns.Add(new ColumnType(FieldNameType.QSLSent, "QSL_SENT", 203, 1));
            this.columns.Add(new ColumnType(FieldNameType.QSLRcvd, "QSL_RCVD", 204, 1));
            // INFORMATION reads the same 220–255 range that the constructor used to detect the
            // contest.
            this.columns.Add(new ColumnType(FieldNameType.Comment, "INFORMATION", 220, 36));

            // Characters 256–264 hold a second contest-specific value; contests not listed here,
            // GENERAL_QSO included, leave that range unmapped.
            switch (this.Contest)
            {
                case ContestType.ARRL_10M:
                case ContestType.ARRL_160M:
                case ContestType.ARRL_SS:
                case ContestType.CQP:
                case ContestType.ARRL_FD:
                case ContestType.JIDX:
                case ContestType.MI_QP:
                    this.columns.Add(new ColumnType(FieldNameType.Qth, "QTH", 256, 9));
                    break;
                case ContestType.ARRL_DX:
                    this.columns.Add(new ColumnType(FieldNameType.ContestInformationReceived, "RCVD", 256, 9));
                    break;
                case ContestType.CQWW:
                    this.columns.Add(new ColumnType(FieldNameType.CQZone, "CQZONE", 256, 9));
                    break;
                case ContestType.IARU:
                    this.columns.Add(new ColumnType(FieldNameType.ITUZone, "ITUZONE", 256, 9));
                    break;
                default:
                    break;
            }

            // OP at 272–280 is added for every contest. Only MI_QP also reads a sent serial number
            // from 284–287.
            this.columns.Add(new ColumnType(FieldNameType.Operator, "OP", 272, 9));

            if (this.Contest == ContestType.MI_QP)
            {
                this.columns.Add(new ColumnType(FieldNameType.SerialNumberSent, "STX", 284, 4));
            }
        }

        #endregion
		#region parsing

        /// <summary>
        /// The record in buffer is added before ReadLine is called, so the constructor's first line
        /// becomes the first QSO. The finally block closes the reader whether the loop ends at end
        /// of file or parseQSO throws.
        /// </summary>
        internal override void parseFile()
        {
            // buffer is filled already from contest type test; process it before entering the loop that gets the next QSO
            try
            {
                do
                {
                    this.qsos.Add(this.parseQSO(buffer));
                    // ReadLine returns null at end of file, which ends the loop before a null line
                    // could be parsed.
                    this.buffer = this.textReader.ReadLine();
                } while (this.buffer != null);
            }
            // A line that cannot be parsed stops the read, and its error reaches the caller, so a
            // part of the log is never converted as if it were the whole.
            finally
            {
                this.textReader.Close();
            }
        }

        /// <summary>
        /// Tries the text as an exact, case-sensitive ModeType name first and falls back to the
        /// modeNames aliases, so USB becomes SSB and PSK becomes PSK31. Text matching neither
        /// throws an Exception that names the text.
        /// </summary>
        public ModeType ParseMode (string field_value)
        {
            ModeType m;
            if (Enum.IsDefined(typeof(ModeType), field_value))
            {
                m = (ModeType)Enum.Parse(typeof(ModeType), field_value);
            }
            else if (this.modeNames.Contains(field_value))
            {
                m = (ModeType)this.modeNames[field_value];
            }
            else
            {
                throw new Exception("Invalid mode identifier encountered: " + field_value);
            }

            return (m);
        }

        /// <summary>
        /// Rewrites each column's raw text as a typed value, dispatching on the column's name
        /// string rather than its FieldNameType. A column added under a different name, such as
        /// RST_RECEIVED, skips conversion. Convert.ToString turns a null object into an empty
        /// string, so empty and missing values both end up as null.
        /// </summary>
        internal override void NormalizeFields()
        {
            for (int i = 0; i < this.columns.Count; i++)
            {
                string fieldValue;
                ColumnType column = (ColumnType)this.columns[i];
                fieldValue = Convert.ToString(column.fieldValue);
                if (fieldValue.Length > 0)
                {
                    switch (column.name)
                    {
                        case ("BAND"):
                            // IndexOfKey returns -1 for an unlisted band, which stops
                            // normalisation with an exception instead of passing the raw text on.
                            if (this.bandNames.IndexOfKey(fieldValue) != -1)
                            {
                                column.fieldValue = (BandType)this.bandNames[fieldValue];
                            }
                            else
                            {
                                throw new Exception("Invalid band identifier encountered: " + fieldValue);
                            }
                            break;

                        case ("CQZONE"):
                        case ("ITUZONE"):
                            // A zone written with a slash, such as 3/4, is cleared to null. The
                            // test needs the slash after the first character, so a leading slash
                            // as in /4 leaves the text unchanged.
                            if (fieldValue.IndexOf("/") > 0)
                            {
                                column.fieldValue = null;
                            }
                            break;

                        case ("MODE"):
                            column.fieldValue = ParseMode(fieldValue);
                            break;

                        case ("SENT"):
                            // Keeps only the text before the first space, so 599 05 becomes 599;
                            // text without a space is kept whole.
                            int sentIndex = fieldValue.IndexOf(" ");
                            if (sentIndex != -1)
                            {
                                column.fieldValue = fieldValue.Substring(0, sentIndex);
                            }
                            else
                            {
                                column.fieldValue = fieldValue;
                            }
                            break;

                        case ("STATE"):
                            // Upper-cased text is tried as a StateType name first and then as a
                            // VEProvinceType name. An unknown value is reported as a warning and
                            // left as the raw string.
                            if (Enum.IsDefined(typeof(StateType), column.fieldValue.ToString().ToUpper()))
                            {
                                column.fieldValue = (StateType)Enum.Parse(typeof(StateType), column.fieldValue.ToString().ToUpper());
                            }
                            else if (Enum.IsDefined(typeof(VEProvinceType), column.fieldValue.ToString().ToUpper()))
                            {
                                column.fieldValue = (VEProvinceType)Enum.Parse(typeof(VEProvinceType), column.fieldValue.ToString().ToUpper());
                            }
                            else
                            {
                                LogFile.CallbackMessage(LogLevelType.Warning, "Unknown state detected: " + column.fieldValue);
                            }
                            break;

                        case ("QSL_SENT"):
                        case ("QSL_RCVD"):
                            // Unknown QSL flags become QslStatusType.Unknown after a warning,
                            // unlike STATE, which keeps its raw text.
                            if (Enum.IsDefined(typeof(QslStatusType), column.fieldValue.ToString().ToUpper()))
                            {
                                column.fieldValue = (QslStatusType)Enum.Parse(typeof(QslStatusType), column.fieldValue.ToString().ToUpper());
                            }
                            else
                            {
                                LogFile.CallbackMessage(LogLevelType.Warning, "Unknown QSL status detected: " + column.fieldValue + ". Defaulting to Unknown.");
                                column.fieldValue = QslStatusType.Unknown;
                            }
                            break;

                        default:
                            break;
                    }
                }
                else
                {
                    column.fieldValue = null;
                }

                this.columns[i] = column;    // write it back because the column is a value type copy
            }
        }

        #endregion parsing

        //
        // Utility functions
        //

        /// <summary>
        /// Displays a warning that the input file is being accepted based solely on its extension. 
        /// </summary>
        /// <returns>Warning message</returns>
        public static string FileTypeWarning(string FilePath)
        {
            return ("Input file " + Path.GetFileName(FilePath) + " assumed to be a Log EQF file based solely on the file suffix.  Conversion failure certain if the file is not an Log EQF file.");
        }


    }
}
