/*
 * Holds a contest log's station header, category values and QSO list, and picks which subclass
 * reads or writes a given file. GetLogFile asks GetLogFileType for a format, which it judges from
 * the first 2000 bytes of an input file or from the extension of an output file, and builds the
 * matching subclass. A caller then runs parseLogFile: it calls the subclass's parseFile to fill
 * the header and qsos, then numbers, time-shifts and normalizes each QSO, and can extrapolate
 * them. The static contestRules table is built by the first constructor call, shared by every
 * instance and passed to each QSO's normalize. CopyFrom moves header data and the QSO list from
 * one log to another, and Serialize writes a log as XML.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.IO;
using System.Xml.Serialization;

namespace LogConv
{
    /// <summary>
    /// XmlRoot names the root element "logfile", and XmlInclude lets the serializer accept a
    /// DatFile instance where a LogFile is expected.
    /// </summary>
    [XmlRoot("logfile")]
    [XmlInclude(typeof(DatFile))]
    public class LogFile
    {
        public static bool DemoMode = true;
        /// <summary>
        /// Set only by the one-argument constructor and used by Serialize as the output path; being
        /// protected, it is skipped by CopyFrom's field loop, so a copy keeps its own file name.
        /// </summary>
        protected string fileName;

        public string AdifVersion;

        [AdifField("call")]
        public string Callsign;
        [AdifField("operator")]
        public string Operator;
        /// <summary>
        /// Backing field of the Contest property; being a public field, it is copied by CopyFrom's
        /// loop and written by XmlSerializer alongside Contest.
        /// </summary>
        public ContestType _Contest;

        [AdifField("app_logconv_year")]
        public string Year;

        [AdifField("app_logconv_contest_category")]
        public ContestCategoryType ContestCategory;
        [AdifField("app_logconv_category_assisted")]
        public string CategoryAssisted;
        [AdifField("app_logconv_category_band")]
        public string CategoryBand;
        [AdifField("app_logconv_category_mode")]
        public string CategoryMode;
        [AdifField("app_logconv_category_operator")]
        public string CategoryOperator;
        [AdifField("app_logconv_category_power")]
        public string CategoryPower;
        [AdifField("app_logconv_category_station")]
        public string CategoryStation;
        [AdifField("app_logconv_category_time")]
        public string CategoryTime;
        [AdifField("app_logconv_category_transmitter")]
        public string CategoryTransmitter;
        [AdifField("app_logconv_category_overlay")]
        public string CategoryOverlay;
        [AdifField("app_logconv_claimed_score")]
        public string ClaimedScore;

         [AdifField("mode")]
        public ModeType Mode;
        [AdifField("band")]
        public BandType Band;
        [AdifField("app_logconv_category")]
        public string Category;

        [AdifField("app_logconv_prec")]
        public string Precedence;
        [AdifField("app_logconv_check")]
        public string Check;
        [AdifField("arrl_sect")]
        public string ArrlSection;
        [AdifField("my_name")]
        public string MyName;
        [AdifField("my_street")]
        public string MyStreet;
        [AdifField("my_city")]
        public string MyCity;
        [AdifField("my_state")]
        public string MyState;
        [AdifField("my_postal_code")]
        public string MyPostalCode;
        [AdifField("my_country")]
        public string MyCountry;
        [AdifField("my_cq_zone")]
        public string MyCQZone;
        [AdifField("my_itu_zone")]
        public string MyITUZone;
        [AdifField("my_gridsquare")]
        public string MyGridsquare;
        [AdifField("my_cnty")]
        public string MyCnty;
        [AdifField("qth")]
        public string MyQth;
        [AdifField("my_iota")]
        public string MyIota;
        [AdifField("my_rig")]
        public string MyRig;
        [AdifField("my_lat")]
        public string MyLatitude;
        [AdifField("my_lon")]
        public string MyLongitude;
        [AdifField("my_sig")]
        public string MySig;
        [AdifField("my_sig_info")]
        public string MySigInfo;

        /// <summary>
        /// XmlIgnore keeps this out of the XML output; as a struct it is never null, so CopyFrom's
        /// loop always copies it.
        /// </summary>
        [XmlIgnore]
        public AddressType address;

        [AdifField("app_logconv_club_name")]
        public string ClubName;

        /// <summary>
        /// This property reads and writes the "cont" entry in Fields, where AdiFile keeps a header
        /// cont field, as LogFile has no Continent field of its own.
        /// </summary>
        [AdifField("cont")]
        public string Continent { get { return GetField("cont"); } set { AddField("cont", value); } }
        [AdifField("app_logconv_zone")]
        public string zone;

        [AdifField("email")]
        public string Email;

        /// <summary>
        /// XmlArrayItem tells the serializer the list holds QSO objects; the constructor creates it
        /// empty and parseLogFile walks it right after parseFile.
        /// </summary>
        [XmlArrayItem(typeof(QSO))]
        public ArrayList qsos;

        /// <summary>
        /// Extra name/value pairs keyed by exact, case-sensitive name; it also backs the Continent
        /// property. CopyFrom hands the same list object to the copy, so both logs then share these
        /// entries.
        /// </summary>
        public SortedList<string, string> Fields = new SortedList<string, string>();

        // Constant Lists
        public List<string> CategoryAssistedValues = new List<string> {"ASSISTED", "NON-ASSISTED"};
        /// <summary>
        /// Like CategoryAssistedValues, each of these value lists is a public instance field: every
        /// log gets its own lists, CopyFrom replaces the target's lists with the source's, and
        /// XmlSerializer writes them out.
        /// </summary>
        public List<string> CategoryBandValues = new List<string> { "ALL", "160M", "80M", "40M", "20M", 
            "15M", "10M", "6M", "2M", "222", "432", "902", "1.2G", "2.3G", "3.4G", "5.7G", "10G", 
            "24G", "47G", "75G", "119G", "142G", "241G", "Light" };
        public List<string> CategoryModeValues = new List<string> { "SSB", "CW", "RTTY", "MIXED" };
        public List<string> CategoryOperatorValues = new List<string> { "SINGLE-OP", "MULTI-OP", "CHECKLOG" };
        public List<string> CategoryPowerValues = new List<string> { "HIGH", "LOW", "QRP" };
        public List<string> CategoryStationValues = new List<string> { "FIXED", "MOBILE", "PORTABLE",
            "ROVER", "EXPEDITION", "HQ", "SCHOOL" };
        public List<string> CategoryTimeValues = new List<string> { "6-HOURS", "12-HOURS", "24-HOURS" };
        public List<string> CategoryTransmitterValues = new List<string> { "ONE", "TWO", "LIMITED", 
            "UNLIMITED", "SWL" };
        public List<string> CategoryOverlayValues = new List<string> { "ROOKIE", "TB-WIRES", 
            "NOVICE-TECH", "OVER-50" };

        // Metadata, such as which fields are required for a given contest
        [AdifField("contest_id")]
        public ContestType Contest {
            get { return _Contest; } 
            set { _Contest = value; }
        }
        /// <summary>
        /// Static and keyed by ContestType, so one table serves every log; it stays null until the
        /// first LogFile is constructed.
        /// </summary>
        public static SortedList contestRules;

        public LogFile()
        {
            // Only the first constructor call fills the table and later instances reuse it.
            // SortedList.Add throws on a repeated key, so each contest may appear only once below.
            if (contestRules == null)
            {
                contestRules = new SortedList();

                // Each entry passes two flags and a field name string, or null; the ARRL_10M,
                // ARRL_160M and CQ_160M entries also pass a BandType.
                contestRules.Add(ContestType.AL_QP, new ContestRulesType(true, false, "Qth"));
                contestRules.Add(ContestType.ALL_ASIAN, new ContestRulesType(true, false, "Age"));
                contestRules.Add(ContestType.AP_SPRINT, new ContestRulesType(true, true, null));
                contestRules.Add(ContestType.ARCI, new ContestRulesType(true, false, "ArciNum"));
                contestRules.Add(ContestType.ARI, new ContestRulesType(true, true, "Qth"));
                contestRules.Add(ContestType.ARRL_10M, new ContestRulesType(true, true, null, BandType.Band10M));
                contestRules.Add(ContestType.ARRL_160M, new ContestRulesType(true, false, "ArrlSection", BandType.Band160M));
                contestRules.Add(ContestType.ARRL_FD, new ContestRulesType(false, false, "ArrlSection"));
                contestRules.Add(ContestType.ARRL_DX, new ContestRulesType(true, false, null));
                contestRules.Add(ContestType.ARRL_RTTY, new ContestRulesType(true, true, "State"));
                contestRules.Add(ContestType.ARRL_SS, new ContestRulesType(false, true, "ArrlSection"));
                contestRules.Add(ContestType.ARRL_UHF, new ContestRulesType(true, false, "GridSquare"));
                contestRules.Add(ContestType.ARRL_VHF_QP, new ContestRulesType(true, false, "GridSquare"));
                contestRules.Add(ContestType.ARRL_VHF_SS, new ContestRulesType(true, false, "GridSquare"));
                contestRules.Add(ContestType.BALTIC, new ContestRulesType(true, true, null));
                contestRules.Add(ContestType.CQP, new ContestRulesType(false, true, "Qth"));
                contestRules.Add(ContestType.CQ_160M, new ContestRulesType(true, false, "State", BandType.Band160M));
                contestRules.Add(ContestType.CQM, new ContestRulesType(true, true, null));
                contestRules.Add(ContestType.CQ_VHF, new ContestRulesType(true, false, "GridSquare"));
                contestRules.Add(ContestType.CQ_WPX, new ContestRulesType(true, true, null));
                contestRules.Add(ContestType.CQWW, new ContestRulesType(true, false, "CQZone"));
                contestRules.Add(ContestType.CQWW_RTTY, new ContestRulesType(true, false, "CQZone"));
                contestRules.Add(ContestType.CROATIAN, new ContestRulesType(true, true, null));
                contestRules.Add(ContestType.EU_SPRINT, new ContestRulesType(false, true, "Name"));
                contestRules.Add(ContestType.FL_QP, new ContestRulesType(true, false, "Qth"));
                contestRules.Add(ContestType.GENERAL_QSO, new ContestRulesType(true, false, null));
                contestRules.Add(ContestType.GRIDLOC, new ContestRulesType(false, false, "GridSquare"));
                contestRules.Add(ContestType.HA_DX, new ContestRulesType(true, true, "Qth"));
                contestRules.Add(ContestType.HELVETIA, new ContestRulesType(true, true, null));
                contestRules.Add(ContestType.IARU, new ContestRulesType(true, false, "ITUZone"));
                contestRules.Add(ContestType.IN_QP, new ContestRulesType(false, false, "Qth"));
                contestRules.Add(ContestType.INT_SPRINT, new ContestRulesType(false, true, null));
                contestRules.Add(ContestType.IOTA, new ContestRulesType(true, true, "Iota"));
                contestRules.Add(ContestType.JIDX, new ContestRulesType(true, false, "Prefecture"));
                contestRules.Add(ContestType.JARTS, new ContestRulesType(true, false, "Age"));
                contestRules.Add(ContestType.KCJ, new ContestRulesType(true, false, null));
                contestRules.Add(ContestType.MI_QP, new ContestRulesType(false, true, null));
                contestRules.Add(ContestType.MN_QP, new ContestRulesType(true, false, "Name"));
                contestRules.Add(ContestType.NA_QP, new ContestRulesType(false, false, "State"));
                contestRules.Add(ContestType.NA_SPRINT, new ContestRulesType(false, true, null));
                contestRules.Add(ContestType.NEQP, new ContestRulesType(false, false, null));
                contestRules.Add(ContestType.NRAU_BALTIC, new ContestRulesType(true, true, "Qth"));
                contestRules.Add(ContestType.OCEANIA_DX, new ContestRulesType(false, false, null));
                contestRules.Add(ContestType.OH_QP, new ContestRulesType(true, true, "State"));
                contestRules.Add(ContestType.OK_DX, new ContestRulesType(true, true, null));
                contestRules.Add(ContestType.QRP_ARCI, new ContestRulesType(false, false, null));
                contestRules.Add(ContestType.RAC, new ContestRulesType(true, true, "Qth"));
                contestRules.Add(ContestType.RUSSIAN_DX, new ContestRulesType(true, true, null));
                contestRules.Add(ContestType.SAC, new ContestRulesType(true, false, "TransmitterPowerReceived"));
                contestRules.Add(ContestType.SP_DX, new ContestRulesType(true, true, "Qth"));
                contestRules.Add(ContestType.STEW_PERRY, new ContestRulesType(true, false, "GridSquare"));
                contestRules.Add(ContestType.TARA_RTTY, new ContestRulesType(false, false, null));
                contestRules.Add(ContestType.TEN_TEN, new ContestRulesType(false, false, null));
                contestRules.Add(ContestType.TOEC, new ContestRulesType(true, false, "GridSquare"));
                contestRules.Add(ContestType.TX_QP, new ContestRulesType(true, false, null));
                contestRules.Add(ContestType.UKRAINIAN, new ContestRulesType(true, true, "Qth"));
                contestRules.Add(ContestType.VOLTA_RTTY, new ContestRulesType(true, true, "CQZone"));
                contestRules.Add(ContestType.WAE, new ContestRulesType(true, false, "TransmitterPowerReceived"));
                contestRules.Add(ContestType.WAG, new ContestRulesType(true, true, null));
                contestRules.Add(ContestType.WI_QP, new ContestRulesType(true, false, null));
                contestRules.Add(ContestType.YO_DX, new ContestRulesType(true, false, "CQZone"));
            }

            // Every instance, including those made through the string constructor, starts with an
            // empty QSO list.
            qsos = new ArrayList();
        }

        /// <summary>
        /// Runs the parameterless constructor first, so the rules table and qsos exist before the
        /// name is checked; an empty name throws, and a null name fails at the Length check.
        /// </summary>
        public LogFile(String newFileName) : this()
        {
            if (newFileName.Length == 0) {
                throw new Exception("File not specified.");
            }
            this.fileName = newFileName;
        }

        // This method allows for populated Fields that aren't defined in the schema to be accessed.  Useful for advanced
        // users of CLogConv.dll to be able to extend CLogConv when used.
        public void AddField(string FieldName, string FieldValue)
        {
            // Inserts a new key or overwrites an existing one, so calling it twice with "cont"
            // keeps only the second value.
            if (!Fields.ContainsKey(FieldName))
            {
                Fields.Add(FieldName, FieldValue);
            }
            else
            {
                Fields[FieldName] = FieldValue;
            }
        }
        /// <summary>
        /// Returns null both for a missing key and for a key stored with a null value; a null
        /// FieldName throws from ContainsKey.
        /// </summary>
        public string GetField(string FieldName)
        {
            if (Fields.ContainsKey(FieldName))
            {
                return Fields[FieldName];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// A plain value type, reached only through the address field and left out of XML output by
        /// that field's XmlIgnore.
        /// </summary>
        public struct AddressType
        {
            public string Name;
            public string Address1;
            public string Address2;
            public string Address3;
            public string City;
            public string State;
            public string ZipCode;
        }

        /// <summary>
        /// Created once when the class is first used and shared by all logs; parseLogFile hands
        /// each QSO to it when extrapolation is requested.
        /// </summary>
        public static ExtrapolationData ExtrapolationEngine = ExtrapolationData.ExtrapolationDataFactory();

        // delegate for logging messages to whatever callback function the user sets
        public static LogMessage logCallBack;

        /// <summary>
        /// logCallBack is static, so setting it through any one log redirects messages from all of
        /// them.
        /// </summary>
        internal void SetLogCallback(LogMessage newCallBack)
        {
            logCallBack = newCallBack;
        }

        // bool bInputFile:  true-> input file, false -> output file
        // if this is an output file, it's assumed we're passing a valid file type
        internal static LogFile GetLogFile(string filename, bool bInputFile)
        {
            LogFile logFile = null;

            // GetLogFileType can also return CT7, CT8, DXINFO, DXCLUS, WRTC, ARRL or Unknown; none
            // of these has a case here, so each reaches the default and throws.
            switch (GetLogFileType(filename, bInputFile))
            {
                case LogFileType.ADIF:
                    // The subclass is only constructed here; reading its contents is left to
                    // parseLogFile.
                    logFile = new AdiFile(filename);
                    break;
                case LogFileType.CBR:
                    logFile = new CbrFile(filename);
                    break;
                case LogFileType.CT9:
                    logFile = new Ct9File(filename);
                    break;
                case LogFileType.CT10:
                    logFile = new Ct10File(filename);
                    break;
                case LogFileType.DAT:
                    logFile = new DatFile(filename);
                    break;
                case LogFileType.EQF:
                    logFile = new EqfFile(filename);
                    break;
                default:
                    throw new Exception("Filetype of " + filename + 
                        " unknown.  Refer to readme for supported file types.");
            }            

            return logFile;
        }

        internal static LogFileType GetLogFileType (String filename, bool bInputFile)
        {
            LogFileType fileType = LogFileType.Unknown;
            String extension;
            // The buffer holds 2048 bytes but at most 2000 are read; bytes the read does not fill
            // stay zero and decode as NUL characters, so the decoded text always spans the whole
            // buffer.
            byte[] headerBytes = new byte[2048];
            string header = "";

            if (bInputFile) {

                // File.OpenRead throws if the input file is missing or cannot be opened.
                FileStream fs = File.OpenRead(filename);
                fs.Read(headerBytes, 0, 2000);
                // Lowercased so the text checks below match any letter case; they compare with
                // lowercase letters.
                header = Encoding.UTF8.GetString(headerBytes).ToLower();
                fs.Close();
            }

            // Takes the last four characters, e.g. "Contest.LOG" gives ".log"; a name shorter than
            // four characters throws here.
            extension = filename.Substring(filename.Length - 4).ToLower();

            // The content checks run in this order and the first match wins; an input file that
            // matches none of them and does not end in .log stays Unknown.
            if (bInputFile && (header.Length > 100)) {
                //  ADIF
                if ((header.IndexOf("<qso_date") != -1) && (header.IndexOf("<call") != -1)) {
                    // Both "<qso_date" and "<call" must occur in the sniffed text; either one
                    // alone does not make the file ADIF.
                    fileType = LogFileType.ADIF;

                // Otherwise, check for things which could only be in certain formatted files

                //  CABRILLO
                } else if ((header.IndexOf("start-of-log:") != -1) ||
                    (header.IndexOf("claimed-score:") != -1)) {
                    // Either Cabrillo keyword alone is enough.
                    fileType = LogFileType.CBR;
                //  CT only files
                } else if (header.Substring(32, 6) == "ct 10.") {
                    // The CT checks compare the text at offset 32 of the lowercased header, six
                    // characters for "ct 10." and five for the one-digit versions.
                    fileType = LogFileType.CT10;
                } else if (header.Substring(32, 5) == "ct 9.") {
                    fileType = LogFileType.CT9;
                } else if (header.Substring(32, 5) == "ct 8.") {
                    fileType = LogFileType.CT8;
                } else if (header.Substring(32, 5) == "ct 7.") {
                    fileType = LogFileType.CT7;
                //  DX Info Center
                } else if (header.IndexOf("band    date    time  qso#  call") != -1) {
                    // Matched on a whole column-heading line, spaces included, before the looser
                    // .dat tests below.
                    fileType = LogFileType.DAT;
                } else if ((extension == ".dat") && (header[0] == 'o')) {
                    // Any .dat whose first character is 'o' or 'O' lands here, since the header
                    // was lowercased.
                    fileType = LogFileType.DXINFO;
                //  DX Cluster
                } else if ((extension == ".dat") && (Char.IsDigit(header[0]) && (header[25] == '-') &&
                            (header[39] == 'z'))) {
                    // Requires a digit first, '-' at offset 25 and 'z' or 'Z' at offset 39.
                    fileType = LogFileType.DXCLUS;
                //  WRTC or ARRL Travel Log
                } else if (extension == ".log") {
                    // Inside this branch every .log file gets a type: WRTC when offsets 22 and 34
                    // hold '/' and ':', otherwise ARRL or EQF.
                    if ((header[22] == '/') && (header[34] == ':')) {
                        fileType = LogFileType.WRTC;
                    } else if ((extension == ".log") && (header[8] == '/') || 
                            ((header[9] == '/') || (header[10] == '/'))) {
                        // Given the grouping of the test, a '/' at offset 8, 9 or 10 is enough
                        // here, as the extension is already .log; anything else becomes EQF.
                        fileType = LogFileType.ARRL;
                    } else {
                        fileType = LogFileType.EQF;
                    }
                }

            } else {
            
                // With no content to sniff, output files are typed by extension only; .adi, .cab
                // and .cbr yield a type and every other extension throws.
                switch (extension) {
                    case ".adi":
                        fileType = LogFileType.ADIF;
                        break;
                    case ".bin":
                        throw new Exception("Output to CT .bin files not supported.");
                    case ".cab":
                    case ".cbr":
                        fileType = LogFileType.CBR;
                        break;
                    case ".dat":
                        throw new Exception("Output to TR Log .dat files not supported.");
                    case ".log":
                        throw new Exception("Output to EQF files not supported.");
                    default:
                        throw new Exception("Unknown log type.");
                }
            }
            return fileType;
        }

        // This method retrieves the contest by its name.  Useful for command line processing of LogConv
        public static ContestType GetContest(string ContestName)
        {
            // e.g. "cqww" is upper-cased to "CQWW", found, and parsed ignoring case; "unknown"
            // becomes "UNKNOWN", which is not a defined name, so the result stays Unknown.
            ContestType myContest = ContestType.Unknown;

            // The names are upper case (Unknown aside), so the name is matched in any case.
            if (Enum.IsDefined(typeof(ContestType), ContestName.ToUpper()))
            {
                myContest = (ContestType)Enum.Parse(typeof(ContestType), ContestName, true);
            }

            // This is crappy programming here, but we need a way to account for the "New Alabama"
            // This can be removed in the future when the New Alabama debate is over (or the Alabama
            // QSO Party ends).
            if (myContest == ContestType.Unknown && ContestName.ToLower().Contains("alabama"))
            {
                // Reached only when no exact name matched, so any such name containing "alabama"
                // in any case, e.g. "New Alabama", maps to AL_QP.
                myContest = ContestType.AL_QP;
            }

            return myContest;
        }

        internal void CopyFrom(LogFile origLogFile)
        {
            // GetFields is called on LogFile itself, so fields declared only in a subclass are not
            // copied, and properties such as Continent are skipped too.
            System.Type myType = typeof(LogFile);
            FieldInfo[] fields = myType.GetFields();
            // Build information about the current QSO at hand.
            FieldInfo myField;
            object[] myList = new object[1];

            for (int fieldCount = 0; fieldCount < fields.Length; fieldCount++)
            {
                myField = fields[fieldCount];     // Save this as well.

                // This leaves out static fields, so the shared rules table, callback and engine
                // are untouched; GetFields without flags returns only public fields.
                if (myField.IsPublic == true && myField.IsStatic == false)
                {
                    // Check if the field has a value first :)
                    myList[0] = myField.GetValue(origLogFile);
                    // A null source value leaves the target's own value in place, so the copy
                    // merges rather than replaces; value-type fields such as Mode, Band and
                    // address come back boxed and never null, so they are always copied.
                    if (myList[0] != null)
                    {
                        // Reference-type values are assigned, not cloned: afterwards both logs
                        // point at the same Fields list and the same category value lists.
                        myType.InvokeMember(myField.Name, BindingFlags.SetField, null, this, myList);
                    }
                    myList[0] = null;
                }
            }

            // Do the not-so-easy ones overriding what we stored from above.
            this.Callsign = origLogFile.Callsign;
            // Together with the Callsign line above, these assignments run even when the source
            // value is null, so the target always ends up with the source's Callsign, Contest,
            // Year, ArrlSection and qsos, and both logs share one QSO list.
            this.Contest = origLogFile.Contest;
            this.Year = origLogFile.Year;
            this.ArrlSection = origLogFile.ArrlSection;
            this.qsos = origLogFile.qsos;
        }

        // Workhorse method for parsing, validating, and deducing required fields
        internal void parseLogFile(bool Extrapolate)
        {
            // Counts QSOs from 1 in list order; it serves as the fallback QSO number and keeps the
            // time check off the first QSO.
            int QsoCount;

            // Parsing the headers, derived from LogFile class
            this.parseFile();
            // A log with no QSOs has nothing to number, shift or normalize.
            if (qsos.Count == 0)
                return;

            // Parsing the QSO's, derived from LogFile class
            QSO previousQso = (QSO)qsos[0];
            // tempTime starts at the first QSO's time and then holds the last time that was not
            // shifted.
            DateTime tempTime = previousQso.timeOn;

            // Iterate QSO's
            QsoCount = 1;
            foreach (QSO myQso in qsos)
            {
                // Give the log a QSO Number if we don't have one
                if (myQso.QsoNum == 0)
                {
                    // Only a QsoNum of 0 is replaced, e.g. the third QSO in the list gets 3;
                    // numbers already set by parseFile are kept as they are.
                    myQso.QsoNum = QsoCount;
                }

                if (ProgramOptions.AutoTimeIncrement)
                {
                    // Automatically increment time so two QSO's won't have the same time (ugh!)
                    // tempTime is the time before the increment occurred, used incase there were
                    // more than two contacts that need resolving (ugh!?!)
                    if (QsoCount > 1)
                    {
                        // Trace with times 12:00:00, 12:00:00, 12:00:00, 12:00:05: the second
                        // matches tempTime and becomes 12:00:01, the third still matches tempTime
                        // and becomes 12:00:02, and the fourth matches neither, keeps its time and
                        // becomes tempTime. A QSO earlier than the one before it is left
                        // unchanged.
                        if ((myQso.timeOn == tempTime) || (myQso.timeOn == previousQso.timeOn))
                        {
                            myQso.timeOn = previousQso.timeOn.AddSeconds(1);
                        }
                        else
                        {
                            tempTime = myQso.timeOn;
                        }
                    }

                    // previousQso only advances while AutoTimeIncrement is on, which is the only
                    // place it is read.
                    previousQso = myQso;
                } // end autoTimeIncrement

                // Normalizing comes after any time shift and is given this log's contest, the
                // shared rules table and this log.
                myQso.normalize(this.Contest, LogFile.contestRules, this);
                QsoCount++;
            }

            // Extrapolate the QSO's if the user chose the "-x" option
            if (Extrapolate)
            {
                // A separate second pass, so every QSO is already numbered, shifted and normalized
                // before extrapolation sees it.
                foreach (QSO myQso in this.qsos)
                {
                    ExtrapolationEngine.Extrapolate(myQso);
                }
            }
        }

        /// <summary>
        /// Empty hooks; a subclass overrides parseFile to read the header and fill qsos before
        /// parseLogFile walks them.
        /// </summary>
        internal virtual void parseFile() {}
        internal virtual void NormalizeFields() {}

        // Output methods
        internal virtual void Serialize()
        {
            // The log is written as XML to its file. Any exception resulting from writing is an
            // actual bug and not a mishap from the user side, and reaches the caller.
            XmlSerializer mySerializer = new XmlSerializer(typeof(LogFile));
            // StreamWriter creates or overwrites the file at fileName, and the using block closes
            // it even if Serialize throws; a log made with the parameterless constructor has a
            // null fileName here.
            using (StreamWriter myWriter = new StreamWriter(fileName))
            {
                mySerializer.Serialize(myWriter, this);
            }
        }

        /* The following functions are related to logMessage to create a consistent
                    method of how messages are logged back to the UI */
        // Create a standardized way to transmit debug and error messages back to the UI (GUI or console)
        internal static void CallbackMessage(LogLevelType level, string message)
        {
            // With no callback set, messages are dropped without notice.
            if (logCallBack != null)
            {
                logCallBack(level, message);
            }
        }
    }
}
