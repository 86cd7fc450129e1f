/*
 * Holds one logged contact and turns its raw exchange into per-contest fields. Public fields carry
 * ADIF names through AdifField tags, and timeOn is also named qso_date for XML. Untagged slots
 * such as Zone, Class, Sent, Received2 and the underscore fields hold exchange items with no fixed
 * meaning. The first constructor call builds a static band-edge table that every instance shares.
 * normalize takes a contest, a rules table and the owning log: it derives the band, applies the
 * RST and serial steps, then a per-contest switch moves values between slots. extrapolate hands
 * the QSO to the shared engine.
 */
using System;
using System.Collections;
using System.Xml.Serialization;

namespace LogConv
{
    /// <summary>
    /// This class defines the data type and format of a single QSO
    /// </summary>
    [XmlRoot("qso")]
    public class QSO
    {
        /// <summary>
        /// Running number of this contact. normalize copies it into SerialNumberSent when no sent
        /// serial is set, in the serial step and in the ARRL_SS and OH_QP cases.
        /// </summary>
        public int				QsoNum;
        [AdifField("call")]
        public string			Callsign;                       // Callsign worked
        /// <summary>
        /// Named qso_date for both the XML serializer and the ADIF mapping.
        /// </summary>
        [XmlElement("qso_date"), AdifField("qso_date")]
        public DateTime		timeOn;                         // UTC date and time QSO starts
        [AdifField("time_off")]
        public DateTime		timeOff;                        // UTC date and time QSO ends
        /// <summary>
        /// When still BandUnknown at normalize time, it is derived from Freq through the band-edge
        /// table.
        /// </summary>
        [AdifField("band")]
        public BandType		Band;                           // Band used by other station
        [AdifField("band_rx")]
        public BandType		BandReceive;                    // Band used by other station (if split)
        [AdifField("freq")]
        public string			Freq;                           // Other station's operating frequency
        [AdifField("freq_rx")]
        public string			FreqReceive;                    // Other station's operating receive frequency
        [AdifField("mode")]
        public ModeType		Mode;                           // Operating mode
        [AdifField("rst_sent")]
        public string			RSTSent;                        // Signal report we sent
        [AdifField("rst_rcvd")]
        public string			RSTReceived;                    // Signal report the other station sent
        [AdifField("contest_id")]
        public ContestType	Contest;                        // Contest for which this QSO was logged
        /// <summary>
        /// Zero means no serial. normalize fills it from ContestInformationSent or QsoNum, and the
        /// IARU case sets it back to zero.
        /// </summary>
        [AdifField("stx")]
        public int				        SerialNumberSent;		        // Serial number QSO number we sent
        /// <summary>
        /// Generic sent-exchange slot. normalize may parse it into SerialNumberSent or MyState, and
        /// the VHF contests overwrite it with the log's grid square.
        /// </summary>
        [AdifField("stx_string")]
        public string			ContestInformationSent;	        // Contest information we sent
        /// <summary>
        /// Untagged second sent slot. OK_DX fills it with the sent serial as text when it is empty.
        /// </summary>
        public string			_ContestInformationSent;        // Contest information we sent (if there's more than one exchange)
        /// <summary>
        /// Zero doubles as not received, so every normalize branch that tests it treats a serial of
        /// 0 as absent.
        /// </summary>
        [AdifField("srx")]
        public int				SerialNumberReceived;	        // Serial number the other station sent
        /// <summary>
        /// Primary received-exchange slot. Depending on the rules and the contest, normalize reads
        /// it as an RST, serial, state, grid, age, power or QTH. Some cases clear it afterwards and
        /// others refill it.
        /// </summary>
        [AdifField("srx_string")]
        public string			ContestInformationReceived;     // Information received from the other station
        /// <summary>
        /// Untagged second received slot. ARRL_10M falls back to it, IARU and JIDX write zones into
        /// it, and OK_DX fills it from other slots.
        /// </summary>
        public string			_ContestInformationReceived;    // Additional contest information received from the other station
        /// <summary>
        /// Set only by the ARRL_FD case, from the digits of Class.
        /// </summary>
        [AdifField("app_logconv_tx_count")]
        public int				TransmitterCount;               // Number of transmitters
        /// <summary>
        /// Set by the ARRL_FD case to the upper-cased last character of Class.
        /// </summary>
        [AdifField("app_logconv_category")]
        public string			Category;                       // Contest category
        [AdifField("app_logconv_prec")]
        public string			Precedence;                     // Precedence
        [AdifField("app_logconv_check")]
        public int				Check;                          // Check
        [AdifField("arrl_sect")]
        public string			ArrlSection;                    // ARRL section of the other operator
        [AdifField("qth")]
        public string			Qth;                            // QTH received
        /// <summary>
        /// Typed as object so it can hold either a StateType or a VEProvinceType value. normalize
        /// assigns whichever enum the exchange text matches.
        /// </summary>
        [AdifField("state")]
        public object			State;                          // State or Province of the other operator
        [AdifField("app_logconv_city")]
        public string			City;                           // City
        [AdifField("cnty")]
        public string			County;                         // County of other operator
        [AdifField("cont")]
        public ContinentType	Continent;                      // Continent of other operator
        [AdifField("gridsquare")]
        public string			GridSquare;                     // Grid square of other operator
        [AdifField("iota")]
        public string			Iota;                           // IOTA designator of the other operator                        
        /// <summary>
        /// Untagged zone of no fixed kind. The CQWW-style contests move it to CQZone, IARU to
        /// ITUZone, and JIDX to County and the second received slot; each of them then clears it.
        /// </summary>
        public int				Zone;                           // Zone of the other operator
        [AdifField("cqz")]
        public int				CQZone;                         // CQ Zone of the other operator                        
        [AdifField("ituz")]
        public int				ITUZone;                        // ITU Zone of the other operator                        
        [AdifField("lat")]
        public string			Latitude;                       // Latitude of the other operator
        [AdifField("lon")]
        public string			Longitude;                      // Longitude of the other operator
        [AdifField("name")]
        public string			Name;                           // Name of the other operator
        [AdifField("address")]
        public string			Address;                        // Address of the other operator
        [AdifField("rig")]
        public string			Rig;                            // Equipment used by the other operator
        /// <summary>
        /// Filled from the received slot by the JARTS and ALL_ASIAN cases when still zero.
        /// </summary>
        [AdifField("age")]
        public int				Age;                            // Age of the other operator
        [AdifField("guest_op")]
        public string			CallsignGuest;                  // Guest operator callsign (if applicable)
        [AdifField("eq_call")]
        public string			CallsignOwner;                  // Owner callsign (if applicable)
        /// <summary>
        /// Filled from the received slot by the SAC, WAE and ARRL DX cases when empty.
        /// </summary>
        [AdifField("rx_pwr")]
        public string			TransmitterPowerReceived;       // Transmitter power of the other station
        [AdifField("tx_pwr")]
        public string			TransmitterPower;               // Transmitter power we used
        [AdifField("ten_ten")]
        public int				TenTenNum;                      // Other station's 10-10 net number
        [AdifField("app_logconv_arci_num")]
        public int				ArciNum;                        // Other station's ARCI number
        [AdifField("sat_name")]
        public string			SatelliteName;                  // Name of satellite used
        [AdifField("prop_mode")]
        public PropagationModeType PropagationMode;             // Propagation mode
        [AdifField("max_bursts")]
        public int				MaxBursts;                      // Maximum number of bursts/pings used by the other station
        [AdifField("nr_bursts")]
        public int				NumberOfBursts;                 // Number of bursts received
        [AdifField("nr_pings")]
        public int				NumberOfPings;                  // Number of pings received
        [AdifField("ms_shower")]
        public string			MeteorShower;                   // Name of the meteor shower used
        [AdifField("force_init")]
        public BooleanType    ForceInit;                      // Force initialization Y/N
        [AdifField("ant_az")]
        public string				AntennaAzimuth;      // Azimuth of the other station's antenna
        [AdifField("ant_el")]
        public string				AntennaElevation;    // Antenna elevation of the other station
        [AdifField("pfx")]
        public string				Prefix;              // Prefix of the other station
        public string				DXCCPrefix;          // DXCC Prefix of the other station
        [AdifField("dxcc")]
        public string				DXCC;                // DXCC number of the other station
        [AdifField("sig")]
        public string				SIG;                 // Special interest group of the other station
        [AdifField("sig_info")]
        public string				SIGInfo;             // SIG information of the other station
        [AdifField("my_name")]
        public string				MyName;              // Our name
        [AdifField("my_street")]
        public string				MyStreet;            // Street our antenna is located on
        [AdifField("my_city")]
        public string				MyCity;              // City our antenna is in
        [AdifField("my_state")]
        public string				MyState;             // State in which is our antenna is in
        [AdifField("my_postal_code")]
        public string				MyPostalCode;        // Zip code for our antenna
        [AdifField("my_country")]
        public string				MyCountry;           // Country our antenna is in
        [AdifField("my_cq_zone")]
        public string				MyCQZone;            // Our CQ Zone
        [AdifField("my_itu_zone")]
        public string				MyITUZone;           // Our ITU Zone
        [AdifField("my_gridsquare")]
        public string				MyGridsquare;        // Our grid square location
        [AdifField("my_cnty")]
        public string				MyCnty;              // Our county
        [AdifField("my_iota")]
        public string				MyIota;              // Our IOTA
        [AdifField("my_rig")]
        public string				MyRig;               // Our equipment being used
        [AdifField("my_lat")]
        public string				MyLatitude;          // Our latitude
        [AdifField("my_lon")]
        public string				MyLongitude;         // Our longitude
        [AdifField("my_sig")]
        public string				MySig;               // Our SIG
        [AdifField("my_sig_info")]
        public string				MySigInfo;           // Our SIG information
        [AdifField("notes")]
        public string				Notes;               // Notes about this QSO
        [AdifField("comment")]
        public string				Comment;             // Comments to be printed on the QSL card               
        [AdifField("qso_random")]
        public BooleanType  RandomQso;                   // Random QSO Y/N
        [AdifField("swl")]
        public BooleanType  SWLRelated;                  // Is this QSO SWL related? Y/N
        [AdifField("operator")]
        public string				Operator;            // Call of the operator (Club form)
        [AdifField("qsl_via")]
        public string				QSLManager;          // QSL card manager/bureau
        [AdifField("qslmsg")]
        public string				QSLMessage;          // QSL message
        [AdifField("qsl_sent")]
        public QslStatusType QSLSent;                    // QSL Sent Y/N
        [AdifField("qsl_sent_via")]
        public QslMethodType QSLSentVia;                 // QSL via Bureau or Direct
        [AdifField("qslsdate")]
        public DateTime     QSLSentDate;                 // When QSL sent
        [AdifField("qsl_rcvd")]
        public QslStatusType QSLRcvd;                    // QSL received Y/N      
        [AdifField("qsl_rcvd_via")]
        public QslMethodType QSLRcvdVia;                 // QSL received via Bureau or Direct
        [AdifField("qslrdate")]
        public DateTime     QSLRcvdDate;                 // When QSL received
        [AdifField("qso_complete")]
        public QsoCompleteType QSOComplete;              // True if contact actually took place
        public int             Points;                   // QSO Points for this QSO
        [AdifField("public_key")]
        public string          PublicKey;                // My public key used to verify digital signature
        
        /// <summary>
        /// Untagged. ARRL_FD reads it as a transmitter count followed by one category letter, such
        /// as 3A.
        /// </summary>
        public string          Class;
        /// <summary>
        /// Untagged next received item. It moves up into ContestInformationReceived when the RST
        /// step takes the first item, and OK_DX may copy it.
        /// </summary>
        public string          Received2;
        /// <summary>
        /// Untagged sent item. The RST step moves it into RSTSent when it is a number of at most
        /// three characters.
        /// </summary>
        public string          Sent;
        public string          Mults;

        /// <summary>
        /// Static table shared by all instances and keyed by BandType. SortedList orders keys by
        /// the enum's numeric value, so lookups walk from the lowest band up. Each value is the
        /// exclusive upper edge for that band, in whole units of Freq.
        /// </summary>
        private static SortedList bandEdges;
        /// <summary>
        /// Builds the band table on the first construction only; later instances reuse it. The
        /// edges must rise in the same order as the enum, because DetermineBand returns the first
        /// band whose edge is greater than the frequency.
        /// </summary>
        public QSO()
        {
            if (bandEdges == null)
            {
                bandEdges = new SortedList();
                bandEdges.Add(BandType.BandUnknown, 0);
                bandEdges.Add(BandType.Band2190M, 1);
                bandEdges.Add(BandType.Band160M, 2);
                bandEdges.Add(BandType.Band80M, 4);
                bandEdges.Add(BandType.Band60M, 7);
                bandEdges.Add(BandType.Band40M, 8);
                bandEdges.Add(BandType.Band30M, 11);
                bandEdges.Add(BandType.Band20M, 15);
                bandEdges.Add(BandType.Band17M, 19);
                bandEdges.Add(BandType.Band15M, 22);
                bandEdges.Add(BandType.Band12M, 25);
                bandEdges.Add(BandType.Band10M, 30);
                bandEdges.Add(BandType.Band6M, 55);
                bandEdges.Add(BandType.Band4M, 80);
                bandEdges.Add(BandType.Band2M, 149);
                bandEdges.Add(BandType.Band219, 220);
                bandEdges.Add(BandType.Band222, 226);
                bandEdges.Add(BandType.Band432, 451);
                bandEdges.Add(BandType.Band902, 929);
                bandEdges.Add(BandType.Band1G, 1301);
                bandEdges.Add(BandType.Band2G, 2600);
                bandEdges.Add(BandType.Band3G, 3600);
                bandEdges.Add(BandType.Band5G, 6000);
                bandEdges.Add(BandType.Band10G, 11000);
                bandEdges.Add(BandType.Band24G, 25000);
                bandEdges.Add(BandType.Band47G, 50000);
                bandEdges.Add(BandType.Band76G, 100000);
                bandEdges.Add(BandType.Band119G, 130000);
                bandEdges.Add(BandType.Band142G, 150000);
                bandEdges.Add(BandType.Band241G, 300000);
                bandEdges.Add(BandType.BandLight, 10000000);
            }
        }

        /// <summary>
        /// Reports whether s parses as a double under NumberStyles.Any in the current culture, with
        /// any parse exception turned into false. For example, "59" is numeric and "5NN" is not.
        /// Null also yields false, because the exception it causes is caught.
        /// </summary>
        static bool IsNumeric(string s)
		{
			try
			{
				double.Parse(s, System.Globalization.NumberStyles.Any);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

        /// <summary>
        /// Truncates Freq to an int and returns the first band, in enum order, whose edge is
        /// greater. Example: "14.025" becomes 14; the edges 0, 1, 2, 4, 7, 8 and 11 are not
        /// greater, 15 is, so the result is Band20M. A value from 0 up to just below 1 gives
        /// Band2190M. A value of -1 or lower gives BandUnknown, and so does one at or above the
        /// BandLight edge, by falling through.
        /// </summary>
        private BandType DetermineBand(string Freq)
        {
            int frequency;
            frequency = (int)Convert.ToDouble(Freq);

            foreach (DictionaryEntry i in bandEdges)
            {
                // The comparison is strict, so a value equal to an edge belongs to the next band:
                // 15.0 truncates to 15, fails the 20M test, and gives Band17M.
                if (frequency < (int)i.Value)
                    return (BandType)i.Key;
            }

            return BandType.BandUnknown;
        }

        /// <summary>
        /// Extrapolate the data in this QSO based on the contest-specific fields
        /// </summary>
        internal void extrapolate()
        {
            LogFile.ExtrapolationEngine.Extrapolate(this);
        }

        /// <summary>
        /// Normalize the QSO type child fields back to the common parent fields so that
        /// they can be outputted in the correct field to that contest will be accepted
        /// </summary>
        internal void normalize(ContestType contest, SortedList contestRules, LogFile log)
        {
            // A log that gives only the frequency gets its band from it.
            if (Band == BandType.BandUnknown && !String.IsNullOrEmpty(Freq))
                Band = DetermineBand(Freq);

            // Takes the contest's own rules, or the GENERAL_QSO entry when the contest has none.
            // With neither key in the table, the lookup yields no value and reading its flags
            // below throws.
            ContestRulesType rules;
            if (contestRules.IndexOfKey(contest) != -1)
                rules = (ContestRulesType)contestRules[contest];
            else
                rules = (ContestRulesType)contestRules[ContestType.GENERAL_QSO];

            // RST step: a short numeric item is taken as a signal report. Sent "599" moves to
            // RSTSent and Sent is cleared, while "5NN" or "1234" stays put. An RST that is already
            // present blocks the move.
            if (rules.exchangeRST)
            {
                if (RSTSent == null && Sent != null)
                {
                    if (IsNumeric(Sent) && Sent.Length <= 3)
                    {
                        RSTSent = Sent;
                        Sent = null;
                    }
                }
                // Taking the report from the first received slot moves Received2 up into that
                // slot. An exchange received as 599 then 12 therefore ends with RSTReceived 599
                // and ContestInformationReceived 12.
                if (RSTReceived == null && ContestInformationReceived != null)
                {
                    if (IsNumeric(ContestInformationReceived) && ContestInformationReceived.Length <= 3)
                    {
                        RSTReceived = ContestInformationReceived;
                        ContestInformationReceived = Received2;
                        Received2 = null;
                    }
                }

            }
            // Serial step: each slot that parses overwrites its serial field, even one already
            // set. The slots themselves stay filled, so the contest cases below still see the same
            // text.
            if (rules.exchangeSerialNumber)
            {
                // A value that is not a whole number, such as "123A", or an empty one leaves the
                // serial number unset.
                int serial;
                if (!String.IsNullOrEmpty(ContestInformationReceived) && Char.IsDigit(ContestInformationReceived[0]) && int.TryParse(ContestInformationReceived, out serial))
                    SerialNumberReceived = serial;

                if (!String.IsNullOrEmpty(ContestInformationSent) && Char.IsDigit(ContestInformationSent[0]) && int.TryParse(ContestInformationSent, out serial))
                    SerialNumberSent = serial;

                // With no sent serial, QsoNum stands in, except in ARI for a log whose callsign
                // starts with I. The callsign is only read when the contest is ARI.
                if (SerialNumberSent == 0)
                {
                    if (contest != ContestType.ARI || log.Callsign[0] != 'I')
                    {
                        SerialNumberSent = QsoNum;
                        LogFile.logCallBack(LogLevelType.Info,
                            "Serial number sent not found.  Running QSO number will be inserted if needed.");
                    }
                }
            }
            // Per-contest step. Contests listed with no body, and those not listed at all, keep
            // only the changes made above.
            switch (contest)
            {
                // Age comes from the received slot, which is then cleared. Convert.ToInt32 turns a
                // null slot into 0 and throws on text that is not a whole number.
                case ContestType.JARTS:
                    {
                        if (Age == 0)
                        {
                            Age = Convert.ToInt32(ContestInformationReceived);
                            ContestInformationReceived = null;
                        }
                        break;
                    }
                case ContestType.ARRL_10M:
                    {
                        // Sometimes the records are received out of order
                        if (SerialNumberReceived == 0 && string.IsNullOrEmpty(ContestInformationReceived))
                        {
                            if (!string.IsNullOrEmpty(_ContestInformationReceived))
                            {
                                ContestInformationReceived = _ContestInformationReceived;
                                _ContestInformationReceived = null;
                            }
                            else
                            {
                                ContestInformationReceived = Qth;
                                Qth = null;
                            }
                        }
                        if (!string.IsNullOrEmpty(ContestInformationReceived))
                        {
                            // A leading digit marks a serial, which is stored only when still
                            // zero. The break then skips the state lookup.
                            if (Char.IsDigit(ContestInformationReceived[0]))
                            {
                                if (SerialNumberReceived == 0)
                                {
                                    double SN;
                                    // Integer style with invariant culture accepts an optional
                                    // sign and surrounding spaces but no decimal point, so "12.5"
                                    // is left unparsed.
                                    if (double.TryParse(ContestInformationReceived,
                                        System.Globalization.NumberStyles.Integer,
                                        System.Globalization.NumberFormatInfo.InvariantInfo,
                                        out SN))
                                        SerialNumberReceived = Convert.ToInt32(ContestInformationReceived);
                                }

                                break;
                            }
                            // Other text is matched against state names and then province names
                            // after upper-casing, since Enum.IsDefined compares strings
                            // case-sensitively. Text that matches neither leaves State unchanged.
                            if (SerialNumberReceived == 0 && !string.IsNullOrEmpty(ContestInformationReceived))
                            {
                                if (Enum.IsDefined(typeof(StateType), ContestInformationReceived.ToUpper()))
                                    State = (StateType)Enum.Parse(typeof(StateType), ContestInformationReceived.ToUpper());
                                else if (Enum.IsDefined(typeof(VEProvinceType), ContestInformationReceived.ToUpper()))
                                    State = (VEProvinceType)Enum.Parse(typeof(VEProvinceType), ContestInformationReceived.ToUpper());
                            }
                        }
                        break;
                    }
                // Section lookup is left entirely to the extrapolation engine.
                case ContestType.ARRL_160M:
                    LogFile.ExtrapolationEngine.GetARRLSection(this);
                    break;
                case ContestType.ARRL_RTTY:
                    {
                        // A whole number is a serial. Otherwise the text is a state, a
                        // province, or else a section kept in Qth. The field is cleared in every
                        // branch.
                        if (!String.IsNullOrEmpty(ContestInformationReceived))
                        {
                            // Section can be a state.
                            int serial;
                            if (Char.IsDigit(ContestInformationReceived[0]) && int.TryParse(ContestInformationReceived, out serial))
                            {
                                if (SerialNumberReceived == 0)
                                    SerialNumberReceived = serial;
                            }
                            else if (Enum.IsDefined(typeof(StateType), ContestInformationReceived.ToUpper()))
                                State = (StateType)Enum.Parse(typeof(StateType), ContestInformationReceived.ToUpper());
                            else if (Enum.IsDefined(typeof(VEProvinceType), ContestInformationReceived.ToUpper()))
                                State = (VEProvinceType)Enum.Parse(typeof(VEProvinceType), ContestInformationReceived.ToUpper());
                            else
                                Qth = ContestInformationReceived; // Must be a section
                            ContestInformationReceived = null;
                        }

                        // The sent slot is handled separately and kept. An integer replaces
                        // SerialNumberSent even when it is set, and a state or province is stored
                        // upper-cased in MyState.
                        if (ContestInformationSent != null)
                        {
                            double SN;
                            if (double.TryParse(ContestInformationSent, System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.InvariantInfo, out SN))
                                SerialNumberSent = (int)SN;
                            else if (Enum.IsDefined(typeof(StateType), ContestInformationSent.ToUpper()) ||
                                Enum.IsDefined(typeof(VEProvinceType), ContestInformationSent.ToUpper()))
                                MyState = ContestInformationSent.ToUpper();
                        }
                        // The engine's state lookup runs after the exchange has been split up.
                        LogFile.ExtrapolationEngine.GetState(this);
                        break;
                    }
                case ContestType.ARRL_SS:
                    {
                        // A received exchange that is a whole number becomes the serial; other
                        // text stays where it is.
                        if (SerialNumberSent == 0)
                            SerialNumberSent = QsoNum;
                        int serial;
                        // int.TryParse fails on null, so a missing slot changes nothing. If the
                        // serial step above already filled SerialNumberReceived, this branch is
                        // skipped and the slot keeps its number.
                        if (SerialNumberReceived == 0 && int.TryParse(ContestInformationReceived, out serial))
                        {
                            SerialNumberReceived = serial;
                            ContestInformationReceived = null;
                        }
                        LogFile.ExtrapolationEngine.GetARRLSection(this);
                        break;
                    }
                // Grid contests: the received slot becomes Qth when Qth is empty, and Qth becomes
                // GridSquare when that is empty. Qth is then cleared whether or not it was used.
                // The sent slot is replaced by the log's grid square whenever the log has one.
                case ContestType.ARRL_UHF:
                case ContestType.ARRL_VHF_QP:
                case ContestType.ARRL_VHF_SS:
                case ContestType.CQ_VHF:
                    {
                        if (Qth == null)
                        {
                            Qth = ContestInformationReceived;
                            ContestInformationReceived = null;
                        }
                        if (GridSquare == null && Qth != null)
                            GridSquare = Qth;
                        Qth = null;
                        if (log.MyGridsquare != null)
                            ContestInformationSent = log.MyGridsquare;
                        break;
                    }
                // A received item that is not an integer becomes Qth, so a serial number is never
                // taken for a location. A Qth that names a state or province moves to State and is
                // cleared; any other Qth stays. The inner breaks end the case just as the last one
                // does.
                case ContestType.AL_QP:
                case ContestType.CQ_160M:
                case ContestType.FL_QP:
                case ContestType.IN_QP:
                case ContestType.MI_QP:
                    {
                        int serno;
                        if (Qth == null && !int.TryParse(ContestInformationReceived, out serno))
                            Qth = ContestInformationReceived;

                        if (Qth != null)
                        {
                            if (Enum.IsDefined(typeof(StateType), Qth.ToUpper()))
                            {
                                State = (StateType)Enum.Parse(typeof(StateType), Qth.ToUpper());
                                Qth = null;
                                break;
                            }
                            else if (Enum.IsDefined(typeof(VEProvinceType), Qth.ToUpper()))
                            {
                                State = (VEProvinceType)Enum.Parse(typeof(VEProvinceType), Qth.ToUpper());
                                Qth = null;
                                break;
                            }
                        }
                        break;
                    }
                // Zone is copied to CQZone only when CQZone is unset, and Zone is cleared either
                // way.
                case ContestType.CQWW:
                case ContestType.CQWW_RTTY:
                case ContestType.YO_DX:
                    {
                        if (CQZone == 0)
                            CQZone = Zone;
                        Zone = 0;
                        break;
                    }
                // Class is split into a leading count and a trailing letter: "3A" gives
                // TransmitterCount 3 and Category A, and "12f" gives 12 and F. A one-letter class
                // leaves an empty count, which Convert.ToInt32 rejects, so the catch logs it and
                // Category is not set. A letter outside A to F is logged but still kept.
                case ContestType.ARRL_FD:
                    if (Class != null)
                    {
                        try
                        {
                            TransmitterCount = Convert.ToInt32(Class.Substring(0, Class.Length - 1));
                            Category = Class.Substring(Class.Length - 1).ToUpper();
                            if (Category != "A" && Category != "B" && Category != "C" && Category != "D" && Category != "E" && Category != "F")
                                LogFile.logCallBack(LogLevelType.Error, "Invalid category encountered: " + Category);
                        }
                        catch
                        {
                            LogFile.logCallBack(LogLevelType.Error, "Invalid class exchange encountered: " + Class);
                        }
                    }
                    LogFile.ExtrapolationEngine.GetARRLSection(this);
                    break;

                // As in the VHF contests, Qth feeds GridSquare only when that is empty, and Qth is
                // cleared either way.
                case ContestType.GRIDLOC:
                    {
                        if (GridSquare == null && Qth != null)
                            GridSquare = Qth;
                        Qth = null;
                        break;
                    }
                case ContestType.IARU:
                    {
                        // With the second received slot empty, it is built from ITUZone, then
                        // Zone, then a Qth that is a whole number; a zone takes priority over Qth
                        // text. Otherwise the slot is parsed back into ITUZone, when it is a whole
                        // number, or Qth.
                        int zone;
                        if (String.IsNullOrEmpty(_ContestInformationReceived))
                        {
                            if (ITUZone == 0)
                            {
                                if (Zone > 0)
                                    ITUZone = Zone;
                                else if (!String.IsNullOrEmpty(Qth))
                                {
                                    if (Char.IsDigit(Qth[0]) && int.TryParse(Qth, out zone))
                                        ITUZone = zone;
                                }
                            }
                            // Example: ITUZone 0 and Zone 8 give ITUZone 8 and a second slot of
                            // "8". With no zone and a Qth of "HQ", the leading letter blocks the
                            // zone parse and the slot becomes "HQ".
                            if (ITUZone > 0)
                                _ContestInformationReceived = ITUZone.ToString();
                            else if (Qth != null)
                                _ContestInformationReceived = Qth;

                        }
                        else if (Char.IsDigit(_ContestInformationReceived[0]) && int.TryParse(_ContestInformationReceived, out zone))
                            ITUZone = zone;
                        else
                            Qth = _ContestInformationReceived;
                        // Zone and SerialNumberSent are zeroed on every IARU QSO, including any
                        // sent serial filled in by the serial step.
                        Zone = 0;
                        SerialNumberSent = 0;
                        break;
                    }
                // Qth becomes Iota only when Iota is empty, and Qth is cleared either way.
                case ContestType.IOTA:
                    {
                        if (string.IsNullOrEmpty(Iota) && !string.IsNullOrEmpty(Qth))
                            Iota = Qth;
                        Qth = null;
                        break;
                    }
                // A nonzero Zone is written as text to the second received slot and, when County
                // is unset, to County as well. Zone 25 gives "25" in both before Zone is cleared.
                case ContestType.JIDX:
                    {
                        if (Zone != 0)
                        {
                            _ContestInformationReceived = Convert.ToString(Zone);
                            if (County == null)
                                County = Convert.ToString(Zone);
                            Zone = 0;
                        }
                        break;
                    }
                // State lookup is left to the extrapolation engine.
                case ContestType.NA_QP:
                    LogFile.ExtrapolationEngine.GetState(this);
                    break;
                // The running QSO number stands in for a missing sent serial before the state
                // lookup.
                case ContestType.OH_QP:
                    {
                        if (SerialNumberSent == 0)
                            SerialNumberSent = QsoNum;
                        LogFile.ExtrapolationEngine.GetState(this);
                        break;
                    }
                case ContestType.OK_DX:
                    {
                        // The order of the fields is not reliable, so try to find a data field
                        //  to use as the county identifier
                        if (_ContestInformationReceived == null)
                        {
                            // Priority order is received slot, Qth, Received2, then the received
                            // serial as text. The first one present wins, and its source keeps its
                            // value.
                            if (ContestInformationReceived != null)
                                _ContestInformationReceived = ContestInformationReceived;
                            else if (Qth != null)
                                _ContestInformationReceived = Qth;
                            else if (Received2 != null)
                                _ContestInformationReceived = Received2;
                            else if (SerialNumberReceived != 0)
                                _ContestInformationReceived = SerialNumberReceived.ToString();
                        }
                        // The sent serial is copied as text into the second sent slot when that
                        // slot is empty.
                        if (_ContestInformationSent == null && SerialNumberSent != 0)
                            _ContestInformationSent = SerialNumberSent.ToString();
                        break;
                    }
                // An integer in the received slot replaces SerialNumberReceived even when it is
                // set. Any other text overwrites Qth. The slot itself is kept.
                case ContestType.RAC:
                    {
                        if (ContestInformationReceived != null)
                        {
                            int SN;
                            if (int.TryParse(ContestInformationReceived, out SN))
                            {
                                SerialNumberReceived = SN;
                            }
                            else
                            {
                                Qth = ContestInformationReceived;
                            }
                        }
                        break;
                    }
                // Works the other way from most cases: empty generic slots are rebuilt from the
                // serials or Qth, with a received serial taking priority over Qth.
                case ContestType.RUSSIAN_DX:
                    {
                        if (ContestInformationReceived == null)
                        {
                            if (SerialNumberReceived != 0)
                                ContestInformationReceived = SerialNumberReceived.ToString();
                            else if (Qth != null)
                                ContestInformationReceived = Qth;
                        }
                        if (ContestInformationSent == null && SerialNumberSent != 0)
                            ContestInformationSent = SerialNumberSent.ToString();
                        break;
                    }
                // The received slot is taken as the other station's power when none is recorded,
                // and is then cleared.
                case ContestType.SAC:
                case ContestType.WAE:
                    {
                        if (TransmitterPowerReceived == null)
                        {
                            TransmitterPowerReceived = ContestInformationReceived;
                            ContestInformationReceived = null;
                        }
                        break;
                    }
                // Same grid handling as GRIDLOC.
                case ContestType.STEW_PERRY:
                case ContestType.TOEC:
                    {
                        if (GridSquare == null && Qth != null)
                            GridSquare = Qth;
                        Qth = null;
                        break;
                    }
                // Like JARTS, except the received slot is kept after Age is filled. A null slot
                // gives Age 0.
                case ContestType.ALL_ASIAN:
                    {
                        if (Age == 0)
                            Age = Convert.ToInt32(ContestInformationReceived);
                        break;
                    }
                // Only a state match is used and other text leaves State alone; no province lookup
                // is made here.
                case ContestType.ARCI:
                    {
                        if (!string.IsNullOrEmpty(ContestInformationReceived) && Enum.IsDefined(typeof(StateType), ContestInformationReceived.ToUpper()))
                            State = (StateType)Enum.Parse(typeof(StateType), ContestInformationReceived.ToUpper());
                        break;
                    }
                // A slot that parses as a double in the current culture becomes the serial,
                // replacing any value already set; other text becomes Qth. When the slot is empty,
                // it is rebuilt from the serial, then from Qth.
                case ContestType.ARI:
                    {
                        if (!string.IsNullOrEmpty(ContestInformationReceived))
                        {
                            if (double.TryParse(ContestInformationReceived, out _))
                            {
                                SerialNumberReceived = Convert.ToInt32(ContestInformationReceived);
                            }
                            else
                            {
                                Qth = ContestInformationReceived;
                            }
                        }
                        else if (string.IsNullOrEmpty(ContestInformationReceived))
                        {
                            if (SerialNumberReceived != 0)
                            {
                                ContestInformationReceived = SerialNumberReceived.ToString();
                            }
                            else if (!string.IsNullOrEmpty(Qth))
                            {
                                ContestInformationReceived = Qth;
                            }
                        }
                        break;
                    }
                // A state name sets State. Anything else is taken as transmitted power, but only
                // when no power is recorded yet. The slot is kept either way.
                case ContestType.ARRL_DX:
                case ContestType.ARRLDX_CONTEST_DX:
                    {
                        if (!string.IsNullOrEmpty(ContestInformationReceived))
                        {
                            if (Enum.IsDefined(typeof(StateType), ContestInformationReceived.ToUpper()))
                                State = (StateType)Enum.Parse(typeof(StateType), ContestInformationReceived.ToUpper());
                            else if (string.IsNullOrEmpty(TransmitterPowerReceived))
                                TransmitterPowerReceived = ContestInformationReceived;
                        }
                        break;
                    }
                // These contests need nothing beyond the band, RST and serial steps above.
                case ContestType.AP_SPRINT:
                case ContestType.BALTIC:
                case ContestType.CQM:
                case ContestType.CQ_WPX:
                case ContestType.CROATIAN:
                case ContestType.DXPEDITION:
                case ContestType.EU_SPRINT:
                case ContestType.GENERAL_QSO:
                case ContestType.HA_DX:
                case ContestType.HELVETIA:
                case ContestType.INT_SPRINT:
                case ContestType.KCJ:
                case ContestType.KIDS_DAY:
                case ContestType.MN_QP:
                case ContestType.NA_SPRINT:
                case ContestType.NEQP:
                case ContestType.NRAU_BALTIC:
                case ContestType.OCEANIA_DX:
                case ContestType.QRP_ARCI:
                case ContestType.SP_DX:
                case ContestType.TARA_RTTY:
                case ContestType.TEN_TEN:
                case ContestType.TX_QP:
                case ContestType.UKRAINIAN:
                case ContestType.VOLTA_RTTY:
                case ContestType.WAG:
                case ContestType.WI_QP:
                    break;
                case ContestType.CQP:
                    {
                        if (!string.IsNullOrEmpty(ContestInformationReceived))
                        {
                            // TryParse leaves SN at 0 on failure, so "0" is treated as text like
                            // any non-number, and is copied to Qth when Qth is empty.
                            int.TryParse(ContestInformationReceived, out int SN);
                            if (SN != 0)
                            {
                                if (SerialNumberReceived == 0)
                                    SerialNumberReceived = SN;
                            }
                            else if (string.IsNullOrEmpty(Qth))
                                Qth = ContestInformationReceived;
                            // This runs only when the received slot is not empty. Qth, whether
                            // given or just copied, is then sorted: a state or province moves to
                            // State, and a two-part state,county value sets State and keeps the
                            // whole string as County. Other text longer than two characters
                            // becomes County. Anything else stays in Qth, including a comma value
                            // that does not match.
                            if (!string.IsNullOrEmpty(Qth))
                            {
                                if (Enum.IsDefined(typeof(StateType), Qth.ToUpper()))
                                {
                                    State = (StateType)Enum.Parse(typeof(StateType), Qth.ToUpper());
                                    Qth = null;
                                }
                                else if (Enum.IsDefined(typeof(VEProvinceType), Qth.ToUpper()))
                                {
                                    State = (VEProvinceType)Enum.Parse(typeof(VEProvinceType), Qth.ToUpper());
                                    Qth = null;
                                }
                                else if (Qth.Contains(","))
                                {
                                    // A value with more than one comma splits into three or more
                                    // parts and is left in Qth.
                                    string[] items = Qth.Split(',');
                                    if (items.Length == 2)
                                    {
                                        // For "XX,YYY", where XX upper-cased is a StateType
                                        // member, State gets XX and County gets the whole
                                        // "XX,YYY".
                                        if (Enum.IsDefined(typeof(StateType), items[0].ToUpper()))
                                        {
                                            State = (StateType)Enum.Parse(typeof(StateType), items[0].ToUpper());
                                            County = Qth;
                                            Qth = null;
                                        }
                                        else if (Enum.IsDefined(typeof(VEProvinceType), items[0].ToUpper()))
                                        {
                                            State = (VEProvinceType)Enum.Parse(typeof(VEProvinceType), items[0].ToUpper());
                                            County = Qth;
                                            Qth = null;
                                        }
                                    }
                                }
                                else if (!string.IsNullOrEmpty(Qth) && Qth.Length > 2)
                                {
                                    // A Qth of two characters or fewer that named no state or
                                    // province never reaches this branch and stays in Qth.
                                    County = Qth;
                                    Qth = null;
                                }
                            }
                        }
                        break;
                    }
            }
        }
    }
}
