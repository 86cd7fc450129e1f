/*
 * Reads a CT binary contest log made of a fixed header and then fixed-size QSO records. The header
 * sets the log-wide station, contest, category, mode and power fields, and each record becomes a
 * QSO added to qsos. parseFile opens the file and consumes the header field by field. It then
 * builds the band-code table for the decoded contest and calls parseQSO while a whole record of
 * CT_QSO_SIZE bytes remains. parseQSO reads from the same binaryReader and relies on Contest,
 * utc_flag and ct9BandValues already being set by parseFile, so it only makes sense inside that
 * loop. Numeric codes in the file become enum values through the SortedList tables built in the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Text;

namespace LogConv
{
	class Ct9File : BinaryLogFile
	{
        /// <summary>
        /// Bytes per QSO record. The field widths read in parseQSO add up to 50, and the loop in
        /// parseFile uses this size to decide whether another full record remains.
        /// </summary>
        protected int CT_QSO_SIZE;
		/// <summary>
		/// Header byte; when it is 0, parseQSO treats record times as local and subtracts 25200
		/// seconds (7 hours).
		/// </summary>
		byte utc_flag;

		/// <summary>
		/// Maps BandType to the file's band code, the reverse direction of the other tables. It is
		/// filled in parseFile because the codes depend on the contest, so parseQSO has to look
		/// bands up by value.
		/// </summary>
		SortedList ct9BandValues;
		/// <summary>
		/// Category codes for non-VHF contests. The same code can mean something else for VHF
		/// contests: 6 is SingleOpLowPower here but MultiLimited in ct9VHFCategoryValues.
		/// </summary>
		SortedList ct9CategoryValues;
		SortedList ct9VHFCategoryValues;
		/// <summary>
		/// Contest codes from the header. Some codes share a contest (3 and 4 both give ARRL_DX),
		/// and a code with no entry, such as 18, makes parseFile throw.
		/// </summary>
		SortedList ct9ContestValues;
		/// <summary>
		/// Mode codes used by both the header and each QSO. 0 has no entry: the header treats it as
		/// unset, while a QSO logs it as an error.
		/// </summary>
		SortedList ct9ModeValues;
		SortedList<int,string> ct9PowerCategoryValues;

		public Ct9File()
		{
			CT_QSO_SIZE = 50;

			ct9ModeValues = new SortedList();
			ct9ModeValues.Add(1, ModeType.CW);
			ct9ModeValues.Add(2, ModeType.SSB);
			ct9ModeValues.Add(3, ModeType.RTTY);
			ct9ModeValues.Add(4, ModeType.FM);

			ct9ContestValues = new SortedList();
			ct9ContestValues.Add(0, ContestType.CQWW);
			ct9ContestValues.Add(1, ContestType.CQ_160M);
			ct9ContestValues.Add(2, ContestType.CQ_WPX);
			ct9ContestValues.Add(3, ContestType.ARRL_DX);
			ct9ContestValues.Add(4, ContestType.ARRL_DX);
			ct9ContestValues.Add(5, ContestType.ARRL_10M);
			ct9ContestValues.Add(6, ContestType.ARRL_160M);
			ct9ContestValues.Add(7, ContestType.ARRL_SS);
			ct9ContestValues.Add(8, ContestType.ARRL_VHF_QP);
			ct9ContestValues.Add(9, ContestType.ARRL_FD);
			ct9ContestValues.Add(10, ContestType.WAE);
			ct9ContestValues.Add(11, ContestType.GENERAL_QSO);
			ct9ContestValues.Add(12, ContestType.CQP);
			ct9ContestValues.Add(13, ContestType.IARU);
			ct9ContestValues.Add(14, ContestType.ALL_ASIAN);
			ct9ContestValues.Add(15, ContestType.ARRL_VHF_SS);
			ct9ContestValues.Add(16, ContestType.WAE);
			ct9ContestValues.Add(17, ContestType.ALL_ASIAN);
			ct9ContestValues.Add(19, ContestType.RAC);
			ct9ContestValues.Add(20, ContestType.IOTA);
			ct9ContestValues.Add(21, ContestType.FL_QP);
			ct9ContestValues.Add(22, ContestType.FL_QP);

			ct9CategoryValues = new SortedList();
			ct9CategoryValues.Add(9, ContestCategoryType.MultiLimited);
			ct9CategoryValues.Add(2, ContestCategoryType.MultiSingle);
			ct9CategoryValues.Add(4, ContestCategoryType.MultiMulti);
			ct9CategoryValues.Add(3, ContestCategoryType.MultiTwo);
			ct9CategoryValues.Add(5, ContestCategoryType.QRPSingleOp);
			ct9CategoryValues.Add(8, ContestCategoryType.Rover);
			ct9CategoryValues.Add(0, ContestCategoryType.SingleOp);
			ct9CategoryValues.Add(1, ContestCategoryType.SingleOpUnlimited);
			ct9CategoryValues.Add(6, ContestCategoryType.SingleOpLowPower);
			ct9CategoryValues.Add(7, ContestCategoryType.SingleOpHighPower);
			ct9CategoryValues.Add(10, ContestCategoryType.SingleOpSingleBand);

			ct9VHFCategoryValues = new SortedList();
			ct9VHFCategoryValues.Add(6, ContestCategoryType.MultiLimited);
			ct9VHFCategoryValues.Add(4, ContestCategoryType.MultiMulti);
			ct9VHFCategoryValues.Add(2, ContestCategoryType.MultiSingle);
			ct9VHFCategoryValues.Add(3, ContestCategoryType.MultiTwo);
			ct9VHFCategoryValues.Add(7, ContestCategoryType.SchoolClub);
			ct9VHFCategoryValues.Add(0, ContestCategoryType.SingleOp);
			ct9VHFCategoryValues.Add(1, ContestCategoryType.SingleOpUnlimited);
			ct9VHFCategoryValues.Add(5, ContestCategoryType.Rover);


			ct9PowerCategoryValues=new SortedList<int,string>();
			ct9PowerCategoryValues.Add(0,"High");
			ct9PowerCategoryValues.Add(1,"Low");
			ct9PowerCategoryValues.Add(2,"QRP");


		}

		/// <summary>
		/// Chains to the parameterless constructor so the code tables and the 50-byte record size
		/// exist before any parsing.
		/// </summary>
		public Ct9File(string newFileName) : this()
		{
			fileName = newFileName;
		}

		internal override void parseFile()
		{
            // The header reads below add up to 4096 bytes, ending with the 3235 skipped bytes, so
            // QSO records start at offset 4096. Every width must stay as it is, or all later
            // fields shift.
            var fileStream = new FileStream(fileName, FileMode.Open);
			this.binaryReader = new BinaryReader(fileStream);
           
			string value;
            int listIndex;

			binaryReader.ReadBytes(32); //appName
			binaryReader.ReadBytes(12); //appVersion

			// This 16-bit category is decoded here, but the stationCategory byte read further down
			// overwrites ContestCategory whenever that later code is known.
			int category = binaryReader.ReadUInt16(); //category
			binaryReader.ReadUInt16(); //station

			// Fixed-width text is padded with NULs; replacing them with spaces lets Trim strip the
			// padding.
			this.Callsign = Encoding.UTF8.GetString(binaryReader.ReadBytes(32)).Replace('\0', ' ').Trim(); //stationCallsign
			this.MyName = Encoding.UTF8.GetString(binaryReader.ReadBytes(32)).Replace('\0', ' ').Trim(); //stationOperator
			this.MyStreet = Encoding.UTF8.GetString(binaryReader.ReadBytes(64)).Replace('\0', ' ').Trim(); //stationAddress1
			this.MyCity = Encoding.UTF8.GetString(binaryReader.ReadBytes(32)).Replace('\0', ' ').Trim(); //stationCity
			this.MyState = Encoding.UTF8.GetString(binaryReader.ReadBytes(8)).Replace('\0', ' ').Trim(); //stationState

			binaryReader.ReadBytes(32); //Power
			binaryReader.ReadBytes(8); //stationGState

			byte contestCode = binaryReader.ReadByte(); //stationContest
			// Contest drives category tables, extra fields, bands and record layout, so an
			// unrecognized code stops parsing with an exception instead of a logged error.
			listIndex = ct9ContestValues.IndexOfKey((int)contestCode);
			if (listIndex != -1)
				this.Contest = (ContestType)ct9ContestValues.GetByIndex(listIndex);
			else
				throw new Exception("Contest type not recognized.");

			// For VHF contests an unknown 16-bit category is skipped without a message; for other
			// contests it is logged.
			if ((Contest == ContestType.ARRL_VHF_SS) || (Contest == ContestType.ARRL_VHF_QP))
			{
				if (ct9VHFCategoryValues.Contains(category))
					ContestCategory = (ContestCategoryType)ct9VHFCategoryValues[category];
			}
			else if (ct9CategoryValues.Contains(category))
				ContestCategory = (ContestCategoryType)ct9CategoryValues[category];
			else
				LogFile.logCallBack(LogLevelType.Error, "Invalid contest category value found in CT file: " + category);

			int mode = binaryReader.ReadByte(); //stationMode
			// A mode byte of 0 leaves Mode as it was, with no error.
			if (mode != 0)
			{
				if (ct9ModeValues.Contains(mode))
					Mode = (ModeType)ct9ModeValues[mode];
				else
					LogFile.logCallBack(LogLevelType.Error, "Invalid mode value found in CT file: " + mode);
			}

			category = binaryReader.ReadByte(); //stationCategory
			if ((Contest == ContestType.ARRL_VHF_SS) || (Contest == ContestType.ARRL_VHF_QP))
			{
				if (ct9VHFCategoryValues.Contains(category))
					ContestCategory = (ContestCategoryType)ct9VHFCategoryValues[category];
				else
					LogFile.logCallBack(LogLevelType.Error, "Invalid contest category value found in CT file: " + category);
			}
			else if (ct9CategoryValues.Contains(category))
				ContestCategory = (ContestCategoryType)ct9CategoryValues[category];
			else
				LogFile.logCallBack(LogLevelType.Error, "Invalid contest category value found in CT file: " + category);

			binaryReader.ReadByte(); //QSOcount
			binaryReader.ReadByte(); //QSOcount
			binaryReader.ReadByte(); //exchangeToggles
			binaryReader.ReadByte(); //codeVersion
			binaryReader.ReadByte(); //unused1

			binaryReader.ReadBytes(28); //profName
			binaryReader.ReadBytes(64); //profStationCallsign
			binaryReader.ReadBytes(64); //profOperator
			binaryReader.ReadBytes(64); //profAddress1

			MyPostalCode = Encoding.UTF8.GetString(binaryReader.ReadBytes(16)).Replace('\0', ' ').Trim(); //profAddressCity

			// This profState text is only used when the contest's extra field is a zone, just
			// below.
			value = Encoding.UTF8.GetString(binaryReader.ReadBytes(8)).Replace('\0', ' ').Trim(); //profState

			// rules comes from LogFile.contestRules keyed by the decoded Contest. Its extraField
			// names the LogFile field that receives header text, both here and after the
			// gridsquare.
			ContestRulesType rules = (ContestRulesType)LogFile.contestRules[Contest];
			if ((rules.extraField == "CQZone") || (rules.extraField == "ITUZone"))
			{
				Type logInfoClass = typeof(LogFile);
				object[] setValue = { value };

				string zoneField = null;
				// The target field is looked up by name on LogFile, first as extraField and then
				// with My in front; if neither exists, the value is dropped.
				if (logInfoClass.GetField(rules.extraField) != null)
					zoneField = rules.extraField;
				else if (logInfoClass.GetField("My"+rules.extraField) != null)
					zoneField = "My" + rules.extraField;

				if (zoneField != null)
					logInfoClass.InvokeMember(zoneField, System.Reflection.BindingFlags.SetField, null, this, setValue);
 
			}

			this.MyCountry = Encoding.UTF8.GetString(binaryReader.ReadBytes(61)).Replace('\0', ' ').Trim(); //profCountry

			binaryReader.ReadBytes(67); //profAuxAddress

			ClubName = Encoding.UTF8.GetString(binaryReader.ReadBytes(64)).Replace('\0', ' ').Trim(); //profClub

			// For ARRL_SS the 24-byte block holds precedence and check among skipped bytes
			// (2+1+3+2+16). Other contests skip all 24, so both paths end at the same offset.
			if (Contest == ContestType.ARRL_SS)
			{
				binaryReader.ReadBytes(2); //LocCity
				Precedence = Encoding.UTF8.GetString(binaryReader.ReadBytes(1)); //LocPrec

				binaryReader.ReadBytes(3); //LocQTH
				Check = Encoding.UTF8.GetString(binaryReader.ReadBytes(2)); //LocCK

				binaryReader.ReadBytes(16); //unused2
			}
			else
				binaryReader.ReadBytes(24); //unused2

			MyGridsquare = Encoding.UTF8.GetString(binaryReader.ReadBytes(8)).Replace('\0', ' ').Trim(); //profGabbrev

			binaryReader.ReadBytes(2); //unused3
			// These 8 bytes supply the value for every non-zone extra field, such as the section
			// when extraField is ArrlSection.
			value = Encoding.UTF8.GetString(binaryReader.ReadBytes(8)).Replace('\0', ' ').Trim(); //unused4

			// Zone contests were handled from profState above, and a null extraField means the
			// contest has no extra field, so both are skipped here.
			if ((rules.extraField != "CQZone") &&
					(rules.extraField != "ITUZone") &&
					(rules.extraField != null))
			{
				Type logInfoClass = typeof(LogFile);
				object[] setValue=new object[1];
				
				switch (rules.extraField)
				{
					case "ArrlSection":
						// The text is mapped through the ARRLSections synonyms and kept only if
						// the result names an ArrlSectionType member. Otherwise setValue stays
						// null and nothing is written.
						var section = LogFile.ExtrapolationEngine.GetSynonym("ARRLSections", value.ToUpper());
						if (section != null && Enum.IsDefined(typeof(ArrlSectionType), section.ToUpper()))
							setValue[0] = section;
						break;

					default:
						setValue[0] = value;
						break;
				}
                
				// Hack for ArrlPages CT file to set MY section.
				if (setValue[0] != null)
				{ 
				string extraField = null;
				// Same name lookup as for zones: extraField first, then the My-prefixed name.
				if (logInfoClass.GetField(rules.extraField) != null)
					extraField = rules.extraField;
				else if (logInfoClass.GetField("My" + rules.extraField) != null)
					extraField = "My" + rules.extraField;

				if (extraField != null)
					logInfoClass.InvokeMember(extraField, System.Reflection.BindingFlags.SetField, null, this, setValue);
			}
			}


			binaryReader.ReadBytes(116); //unused5
                          
			// 0 marks record times as local; see parseQSO.
			utc_flag = binaryReader.ReadByte();
            binaryReader.ReadBytes(1); //unused6


			int power = binaryReader.ReadByte(); //PWR
			// Codes 0, 1 and 2 give High, Low and QRP; any other code is logged and CategoryPower
			// stays unchanged.
			if (ct9PowerCategoryValues.ContainsKey(power))
				CategoryPower = ct9PowerCategoryValues[power];
			else
				LogFile.logCallBack(LogLevelType.Error, "Invalid power category value found in CT file: " + power);

			// Skipping these 3235 bytes brings the header to 4096 bytes.
			binaryReader.ReadBytes(3235); // unused7

			// The table is rebuilt on each parse from the decoded contest because a code means
			// different bands per contest. For example, 2 is Band2M for VHF contests and CQP,
			// Band20M for FL_QP and GENERAL_QSO uses 5 for Band20M, while 2 is Band80M otherwise.
			ct9BandValues = new SortedList();
			switch (Contest)
			{
				case ContestType.ARRL_VHF_QP:
				case ContestType.CQP:
				case ContestType.ARRL_VHF_SS:
					ct9BandValues.Add(BandType.Band6M, 1);
					ct9BandValues.Add(BandType.Band2M, 2);
					ct9BandValues.Add(BandType.Band222, 3);
					ct9BandValues.Add(BandType.Band432, 4);
					ct9BandValues.Add(BandType.Band902, 5);
					ct9BandValues.Add(BandType.Band1G, 6);
					ct9BandValues.Add(BandType.Band2G, 7);
					ct9BandValues.Add(BandType.Band3G, 8);
					ct9BandValues.Add(BandType.Band5G, 9);
					ct9BandValues.Add(BandType.Band10G, 10);
					ct9BandValues.Add(BandType.Band24G, 11);
					ct9BandValues.Add(BandType.BandLight, 12);
					break;

				case ContestType.FL_QP:
					ct9BandValues.Add(BandType.Band40M, 1);
					ct9BandValues.Add(BandType.Band20M, 2);
					ct9BandValues.Add(BandType.Band15M, 3);
					ct9BandValues.Add(BandType.Band10M, 4);
					break;

				case ContestType.GENERAL_QSO:
					ct9BandValues.Add(BandType.Band160M, 1);
					ct9BandValues.Add(BandType.Band80M, 2);
					ct9BandValues.Add(BandType.Band40M, 3);
					ct9BandValues.Add(BandType.Band30M, 4);
					ct9BandValues.Add(BandType.Band20M, 5);
					ct9BandValues.Add(BandType.Band17M, 6);
					ct9BandValues.Add(BandType.Band15M, 7);
					ct9BandValues.Add(BandType.Band12M, 8);
					ct9BandValues.Add(BandType.Band10M, 9);
					ct9BandValues.Add(BandType.Band6M, 10);
					ct9BandValues.Add(BandType.Band2M, 11);
					ct9BandValues.Add(BandType.Band432, 12);
					break;

				default:
					ct9BandValues.Add(BandType.Band160M, 1);
					ct9BandValues.Add(BandType.Band80M, 2);
					ct9BandValues.Add(BandType.Band40M, 3);
					ct9BandValues.Add(BandType.Band20M, 4);
					ct9BandValues.Add(BandType.Band15M, 5);
					ct9BandValues.Add(BandType.Band10M, 6);
					break;
			}

            // Only whole records are read. With the 4096-byte header, a 4246-byte file gives three
            // 50-byte records, and a 4266-byte file also gives three but leaves 20 bytes, which
            // triggers the warning below.
            while (fileStream.Position + CT_QSO_SIZE <= fileStream.Length)
            {
                QSO q = parseQSO();
                qsos.Add(q);
            }

            if (fileStream.Position != fileStream.Length)
                LogFile.logCallBack(LogLevelType.Warning, "Extra characters found at the end of the file have been ignored.");
            // Closing the BinaryReader also closes the FileStream it wraps.
            binaryReader.Close();
		}
        
        protected string getString(int size, bool trim)
        {
            // Always consumes exactly size bytes so the position moves by the field width. With
            // trim, the text is cut at the first NUL, so "K1ABC" followed by nine NULs gives
            // "K1ABC"; without trim the NULs stay in the result.
            string line = (System.Text.Encoding.UTF8.GetString(binaryReader.ReadBytes(size)));
            if (trim)
            {
                int idx = line.IndexOf('\0');
                if (idx != -1)
                    line = line.Substring(0, idx);
            }
            return line;
        }

		public virtual QSO parseQSO()
		{
			// Reads one 50-byte record from the current position: callsign 14, 2 skipped, exchange
			// 5, band id 3, band 1, mode 1, two skipped bytes, then three 2-byte fields whose
			// meaning depends on rules and contest, 8 bytes of frequency text, a 4-byte time and 4
			// more bytes. Each branch reads the same width, so the total stays 50; Ct10File reads
			// 14 more after this.
			int listIndex;

			QSO q = new QSO();
	        ContestRulesType rules = (ContestRulesType)LogFile.contestRules[Contest];

			q.Callsign = getString(14,true);
            getString(2,false);
            // The exchange is cut at the first NUL, so an all-NUL field gives an empty string and
            // no exchange value is set.
            string temp = getString(5,true);

			if (temp.Length > 0)
			{
				// Underscores pad the exchange, so "05___" becomes "05" after they turn into
				// spaces and are trimmed.
				q._ContestInformationReceived = temp.Replace('_', ' ').Trim();
                if (!string.IsNullOrEmpty(q._ContestInformationReceived))
				switch (rules.extraField)
				{
					case "ArrlSection":
					case "GridSquare": //CA QSO
					case "State":
						if (string.IsNullOrEmpty(q.Qth))
							q.Qth = q._ContestInformationReceived;
						break;

					case "CQZone":
						if (q.Zone == 0)
							q.Zone = Convert.ToInt32(q._ContestInformationReceived);
						break;

					case "Iota":
						if (string.IsNullOrEmpty(q.Iota))
							q.Iota = q._ContestInformationReceived;
						break;

					case "ITUZone":
						// Letters here mean a location rather than a zone number, so the text goes
						// to Qth instead. Text that is no whole number, such as "1A", stays in
						// _ContestInformationReceived.
						int zone;
						if (Char.IsLetter(temp, 0)) //ARRL DX WVE Hack
							q.Qth = q._ContestInformationReceived;
						else if (int.TryParse(q._ContestInformationReceived, out zone))
							q.ITUZone = zone;
						break;

					case "TransmitterPowerReceived": // general guess work for ARRL Rosewell contest off of temp/extraField stuff.
						if (string.IsNullOrEmpty(q.TransmitterPowerReceived))
							q.TransmitterPowerReceived = q._ContestInformationReceived;
						break;

					default:
						// With no matching extra field, GENERAL_QSO records read the exchange as a
						// CQ zone number, while other contests keep it as the general received
						// exchange.
						if (Contest == ContestType.GENERAL_QSO) //CA QSO party
							q.CQZone = Convert.ToInt32(q._ContestInformationReceived);
						else
							q.ContestInformationReceived = q._ContestInformationReceived;
						break;
				}

				// A serial number is taken only when the exchange, with its underscore padding
				// trimmed, is a whole number; "12___" gives 12, and "12A" leaves it unset.
				int serial;
				if (rules.exchangeSerialNumber && Char.IsDigit(temp[0]) && int.TryParse(q._ContestInformationReceived, out serial))
					q.SerialNumberReceived = serial;
			}

			getString(3, false); //band identifier

			// The band byte is consumed even for single-band contests, which take the band from
			// the rules instead.
			System.Byte bandEncoded = binaryReader.ReadByte();
			if (rules.SingleBand != BandType.BandUnknown)
				q.Band = rules.SingleBand;
			else if ((listIndex = ct9BandValues.IndexOfValue((int)bandEncoded)) != -1)
				q.Band = (BandType)ct9BandValues.GetKey(listIndex);
			else
				LogFile.logCallBack(LogLevelType.Error, "Invalid band value found in CT file: " + bandEncoded);

			int mode = binaryReader.ReadByte();
			if (ct9ModeValues.Contains(mode))
				q.Mode = (ModeType)ct9ModeValues[mode];
			else
				LogFile.logCallBack(LogLevelType.Error, "Invalid mode value found in CT file: " + mode);

			binaryReader.ReadByte(); //received_exchange
			binaryReader.ReadByte(); //received_id

			// For RST exchanges the received report is stored as its decimal number. A 3-digit
			// value such as 599 makes the sent report 599, and a 2-digit value such as 59 makes it
			// 59.
			if (rules.exchangeRST)
			{
				q.RSTReceived = binaryReader.ReadUInt16().ToString();
				if (q.RSTReceived.Length > 2)
				    q.RSTSent = "599";
                else
				    q.RSTSent = "59";
			}
			else if ((Contest == ContestType.ARRL_SS) || (Contest == ContestType.CQP))
				q.SerialNumberReceived = binaryReader.ReadUInt16();
			else
				getString(2, false); //RST

			if (rules.exchangeSerialNumber)
				q.SerialNumberSent = binaryReader.ReadUInt16();
			else
				getString(2, false);

			// Field Day stores the transmitter count and class letter in the two bytes other
			// contests skip.
			if (Contest == ContestType.ARRL_FD)
			{
				q.TransmitterCount = binaryReader.ReadByte();
				q.Category = getString(1, false); //category mult (A-F)
			}
			else
				getString(2, false); //sent_exchange - 1A, 1B, etc., SS uses class 0F, 2A...

			getString(8, false); //band in Megahertz ascii

			// The time is seconds since 1970-01-01. For example, 25200 with utc_flag 0 gives
			// 1970-01-01 00:00.
			int cdtime = binaryReader.ReadInt32();
			if (utc_flag == 0) //localtime
				cdtime -= 25200; //7hours

			q.timeOn = new DateTime(1970, 1, 1) + new TimeSpan(0,0,cdtime);
			// Year is filled from the first record read while Year converts to 0; once set, later
			// records leave it alone.
			if (Convert.ToInt32(Year) == 0)
				Year = q.timeOn.Year.ToString();
			
            // The two bytes after the time hold check and precedence for ARRL_SS and the received
            // serial for IOTA, and are skipped otherwise. The IOTA serial replaces any taken from
            // the exchange.
            if (Contest == ContestType.ARRL_SS)
			{
				q.Check = binaryReader.ReadByte();
				q.Precedence = getString(1, false); //character offset 38
			}
			else if (Contest == ContestType.IOTA)
			{
				q.SerialNumberReceived = binaryReader.ReadUInt16();
			}
			else
				getString(2, false); //filler

			getString(2, false); //filler

			return q;
		}

		/// <summary>
		/// Has an empty body, so fields keep the values parseFile and parseQSO set.
		/// </summary>
		internal override void NormalizeFields()
		{
		}
	}
}
