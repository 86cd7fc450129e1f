/*
 * Holds one logged contact as public fields, most of them tagged with an AdifField name and some
 * with XML names, so other code can read and write them by tag. The first construction fills a
 * static band-edge table that all later instances share. normalize fills a missing band from the
 * frequency and picks the contest's rules, falling back to the GENERAL_QSO rules. It then moves
 * RST reports and serial numbers out of the generic exchange strings and reshapes the exchange
 * fields per contest, handing some lookups to LogFile.ExtrapolationEngine. extrapolate hands the
 * whole record to that same engine.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;


namespace LogConv {
	/***************************** QSO CLASS *************************************/

	[System.Xml.Serialization.XmlRoot("qso")]
	public class QSO {
		/// <summary>
		/// Running contact number, used by normalize as the sent serial when the log has none.
		/// </summary>
		public int QsoNum;

		[AdifField("call")]
		public string Callsign;

		[AdifField("qso_date")]
		[System.Xml.Serialization.XmlElement("qso_date")]
		public DateTime timeOn;

		[AdifField("time_off")]
		public DateTime timeOff;

		[AdifField("band")]
		public BandType Band;
		
		[AdifField("band_rx")]
		public BandType BandReceive;
		
		[AdifField("freq")]
		public string Freq;
		
		[AdifField("freq_rx")]
		public string FreqReceive;

		[AdifField("mode")]
		public ModeType Mode;

		[AdifField("rst_sent")]
		public string RSTSent;

		[AdifField("rst_rcvd")]
		public string RSTReceived;

		[AdifField("contest_id")]
		public ContestType Contest;


		[AdifField("stx")]
		public int SerialNumberSent;

		[AdifField("stx_string")]
		public string ContestInformationSent;
		/// <summary>
		/// Alternate sent exchange; normalize fills it from SerialNumberSent for OK_DX when it is
		/// still null.
		/// </summary>
		public string _ContestInformationSent;


		[AdifField("srx")]
		public int SerialNumberReceived;

		[AdifField("srx_string")]
		public string ContestInformationReceived;
		/// <summary>
		/// Alternate received exchange with no ADIF tag; the ARRL_10M, IARU, JIDX and OK_DX cases
		/// in normalize read or build it.
		/// </summary>
		public string _ContestInformationReceived;


		[AdifField("app_logconv_tx_count")]
		public int TransmitterCount;

		[AdifField("app_logconv_category")]
		public string Category;

		[AdifField("app_logconv_prec")]
		public string Precedence;

		[AdifField("app_logconv_check")]
		public int Check;



		[AdifField("arrl_sect")]
		public string ArrlSection;

		[AdifField("qth")]
		public string Qth;

		/// <summary>
		/// Typed as object because normalize stores either a StateType or a VEProvinceType value
		/// here.
		/// </summary>
		[AdifField("state")]
		public object State;

		[AdifField("app_logconv_city")]
		public string City;

		[AdifField("cnty")]
		public string County;

		[AdifField("cont")]
		public ContinentType Continent;

		[AdifField("gridsquare")]
		public string GridSquare;

		[AdifField("iota")]
		public string Iota;

		/// <summary>
		/// Untagged generic zone; normalize copies it into CQZone, ITUZone or County depending on
		/// the contest and then sets it to 0.
		/// </summary>
		public int Zone;

		[AdifField("cqz")]
		public int CQZone;

		[AdifField("ituz")]
		public int ITUZone;



		[AdifField("lat")]
		public string Latitude;

		[AdifField("lon")]
		public string Longitude;

		[AdifField("name")]
		public string Name;

		[AdifField("address")]
		public string Address;

		[AdifField("rig")]
		public string Rig;

		[AdifField("age")]
		public int Age;

		[AdifField("guest_op")]
		public string CallsignGuest;

		[AdifField("eq_call")]
		public string CallsignOwner;

		[AdifField("rx_pwr")]
		public string TransmitterPowerReceived;

		[AdifField("tx_pwr")]
		public string TransmitterPower;

		[AdifField("ten_ten")]
		public int TenTenNum;

		[AdifField("app_logconv_arci_num")]
		public int ArciNum;

		[AdifField("sat_name")]
		public string SatelliteName;

		[AdifField("prop_mode")]
		public PropagationModeType PropagationMode;

		[AdifField("max_bursts")]
		public int MaxBursts;

		[AdifField("nr_bursts")]
		public int NumberOfBursts;

		[AdifField("nr_pings")]
		public int NumberOfPings;

		[AdifField("ms_shower")]
		public string MeteorShower;

		[AdifField("force_init")]
		public BooleanType ForceInit;

		[AdifField("ant_az")]
		public string AntennaAzimuth;

		[AdifField("ant_el")]
		public string AntennaElevation;

		[AdifField("pfx")]
		public string Prefix;
		public string DXCCPrefix;

		[AdifField("dxcc")]
		public string DXCC;



		[AdifField("sig")]
		public string SIG;

		[AdifField("sig_info")]
		public string SIGInfo;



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

		[AdifField("notes")]
		public string Notes;

		[AdifField("comment")]
		public string Comment;

		[AdifField("qso_random")]
		public BooleanType RandomQso;

		[AdifField("swl")]
		public BooleanType SWLRelated;

		[AdifField("operator")]
		public string Operator;

		[AdifField("qsl_via")]
		public string QSLManager;

		[AdifField("qslmsg")]
		public string QSLMessage;

		[AdifField("qsl_sent")]
		public QslStatusType QSLSent;

		[AdifField("qsl_sent_via")]
		public QslMethodType QSLSentVia;


		[AdifField("qslsdate")]
		public DateTime QSLSentDate;


		[AdifField("qsl_rcvd")]
		public QslStatusType QSLRcvd;

		[AdifField("qsl_rcvd_via")]
		public QslMethodType QSLRcvdVia;

		[AdifField("qslrdate")]
		public DateTime QSLRcvdDate;

		[AdifField("qso_complete")]
		public QsoCompleteType QSOComplete;



		public	int Points;

		[AdifField("public_key")]
		public string PublicKey;



		/// <summary>
		/// Field Day class exchange, parsed in normalize as a transmitter count followed by a
		/// one-letter category.
		/// </summary>
		public string Class;

		/// <summary>
		/// Second received exchange token; when normalize takes an RST from
		/// ContestInformationReceived, this value moves up into that field.
		/// </summary>
		public string Received2;

		/// <summary>
		/// Sent exchange that may carry an RST report; normalize moves short numeric values into
		/// RSTSent.
		/// </summary>
		public string Sent;

		public string Mults;


		/// <summary>
		/// Static and keyed by BandType, so the SortedList yields entries in enum key order;
		/// DetermineBand relies on that order also giving ascending edge values.
		/// </summary>
		private static SortedList bandEdges;

		// The one and only constructor
		public QSO() {
			// Build bandEdges table the first time only
			if (bandEdges == null) {
				// Built only while the static field is still null, so every later QSO reuses this
				// one table.
				bandEdges = new SortedList();

				// Each value is an exclusive upper edge, in whole units of Freq, for the band in
				// its key; DetermineBand returns the first key whose edge is above the frequency.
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
				// A frequency at or above this last edge matches no entry, so DetermineBand
				// returns BandUnknown.
				bandEdges.Add(BandType.BandLight, 10000000);
			}
		}


		/// <summary>
		/// NumberStyles.Any with the current culture accepts signs, currency symbols, group
		/// separators, decimals and exponents; a null or unparsable value makes the parse throw,
		/// and the catch turns that into false.
		/// </summary>
		private static bool IsNumeric(string s) {
			try {
				double.Parse(s, System.Globalization.NumberStyles.Any);
				return(true);
			} catch {
				return(false);
			}
		}

		private BandType DetermineBand(string Freq) {
			int f;
			// The value is truncated toward zero before comparing, so "14.025" becomes 14; text
			// that is not a number throws a FormatException out of normalize.
			f = (int)Convert.ToDouble(Freq);
			// Traced with "14.025": 14 is not below 0, 1, 2, 4, 7, 8 or 11, but it is below 15, so
			// the loop returns Band20M.
			foreach (DictionaryEntry d in bandEdges) {
				if (f < (int)d.Value)
					return((BandType)d.Key);
			}
			return(BandType.BandUnknown);
		}




		internal void extrapolate() {
			LogFile.ExtrapolationEngine.Extrapolate(this);
		}

		/// <summary>
		/// contestRules maps ContestType to ContestRulesType and needs a GENERAL_QSO entry whenever
		/// the contest has none of its own; log supplies the station's callsign and grid square.
		/// </summary>
		internal void normalize(ContestType contest, SortedList contestRules, LogFile log) {
			ContestRulesType rules;

			// A log that gives only the frequency gets its band from it.
			if ((Band == BandType.BandUnknown) && !String.IsNullOrEmpty(Freq)) {
				Band = DetermineBand(Freq);
			}

			// Use general rules as default in case the desired contest doesn't have any defined rules
			if (contestRules.IndexOfKey(contest) != -1)
				rules = (ContestRulesType)contestRules[contest];
			else
				rules = (ContestRulesType)contestRules[ContestType.GENERAL_QSO];

			// Tweak when necessary
			if (rules.exchangeRST) {
				// A sent value of "59" becomes RSTSent and Sent is cleared; "5NN" is not numeric,
				// and anything longer than three characters stays in Sent.
				if ((RSTSent == null) && (Sent != null) && IsNumeric(Sent) && (Sent.Length <= 3)) {
					RSTSent = Sent;
					Sent = null;
				}
				// Example: ContestInformationReceived "599" and Received2 "123" give RSTReceived
				// "599", ContestInformationReceived "123" and Received2 null. This runs before the
				// serial parsing below, so the serial is read from the shifted value.
				if ((RSTReceived == null) && (ContestInformationReceived != null) && IsNumeric(ContestInformationReceived) && (ContestInformationReceived.Length <= 3)) {
					RSTReceived = ContestInformationReceived;
					ContestInformationReceived = Received2;
					Received2 = null;
				}
			}
			if (rules.exchangeSerialNumber) {
				// A value that is not a whole number, such as "5NN", or an empty one leaves the serial
				// number unset.
				int serial;
				// A parsed value replaces any serial already set; "042" gives 42.
				if (!String.IsNullOrEmpty(ContestInformationReceived) && Char.IsDigit(ContestInformationReceived[0]) && int.TryParse(ContestInformationReceived, out serial)) {
					SerialNumberReceived = serial;
				}
				if (!String.IsNullOrEmpty(ContestInformationSent) && Char.IsDigit(ContestInformationSent[0]) && int.TryParse(ContestInformationSent, out serial)) {
					SerialNumberSent = serial;
				}
				// After the parsing above, a sent serial that is still zero takes the running
				// QsoNum and an Info message is logged. The only exception is ARI when the log's
				// callsign starts with 'I'.
				if (SerialNumberSent == 0) {
					if ((contest != ContestType.ARI) || (log.Callsign[0] != 'I')) { 
						SerialNumberSent = QsoNum;
						LogFile.logCallBack(LogLevelType.Info, "Serial number sent not found.  Running QSO number will be inserted if needed.");
					}
				}
			}

			// Contests without a case keep the fields as left by the steps above.
			switch (contest) {
				case ContestType.JARTS: {
					if (Age == 0) {		// operator age should be listed in array Received2; many times will put in srx_string
						// Convert.ToInt32 returns 0 for a null string but throws on non-numeric
						// text.
						Age = Convert.ToInt32(ContestInformationReceived);
						ContestInformationReceived = null;
					}
					break;
				}

				case ContestType.ARRL_10M: {
				// exchange can be any of ARRL section or state/province
					if ((SerialNumberReceived == 0)  && String.IsNullOrEmpty(ContestInformationReceived)) {
						if (!String.IsNullOrEmpty(_ContestInformationReceived)) {
							ContestInformationReceived = _ContestInformationReceived;
							_ContestInformationReceived = null;
						}
						else {
							ContestInformationReceived = Qth;
							Qth = null;
						}
					}
					if (!String.IsNullOrEmpty(ContestInformationReceived)) {
						// Text that starts with a digit becomes the serial only if the whole
						// string is an integer; for "12A" the break leaves the switch at once.
						if (Char.IsDigit(ContestInformationReceived[0])) {
							if (SerialNumberReceived == 0) {
								double result;
								if (!double.TryParse(ContestInformationReceived, System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.InvariantInfo, out result))
									break;
								SerialNumberReceived = Convert.ToInt32(ContestInformationReceived);
							}
						}
						else if ((SerialNumberReceived == 0) && !String.IsNullOrEmpty(ContestInformationReceived)) {
							// Codes are uppercased, then tried as a state first and a Canadian
							// province second; a match sets State and leaves the exchange text in
							// place.
							if (Enum.IsDefined(typeof(StateType), ContestInformationReceived.ToUpper())) {
								State = (StateType)Enum.Parse(typeof(StateType), ContestInformationReceived.ToUpper());
							}
							else if (Enum.IsDefined(typeof(VEProvinceType), ContestInformationReceived.ToUpper())) {
								State = (VEProvinceType)Enum.Parse(typeof(VEProvinceType), ContestInformationReceived.ToUpper());
							}
						}
					}
					break;
				}

				case ContestType.ARRL_160M: {
				// Check if received section field contains a valid ARRL section.  Append one if not. 
					LogFile.ExtrapolationEngine.GetARRLSection(this);
					break;
				}

				case ContestType.ARRL_RTTY: {
					// exchange can be a serial number or any of ARRL section, country, and/or state/province (I will allow anything)
					if (!String.IsNullOrEmpty(ContestInformationReceived)) {		  				// This field (usually) has the ARRL section or serial number
						// A serial is a whole number; other text is sorted below.
						int serial;
						// Text that is a whole number sets the serial only when none is set yet;
						// any other text becomes State when it matches a state or province code,
						// and Qth otherwise.
						if (Char.IsDigit(ContestInformationReceived[0]) && int.TryParse(ContestInformationReceived, out serial)) {
							if (SerialNumberReceived == 0) {
								SerialNumberReceived = serial;
							}
						} 
						else {
							if (Enum.IsDefined(typeof(StateType), ContestInformationReceived.ToUpper())) {
								State = (StateType)Enum.Parse(typeof(StateType), ContestInformationReceived.ToUpper());
							}
							else if (Enum.IsDefined(typeof(VEProvinceType), ContestInformationReceived.ToUpper())) {
								State = (VEProvinceType)Enum.Parse(typeof(VEProvinceType), ContestInformationReceived.ToUpper());
							}
							else {
								Qth = ContestInformationReceived;
							}
						}
						// The exchange is cleared in every branch, so its value survives only
						// where it was copied above.
						ContestInformationReceived = null;
					}
					if (ContestInformationSent != null) {
						double result;
						// An integer sent exchange replaces any serial set earlier, including the
						// QsoNum fallback.
						if (double.TryParse(ContestInformationSent, System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.InvariantInfo, out result)) {
							SerialNumberSent = (int)result;
						}
						else 
						// Check if sent matches a state/province code.  Work around N1MM putting state in here sometimes. 
							if (Enum.IsDefined(typeof(StateType), ContestInformationSent.ToUpper()) || Enum.IsDefined(typeof(VEProvinceType), ContestInformationSent.ToUpper())) {
							MyState = ContestInformationSent.ToUpper();
						}
					}

					// Runs after the exchange has been sorted, so the engine sees State and Qth as
					// set above.
					LogFile.ExtrapolationEngine.GetState(this);
					break;
				}

				case ContestType.ARRL_SS: {
		  			// exchange can be either state or Canadian province, otherwise it
		  			// must be assumed to be in section; QTH must be section in all cases

					// Type-card contests don't transmit a serial number, so put running number in as placeholder
					if (SerialNumberSent == 0) {
						// Unlike the general fallback above, this runs whatever the contest rules
						// say about serial numbers.
						SerialNumberSent = QsoNum;
					}

					// If we have a serial number from them, grab it; text that is no whole number
					// stays where it is.
					int serial;
					// int.TryParse returns false for null, so a missing exchange leaves both
					// fields unchanged.
					if ((SerialNumberReceived == 0) && int.TryParse(ContestInformationReceived, out serial)) {
						SerialNumberReceived = serial;
						ContestInformationReceived = null;
					}

					LogFile.ExtrapolationEngine.GetARRLSection(this);
					break;
				}

				case ContestType.ARRL_UHF:
				case ContestType.ARRL_VHF_QP:
				case ContestType.ARRL_VHF_SS:
				case ContestType.CQ_VHF: {
					// The exchange becomes Qth only when Qth is empty, and Qth then fills a
					// missing grid square. Qth is cleared in every case, and the sent exchange
					// becomes the log's own grid when one is set.
					if (Qth == null) {
						Qth = ContestInformationReceived;
						ContestInformationReceived = null;
					}
					if ((GridSquare == null) && (Qth != null)) {
						GridSquare = Qth;
					}
					Qth = null;

					if (log.MyGridsquare != null) {
						ContestInformationSent = log.MyGridsquare;
					}

					break;
				}

				case ContestType.AL_QP:
				case ContestType.CQ_160M:
				case ContestType.FL_QP:
				case ContestType.IN_QP:
				case ContestType.MI_QP: {
					// North American QSO Parties don't always have QTH or exch rcvd
					// filled exactly as we expect
					int result;
					// Integer text is never taken as a location; a null exchange also fails the
					// parse and leaves Qth null.
					if ((Qth == null) && (int.TryParse(ContestInformationReceived, out result) == false)) {
						Qth = ContestInformationReceived;
					}
					if (Qth != null) {
						// A matched state or province moves into State and clears Qth; other text
						// stays in Qth.
						if (Enum.IsDefined(typeof(StateType), Qth.ToUpper())) {
							State = (StateType)Enum.Parse(typeof(StateType), Qth.ToUpper());
							Qth = null;
						}
						else if (Enum.IsDefined(typeof(VEProvinceType), Qth.ToUpper())) {
							State = (VEProvinceType)Enum.Parse(typeof(VEProvinceType), Qth.ToUpper());
							Qth = null;
						}
					}				

					break;
				}

				case ContestType.CQWW:
				case ContestType.CQWW_RTTY:
				case ContestType.YO_DX: {
					// An existing CQZone is kept; Zone is cleared either way.
					if (CQZone == 0) {
						CQZone = Zone;
					}
					Zone = 0;
					break;
				}

				case ContestType.ARRL_FD: {		// ARRL Field Day
					if (Class != null) {
						try {
							// "3A" gives a count of 3 and category "A". A bare "A" leaves an empty
							// count string and an empty class makes Substring throw, and both land
							// in the catch below.
							TransmitterCount = Convert.ToInt32(Class.Substring(0, Class.Length - 1));
							Category = Class.Substring(Class.Length - 1).ToUpper();

							// A category outside A to F is logged but still kept.
							if ((Category != "A") && (Category != "B") && (Category != "C") && (Category != "D") && (Category != "E") && (Category != "F")) {
								LogFile.logCallBack(LogLevelType.Error, "Invalid category encountered: " + Category);
							}
						} catch {
							LogFile.logCallBack(LogLevelType.Error, "Invalid class exchange encountered: " + Class);
						}
					}
					LogFile.ExtrapolationEngine.GetARRLSection(this);
					break;
				}


				case ContestType.GRIDLOC: {
					// Qth fills an empty grid square, then Qth is cleared in every case.
					if ((GridSquare == null) && (Qth != null)) {
						GridSquare = Qth;
					}
					Qth = null;
					break;
				}

				case ContestType.IARU: {
					// If no alternate exchange exists, one is built from the ITU zone, then Zone,
					// then a QTH that is a whole number. Otherwise the existing alternate exchange
					// is parsed back into ITUZone, when it is a whole number, or QTH.
					int zone;
					if (String.IsNullOrEmpty(_ContestInformationReceived)) {
						if (ITUZone == 0) {
							if (Zone > 0) {
								ITUZone = Zone;
							}
							else if (!String.IsNullOrEmpty(Qth) && Char.IsDigit(Qth[0]) && int.TryParse(Qth, out zone)) {
								ITUZone = zone;
							}
						}
						if (ITUZone > 0) {
							// Example: ITUZone 0 and Zone 8 give ITUZone 8 and an alternate
							// exchange of "8".
							_ContestInformationReceived = ITUZone.ToString();
						}
						else if (Qth != null) {
							_ContestInformationReceived = Qth;
						}
					} else if (Char.IsDigit(_ContestInformationReceived[0]) && int.TryParse(_ContestInformationReceived, out zone)) {
						ITUZone = zone;
					} else {
						Qth = _ContestInformationReceived;
					}
					Zone = 0;		// In case it got filled in somewhere else, we don't want the header to contain a zone exchange
					// The sent serial is reset to zero even if the earlier steps set it.
					SerialNumberSent = 0;
					break;
				}

				case ContestType.IOTA: {
					// Qth fills an empty IOTA reference and is then always cleared.
					if (String.IsNullOrEmpty(Iota) && !String.IsNullOrEmpty(Qth)) {
						Iota = Qth;
					}
					Qth = null;
					break;
				}

				case ContestType.JIDX: {
					// Zone 12 gives an alternate exchange of "12", fills County with "12" only
					// when County is null, and then resets Zone to 0.
					if (Zone != 0) {
						_ContestInformationReceived = Convert.ToString(Zone);
						if (County == null) {
    						County = Convert.ToString(Zone);
						}
						Zone = 0;
					}
					break;
				}
				
				case ContestType.NA_QP: {
					LogFile.ExtrapolationEngine.GetState(this);
					break;
				}
				
				case ContestType.OH_QP: {
					// need to insert running number if no serial number
					if (SerialNumberSent == 0) {
						SerialNumberSent = QsoNum;
					}
					LogFile.ExtrapolationEngine.GetState(this);
					break;
				}

				case ContestType.OK_DX: {
					// An existing alternate exchange is kept; otherwise the first non-null of the
					// exchange, Qth, Received2 or a non-zero serial is used.
					if (_ContestInformationReceived == null) {
						if (ContestInformationReceived != null) {
							_ContestInformationReceived = ContestInformationReceived;
						} else if (Qth != null) {
							_ContestInformationReceived = Qth;
						} else if (Received2 != null) {
							_ContestInformationReceived = Received2;
						} else if (SerialNumberReceived != 0) {
							_ContestInformationReceived = SerialNumberReceived.ToString();
						}
					}
					if ((_ContestInformationSent == null) && (SerialNumberSent != 0)) {
						_ContestInformationSent = SerialNumberSent.ToString();
					}
					break;
				}

				case ContestType.RAC: {
					// Integer text replaces the received serial; any other text goes to Qth and
					// the exchange itself is kept.
					if (ContestInformationReceived != null) {
						int result;
						if (int.TryParse(ContestInformationReceived, out result)) {
							SerialNumberReceived = result;
						} else {
							Qth = ContestInformationReceived;
						}
					}
					break;
				}
				
				case ContestType.RUSSIAN_DX: {
					// A missing exchange is rebuilt from a non-zero serial first and from Qth
					// second.
					if (ContestInformationReceived == null) {
						if (SerialNumberReceived != 0) {
							ContestInformationReceived = SerialNumberReceived.ToString();
						} else if (Qth != null) {
							ContestInformationReceived = Qth;
						}
					}
					if ((ContestInformationSent == null) && (SerialNumberSent != 0)) {
						ContestInformationSent = SerialNumberSent.ToString();
					}
					break;
				}

				case ContestType.SAC: case ContestType.WAE: {
					// The exchange moves into the received-power field only when that field is
					// empty.
					if (TransmitterPowerReceived == null) {
						TransmitterPowerReceived = ContestInformationReceived;
						ContestInformationReceived = null;
					}
					break;
				}

				case ContestType.STEW_PERRY: case ContestType.TOEC: {
					// Same handling as GRIDLOC: Qth fills a missing grid square and is then
					// cleared.
					if ((GridSquare == null) && (Qth != null)) {
						GridSquare = Qth;
					}
					Qth = null;
					break;
				}

				case ContestType.ALL_ASIAN: {
					// Unlike JARTS, the exchange is left in place after the age is taken from it.
					if (Age == 0) {
						Age = Convert.ToInt32(ContestInformationReceived);
					}
					break;
				}

				case ContestType.ARCI: {
					// Only state codes are matched here; province codes are not tried.
					if (!String.IsNullOrEmpty(ContestInformationReceived) && Enum.IsDefined(typeof(StateType), ContestInformationReceived.ToUpper())) {
						State = (StateType)Enum.Parse(typeof(StateType), ContestInformationReceived.ToUpper());
					}

					break;
				}

				case ContestType.ARI: {
					if (!String.IsNullOrEmpty(ContestInformationReceived)) {
						double result;
						// Text that parses as a number becomes the received serial; other text
						// goes to Qth.
						if (double.TryParse(ContestInformationReceived, out result)) {
							SerialNumberReceived = Convert.ToInt32(ContestInformationReceived);
						}
						else {
							Qth = ContestInformationReceived;
						}
					}
					else if (String.IsNullOrEmpty(ContestInformationReceived)) {
						if (SerialNumberReceived != 0) {
							ContestInformationReceived = SerialNumberReceived.ToString();
						}
						else if (!String.IsNullOrEmpty(Qth)) {
							ContestInformationReceived = Qth;
						}
					}
					break;
				}

				case ContestType.ARRL_DX: case ContestType.ARRLDX_CONTEST_DX: {
					if (!String.IsNullOrEmpty(ContestInformationReceived)) {
						// A state code sets State; any other text is taken as the received power
						// when that field is empty.
						if (Enum.IsDefined(typeof(StateType), ContestInformationReceived.ToUpper())) {
							State = (StateType)Enum.Parse(typeof(StateType), ContestInformationReceived.ToUpper());
						}
						else if (String.IsNullOrEmpty(TransmitterPowerReceived)) {
							TransmitterPowerReceived = ContestInformationReceived;
						}
					}
					break;
				}

				case ContestType.CQP: {
					if (!String.IsNullOrEmpty(ContestInformationReceived)) {
						int result;
						// result stays 0 when parsing fails, so "0" is handled the same way as
						// text.
						int.TryParse(ContestInformationReceived, out result);
						if (result != 0) {
							if (SerialNumberReceived == 0) {
								SerialNumberReceived = result;
							}
						}
						else {
							if (String.IsNullOrEmpty(Qth)) {
								Qth = ContestInformationReceived;
							}
						}

						// A state or province code in Qth moves into State and clears Qth.
						if (!String.IsNullOrEmpty(Qth)) {
							if (Enum.IsDefined(typeof(StateType), Qth.ToUpper())) {
								State = (StateType)Enum.Parse(typeof(StateType), Qth.ToUpper());
								Qth = null;
							} else if (Enum.IsDefined(typeof(VEProvinceType), Qth.ToUpper())) {
								State = (VEProvinceType)Enum.Parse(typeof(VEProvinceType), Qth.ToUpper());
								Qth = null;
							}  else {
								// Text with exactly one comma whose first part is a state or
								// province code sets State from that part and stores the whole
								// text in County.
								if (Qth.Contains(",")) {
									string[] comparts;

									comparts = Qth.Split(',');
									if (comparts.Length == 2) {
										if (Enum.IsDefined(typeof(StateType), comparts[0].ToUpper())) {
											State = (StateType)Enum.Parse(typeof(StateType), comparts[0].ToUpper());
											County = Qth;
											Qth = null;
										} else if (Enum.IsDefined(typeof(VEProvinceType), comparts[0].ToUpper())) {
											State = (VEProvinceType)Enum.Parse(typeof(VEProvinceType), comparts[0].ToUpper());
											County = Qth;
											Qth = null;
										}
										
									}
								} else if (!String.IsNullOrEmpty(Qth) && (Qth.Length > 2)) {
									County = Qth;
									Qth = null;
								}
							}
						}

					}

					break;
				}
			}
		}




	} // END of QSO class
}
