/*
 * Reads and writes ADIF text logs for LogConv's log and QSO objects. On read, parseFile pulls
 * fields through getNextField2, which walks the inherited line buffer tag by tag. StoreQSOInfo
 * then turns each ADIF name back into a member name through adifFieldNames and sets that member by
 * reflection, first on the log for header fields and then on a new QSO for each record. On write,
 * Serialize emits a program header, serializeObject writes the log's own fields up to <eoh>, and
 * serializeQso writes one record per QSO up to <eor>; both write through AddField, which wraps
 * output lines near 80 characters. The name tables built in CommonStartUp serve both directions,
 * so changing an entry there changes both what is read and what is written.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace LogConv
{
	/// <summary>
	/// Per-record parse state lives in fields, so the date and time fields carry values from one
	/// StoreQSOInfo call to the next until parseFile combines and clears them.
	/// </summary>
	internal class AdiFile : BlockTextLogFile
	{
		/// <summary>
		/// Holds the program and ADIF version tags that Serialize writes before the log's own
		/// fields.
		/// </summary>
		private StringBuilder strOutput = new StringBuilder();
		/// <summary>
		/// Names of the QSO members that carry exactly one AdifField attribute, in the order
		/// GetFields returned them; serializeQso writes fields in this order.
		/// </summary>
		private ArrayList qsoMembers;

		/// <summary>
		/// Filled in CommonStartUp: adifFieldNames and adifFieldTypes map member names to ADIF
		/// names and .NET types, adifBandNames and adifContestNames map enum values to ADIF text,
		/// and the two synonym tables rename incoming ADIF names before lookup.
		/// </summary>
		private SortedList adifFieldNames, adifFieldTypes, adifBandNames,
				adifContestNames, headerSynonyms, qsoSynonyms;

		public AdiFile()
			: base()
		{
			// Each instance builds its own tables here, and both constructors call this before any
			// parse or serialize call can use them.
			CommonStartUp();
		}

		public AdiFile(string newFileName)
			: base(newFileName)
		{
			CommonStartUp();
		}

		/// <summary>
		/// Maps contest IDs as written by other programs to ContestType. Several IDs can map to one
		/// value, and keys match case-sensitively, so a lower-case contest_id is not found here.
		/// </summary>
		private static SortedList<string, ContestType> ADIFContestNameLookup = new SortedList<string, ContestType>();

		/// <summary>
		/// Fills the shared lookup once per process; SortedList.Add throws on a repeated key, so
		/// each ID may appear only once.
		/// </summary>
		static AdiFile()
		{
			ADIFContestNameLookup.Add("AP-SPRINT", ContestType.AP_SPRINT);
			ADIFContestNameLookup.Add("ARI-DX", ContestType.ARI);
			ADIFContestNameLookup.Add("ARRL-10", ContestType.ARRL_10M);
			ADIFContestNameLookup.Add("ARRL-160", ContestType.ARRL_160M);
			ADIFContestNameLookup.Add("ARRL-DX-CW", ContestType.ARRL_DX);
			ADIFContestNameLookup.Add("ARRL-DX-SSB", ContestType.ARRL_DX);
			ADIFContestNameLookup.Add("ARRL-FIELD-DAY", ContestType.ARRL_FD);
			ADIFContestNameLookup.Add("ARRL-RTTY", ContestType.ARRL_RTTY);
			ADIFContestNameLookup.Add("ARRL-SS-CW", ContestType.ARRL_SS);
			ADIFContestNameLookup.Add("ARRL-SS-SSB", ContestType.ARRL_SS);
			ADIFContestNameLookup.Add("ARRL-UHF-AUG", ContestType.ARRL_UHF);
			ADIFContestNameLookup.Add("ARRL-VHF-JAN", ContestType.ARRL_VHF_SS);
			ADIFContestNameLookup.Add("ARRL-VHF-JUN", ContestType.ARRL_VHF_QP);
			ADIFContestNameLookup.Add("ARRL-VHF-SEP", ContestType.ARRL_VHF_QP);
			ADIFContestNameLookup.Add("CA-QSO-PARTY", ContestType.CQP);
			ADIFContestNameLookup.Add("CQ-160-CW", ContestType.CQ_160M);
			ADIFContestNameLookup.Add("CQ-160-SSB", ContestType.CQ_160M);
			ADIFContestNameLookup.Add("CQ-VHF", ContestType.CQ_VHF);
			ADIFContestNameLookup.Add("CQ-WPX-CW", ContestType.CQ_WPX);
			ADIFContestNameLookup.Add("CQ-WPX-RTTY", ContestType.CQ_WPX);
			ADIFContestNameLookup.Add("CQ-WPX-SSB", ContestType.CQ_WPX);
			ADIFContestNameLookup.Add("CQ-WW-CW", ContestType.CQWW);
			ADIFContestNameLookup.Add("CQ-WW-RTTY", ContestType.CQWW_RTTY);
			ADIFContestNameLookup.Add("CQ-WW-SSB", ContestType.CQWW);
			ADIFContestNameLookup.Add("DARC-WAEDC-CW", ContestType.WAE);
			ADIFContestNameLookup.Add("DARC-WAEDC-RTTY", ContestType.WAE);
			ADIFContestNameLookup.Add("DARC-WAEDC-SSB", ContestType.WAE);
			ADIFContestNameLookup.Add("EU Sprint", ContestType.EU_SPRINT);
			ADIFContestNameLookup.Add("FL-QSO-PARTY", ContestType.FL_QP);
			ADIFContestNameLookup.Add("HELVETIA", ContestType.HELVETIA);
			ADIFContestNameLookup.Add("IARU-HF", ContestType.IARU);
			ADIFContestNameLookup.Add("JIDX-CW", ContestType.JIDX);
			ADIFContestNameLookup.Add("JIDX-SSB", ContestType.JIDX);
			ADIFContestNameLookup.Add("MI-QSO-PARTY", ContestType.MI_QP);
			ADIFContestNameLookup.Add("NAQP-CW", ContestType.NA_QP);
			ADIFContestNameLookup.Add("NAQP-RTTY", ContestType.NA_QP);
			ADIFContestNameLookup.Add("NAQP-SSB", ContestType.NA_QP);
			ADIFContestNameLookup.Add("NA-SPRINT-CW", ContestType.NA_SPRINT);
			ADIFContestNameLookup.Add("NA-SPRINT-RTTY", ContestType.NA_SPRINT);
			ADIFContestNameLookup.Add("NA-SPRINT-SSB", ContestType.NA_SPRINT);
			ADIFContestNameLookup.Add("NEQP", ContestType.NEQP);
			ADIFContestNameLookup.Add("NRAU-BALTIC-CW", ContestType.BALTIC);
			ADIFContestNameLookup.Add("NRAU-BALTIC-SSB", ContestType.BALTIC);
			ADIFContestNameLookup.Add("OCEANIA-DX-CW", ContestType.OCEANIA_DX);
			ADIFContestNameLookup.Add("OCEANIA-DX-SSB", ContestType.OCEANIA_DX);
			ADIFContestNameLookup.Add("OH-QSO-PARTY", ContestType.OH_QP);
			ADIFContestNameLookup.Add("OK-OM-DX", ContestType.OK_DX);
			ADIFContestNameLookup.Add("RAC", ContestType.RAC);
			ADIFContestNameLookup.Add("CANADA DAY", ContestType.RAC);
			ADIFContestNameLookup.Add("CANADA WINTER", ContestType.RAC);
			ADIFContestNameLookup.Add("RDXC", ContestType.RUSSIAN_DX);
			ADIFContestNameLookup.Add("SAC-CW", ContestType.SAC);
			ADIFContestNameLookup.Add("SAC-SSB", ContestType.SAC);
			ADIFContestNameLookup.Add("SPDXContest", ContestType.SP_DX);
			ADIFContestNameLookup.Add("STEW-PERRY", ContestType.STEW_PERRY);
			ADIFContestNameLookup.Add("TARA-RTTY", ContestType.TARA_RTTY);
			ADIFContestNameLookup.Add("UKRAINIAN DX", ContestType.UKRAINIAN);
			ADIFContestNameLookup.Add("VOLTA-RTTY", ContestType.VOLTA_RTTY);
			ADIFContestNameLookup.Add("WI-QSO-PARTY", ContestType.WI_QP);
		}

		/// <summary>
		/// Builds the name tables that both directions depend on: reading searches them by value
		/// and writing indexes them by key, so the same entries serve parse and serialize.
		/// </summary>
		private void CommonStartUp()
		{
			// Values must stay lower case, because StoreQSOInfo lowercases an incoming band before
			// IndexOfValue; "20M" becomes "20m" and finds Band20M. serializeQso writes the value
			// exactly as stored.
			adifBandNames = new SortedList();
			adifBandNames.Add(BandType.Band2190M, "2190m");
			adifBandNames.Add(BandType.Band160M, "160m");
			adifBandNames.Add(BandType.Band80M, "80m");
			adifBandNames.Add(BandType.Band60M, "60m");
			adifBandNames.Add(BandType.Band40M, "40m");
			adifBandNames.Add(BandType.Band30M, "30m");
			adifBandNames.Add(BandType.Band20M, "20m");
			adifBandNames.Add(BandType.Band17M, "17m");
			adifBandNames.Add(BandType.Band15M, "15m");
			adifBandNames.Add(BandType.Band12M, "12m");
			adifBandNames.Add(BandType.Band10M, "10m");
			adifBandNames.Add(BandType.Band6M, "6m");
			adifBandNames.Add(BandType.Band2M, "2m");
			adifBandNames.Add(BandType.Band222, "1.25m");
			adifBandNames.Add(BandType.Band432, "70cm");
			adifBandNames.Add(BandType.Band902, "35cm");
			adifBandNames.Add(BandType.Band1G, "23cm");
			adifBandNames.Add(BandType.Band2G, "13cm");
			adifBandNames.Add(BandType.Band3G, "9cm");
			adifBandNames.Add(BandType.Band5G, "6cm");
			adifBandNames.Add(BandType.Band10G, "3cm");
			adifBandNames.Add(BandType.Band24G, "1.25cm");
			adifBandNames.Add(BandType.Band47G, "6mm");
			adifBandNames.Add(BandType.Band119G, "2.5mm");
			adifBandNames.Add(BandType.Band142G, "2mm");
			adifBandNames.Add(BandType.Band241G, "1mm");
			adifBandNames.Add(BandType.BandLight, "light");

			// Contest IDs this program writes, and tries first on reading. ARRL_DX and
			// ARRLDX_CONTEST_DX share "ARRLDX", so on reading IndexOfValue returns whichever of
			// the two sorts first by key.
			adifContestNames = new SortedList();
			adifContestNames.Add(ContestType.AL_QP, "Alabama QSO Party");
			adifContestNames.Add(ContestType.ALL_ASIAN, "AADX");
			adifContestNames.Add(ContestType.AP_SPRINT, "APSPR");
			adifContestNames.Add(ContestType.ARCI, "ARCI");
			adifContestNames.Add(ContestType.ARI, "ARI");
			adifContestNames.Add(ContestType.ARRL_10M, "ARRL10");
			adifContestNames.Add(ContestType.ARRL_160M, "ARRL160");
			adifContestNames.Add(ContestType.ARRL_DX, "ARRLDX");
			adifContestNames.Add(ContestType.ARRLDX_CONTEST_DX, "ARRLDX");
			adifContestNames.Add(ContestType.ARRL_RTTY, "ARRL_RTTY");
			adifContestNames.Add(ContestType.ARRL_SS, "SS");
			adifContestNames.Add(ContestType.ARRL_VHF_QP, "VHFQSO");
			adifContestNames.Add(ContestType.ARRL_VHF_SS, "VHFSS");
			adifContestNames.Add(ContestType.ARRL_UHF, "ARRL_UHF_AUG");
			adifContestNames.Add(ContestType.BALTIC, "BALTIC");
			adifContestNames.Add(ContestType.CROATIAN, "CROAT");
			adifContestNames.Add(ContestType.CQP, "CQP");
			adifContestNames.Add(ContestType.CQ_160M, "CQ160");
			adifContestNames.Add(ContestType.CQM, "CQM");
			adifContestNames.Add(ContestType.CQ_VHF, "CQVHF");
			adifContestNames.Add(ContestType.CQ_WPX, "WPX");
			adifContestNames.Add(ContestType.CQWW, "CQWW");
			adifContestNames.Add(ContestType.CQWW_RTTY, "CQWWRY");
			adifContestNames.Add(ContestType.DXPEDITION, "DXPED");
			adifContestNames.Add(ContestType.EU_SPRINT, "EUSPR");
			adifContestNames.Add(ContestType.ARRL_FD, "ARRL_FD");
			adifContestNames.Add(ContestType.FL_QP, "FL_QP");
			adifContestNames.Add(ContestType.GRIDLOC, "GRIDLOC");
			adifContestNames.Add(ContestType.HA_DX, "HA_DX");
			adifContestNames.Add(ContestType.HELVETIA, "HELV");
			adifContestNames.Add(ContestType.IARU, "IARU");
			adifContestNames.Add(ContestType.IN_QP, "IN_QP");
			adifContestNames.Add(ContestType.INT_SPRINT, "SprINT");
			adifContestNames.Add(ContestType.IOTA, "IOTA");
			adifContestNames.Add(ContestType.JIDX, "JIDX");
			adifContestNames.Add(ContestType.JARTS, "JARTS");
			adifContestNames.Add(ContestType.KCJ, "KCJ");
			adifContestNames.Add(ContestType.KIDS_DAY, "KIDS_DAY");
			adifContestNames.Add(ContestType.NA_QP, "NAQP");
			adifContestNames.Add(ContestType.NA_SPRINT, "SPRINT");
			adifContestNames.Add(ContestType.MI_QP, "MI_QP");
			adifContestNames.Add(ContestType.MN_QP, "MN_QP");
			adifContestNames.Add(ContestType.NRAU_BALTIC, "NRAU_BALTIC");
			adifContestNames.Add(ContestType.OH_QP, "OH_QP");
			adifContestNames.Add(ContestType.OK_DX, "OK_DX");
			adifContestNames.Add(ContestType.QRP_ARCI, "QRP_ARCI");
			adifContestNames.Add(ContestType.RAC, "RAC");
			adifContestNames.Add(ContestType.RUSSIAN_DX, "RDXC");
			adifContestNames.Add(ContestType.SAC, "SAC");
			adifContestNames.Add(ContestType.SP_DX, "SP_DX");
			adifContestNames.Add(ContestType.STEW_PERRY, "STEWP");
			adifContestNames.Add(ContestType.TEN_TEN, "1010");
			adifContestNames.Add(ContestType.TOEC, "TOEC");
			adifContestNames.Add(ContestType.TX_QP, "TX_QP");
			adifContestNames.Add(ContestType.UKRAINIAN, "UKRAINIAN");
			adifContestNames.Add(ContestType.VOLTA_RTTY, "VOLTA_RTTY");
			adifContestNames.Add(ContestType.WAE, "WAE");
			adifContestNames.Add(ContestType.WAG, "WAG");
			adifContestNames.Add(ContestType.WI_QP, "WI_QP");
			adifContestNames.Add(ContestType.YO_DX, "YODX");

			// Renames header field names on reading only, so an incoming name field in the header
			// is stored as my_name.
			headerSynonyms = new SortedList();
			headerSynonyms.Add("address", "my_street");
			headerSynonyms.Add("cqz", "my_cq_zone");
			headerSynonyms.Add("ituz", "my_itu_zone");
			headerSynonyms.Add("name", "my_name");

			// Left empty, so QSO field names are looked up exactly as read.
			qsoSynonyms = new SortedList();

			qsoMembers = new ArrayList();

			adifFieldNames = new SortedList();
			adifFieldTypes = new SortedList();

			// Reflection over the public fields of QSO builds the member-to-ADIF-name tables. A
			// field with no AdifField attribute, or with more than one, is left out of both
			// reading and writing.
			FieldInfo[] fi = typeof(QSO).GetFields();
			object[] attrs;
			AdifFieldAttribute aa;

			foreach (FieldInfo info in fi)
			{
				if (info.IsPublic)
				{
					attrs = info.GetCustomAttributes(typeof(AdifFieldAttribute), true);
					if (attrs.Length == 1)
					{
						aa = (AdifFieldAttribute)attrs[0];
						qsoMembers.Add(info.Name);
						// Keys are member names and so are unique, but two members may be given
						// the same ADIF name; reading then maps that name to the first match in
						// key order.
						adifFieldNames.Add(info.Name, aa.AdifFieldName);
						adifFieldTypes.Add(info.Name, info.FieldType);
					}
				}
			}

			// logconv.exe and logcvt.exe-specific tags
			adifFieldNames.Add("Year", "app_logconv_year");
			// These keys name members of the log rather than of QSO. qsoMembers does not list
			// them, so serializeQso never writes them while serializeObject can; on reading,
			// StoreQSOInfo sets a LogFile field of that name if one exists and otherwise keeps the
			// value in Fields.
			adifFieldTypes.Add("Year", typeof(int));
			adifFieldNames.Add("CategoryBand", "app_logconv_category_band");
			adifFieldTypes.Add("CategoryBand", typeof(string));
			adifFieldNames.Add("CategoryMode", "app_logconv_category_mode");
			adifFieldTypes.Add("CategoryMode", typeof(string));
			adifFieldNames.Add("CategoryOperator", "app_logconv_category_operator");
			adifFieldTypes.Add("CategoryOperator", typeof(string));
			adifFieldNames.Add("CategoryPower", "app_logconv_category_power");
			adifFieldTypes.Add("CategoryPower", typeof(PowerCategoryType));
			adifFieldNames.Add("ClubName", "app_logconv_club_name");
			adifFieldTypes.Add("ClubName", typeof(string));
			adifFieldNames.Add("ClaimedScore", "app_logconv_claimed_score");
			adifFieldTypes.Add("ClaimedScore", typeof(string));
		}

		/// <summary>
		/// Appends one field as &lt;name:length&gt;value plus a trailing space, where length counts
		/// the value's characters; call and K1ABC give "&lt;call:5&gt;K1ABC ". Callers must create
		/// strQso first, as serializeQso and serializeObject do.
		/// </summary>
		private void AddField(object fieldName, object fieldValue)
		{
			string adifField = fieldValue.ToString();
			adifField = "<" + fieldName.ToString() + ":" + adifField.Length + ">" + adifField;
			// When a field would push the pending line past 80 characters, that line is written
			// and a new one is started. A field longer than 80 characters still goes out whole, on
			// a line of its own.
			if (strQso.Length + adifField.Length > 80)
			{
				textWriter.WriteLine(strQso.ToString());
				strQso = new StringBuilder();
			}
			strQso.Append(adifField + " ");
		}

		/// <summary>
		/// Text of the record or header being written; AddField writes completed lines from it, and
		/// the serialize methods write whatever is left after the closing tag.
		/// </summary>
		private StringBuilder strQso;

		/// <summary>
		/// Assigned nowhere in this class, so it stays 0 and each search on a freshly read line
		/// starts at that line's first character.
		/// </summary>
		private int lineIndex;

		/// <summary>
		/// Returns 1 after reading one field into strFieldName and strFieldValue, 0 at &lt;eor&gt;
		/// or &lt;eoh&gt;, and -1 at end of input or at app_lotw_eof. It resumes in stringBuffer at
		/// bufferIndex, where the previous call stopped, and pulls more lines from readBuffer as
		/// needed, taking an empty string from it as end of input.
		/// </summary>
		public int getNextField2(ref string strFieldName, ref string strFieldValue)
		{
			int startFound = -1;
			strFieldName = "";
			string tempStr = "";

			// A missing buffer, or one already used up, leaves startFound at -1, so the loop below
			// reads a new line; lines with no '<' are skipped whole.
			if ((stringBuffer != null) && (bufferIndex < stringBuffer.Length))
				startFound = stringBuffer.IndexOf("<", bufferIndex);

			while (startFound < 0)
			{
				stringBuffer = readBuffer();
				if (stringBuffer == "")
					return -1;
				startFound = stringBuffer.IndexOf("<", lineIndex);
			}

			bufferIndex = startFound;
			// When a tag's closing '>' is not on the same line, the text of the tag is collected
			// across the lines that follow. End of input inside the tag returns -1.
			int rAngleIndex = stringBuffer.IndexOf(">", startFound);
			while (rAngleIndex < 0)
			{
				tempStr += stringBuffer.Substring(startFound + 1);
				startFound = -1;
				stringBuffer = readBuffer();
				if (stringBuffer == "")
					return -1;
				bufferIndex = 0;
				rAngleIndex = stringBuffer.IndexOf(">", bufferIndex);
			}

			// got the '<' '>'
			tempStr += stringBuffer.Substring(bufferIndex, rAngleIndex - bufferIndex);
			// On the single-line path the text still begins with '<', because the substring
			// started at bufferIndex; on the multi-line path the '<' was already left out.
			if (tempStr[0] == '<')
				tempStr = tempStr.Substring(1);

			// "call:5" gives the name "call" and length 5, and "call:5:S" takes the length between
			// the two colons and drops the type. "eor", or text whose only colon is its first
			// character, is all name with length -1. A length that is not a number makes
			// Convert.ToInt32 throw, and nothing here catches it.
			int colonIndex = tempStr.IndexOf(":");
			int lenFieldValue;

			if (colonIndex > 0)
			{
				strFieldName += tempStr.Substring(0, colonIndex);
				int secondColonIndex = tempStr.IndexOf(":", colonIndex + 1);
				if ((secondColonIndex >= 0) && (secondColonIndex < tempStr.Length))
					lenFieldValue = Convert.ToInt32(tempStr.Substring(colonIndex + 1, secondColonIndex - colonIndex - 1));
				else
					lenFieldValue = Convert.ToInt32(tempStr.Substring(colonIndex + 1, tempStr.Length - colonIndex - 1));
			}
			else
			{
				strFieldName += tempStr;
				lenFieldValue = -1;
			}

			// Names are compared in lower case from here on, so the ADIF names in the tables must
			// be lower case to be found.
			strFieldName = strFieldName.ToLower();

			// This tag ends input even when more text follows it.
			if (strFieldName == "app_lotw_eof")
				return -1;

			// Leaving bufferIndex on the '>' lets the next call's search find the following '<'.
			if ((strFieldName == "eor") || (strFieldName == "eoh"))
			{
				bufferIndex = rAngleIndex;
				return 0;
			}
			// With no length given, the value is the trimmed text up to the next '<' on the same
			// line, and the next search starts at that '<'.
			if (lenFieldValue == -1)
			{
				int bracketIndex = stringBuffer.IndexOf("<", rAngleIndex);

				strFieldValue = stringBuffer.Substring(rAngleIndex + 1,
					bracketIndex - rAngleIndex - 1).Trim();
				bufferIndex = bracketIndex;
			}
			else if (stringBuffer.Length > rAngleIndex + lenFieldValue)
			{
				// The whole value lies on this line. For "<call:5>K1ABC <band:3>20m", rAngleIndex
				// is 7, so the value is characters 8 to 12, "K1ABC", and bufferIndex becomes 13.
				strFieldValue = stringBuffer.Substring(rAngleIndex + 1, lenFieldValue);
				bufferIndex = rAngleIndex + lenFieldValue + 1;
			}
			else
			{
				// The value runs past this line, so later lines are appended with nothing between
				// them until lenFieldValue characters are collected; only characters that
				// readBuffer returns count toward the length. Running out of input first returns
				// -1 and drops the partial value.
				strFieldValue = stringBuffer.Substring(rAngleIndex + 1);
				while (strFieldValue.Length < lenFieldValue)
				{
					stringBuffer = readBuffer();
					if (stringBuffer == "")
						return -1;
					bufferIndex = 0;
					if (lenFieldValue > (stringBuffer.Length + strFieldValue.Length))
					{
						// The whole line still fits within the length, so bufferIndex ends at the
						// line's end and the next call reads a new line.
						strFieldValue += stringBuffer;
						bufferIndex += stringBuffer.Length;
					}
					else
					{
						// Only the missing count is taken: for a length of 10 with 6 characters
						// already held, 4 are taken and bufferIndex becomes 4.
						int remainingIndex = lenFieldValue - strFieldValue.Length;
						strFieldValue += stringBuffer.Substring(lineIndex, remainingIndex);
						bufferIndex += remainingIndex;
					}
				}
			}
			return 1;
		}

		/// <summary>
		/// Scans tags the same way as getNextField2, but reports the member an ADIF name maps to,
		/// as a FieldNameType, in place of a 1, 0 or -1 code. eor, eoh and app_lotw_eof get no
		/// special case and come back as Unknown; only running out of input gives EndOfFile.
		/// </summary>
		public FieldNameType getNextField(ref string strFieldName, ref string strFieldValue)
		{
			int startFound = -1;
			strFieldName = "";
			string tempStr = "";

			if ((stringBuffer != null) && (bufferIndex < stringBuffer.Length))
				startFound = stringBuffer.IndexOf("<", bufferIndex);

			while (startFound < 0)
			{
				stringBuffer = readBuffer();
				if (stringBuffer == "")
					return FieldNameType.EndOfFile;
				startFound = stringBuffer.IndexOf("<", lineIndex);
			}

			bufferIndex = startFound;
			int rAngleIndex = stringBuffer.IndexOf(">", startFound);
			while (rAngleIndex < 0)
			{
				tempStr += stringBuffer.Substring(startFound + 1);
				startFound = -1;
				stringBuffer = readBuffer();
				if (stringBuffer == "")
					return FieldNameType.EndOfFile;
				bufferIndex = 0;
				rAngleIndex = stringBuffer.IndexOf(">", bufferIndex);
			}

			// got the '<' '>'
			tempStr += stringBuffer.Substring(bufferIndex, rAngleIndex - bufferIndex);
			if (tempStr[0] == '<')
				tempStr = tempStr.Substring(1);

			int colonIndex = tempStr.IndexOf(":");
			int lenFieldValue;

			if (colonIndex > 0)
			{
				strFieldName += tempStr.Substring(0, colonIndex);
				int secondColonIndex = tempStr.IndexOf(":", colonIndex + 1);
				if ((secondColonIndex >= 0) && (secondColonIndex < tempStr.Length))
					lenFieldValue = Convert.ToInt32(tempStr.Substring(colonIndex + 1, secondColonIndex - colonIndex - 1));
				else
					lenFieldValue = Convert.ToInt32(tempStr.Substring(colonIndex + 1, tempStr.Length - colonIndex - 1));
			}
			else
			{
				strFieldName += tempStr;
				lenFieldValue = -1;
			}

			// With no length given, strFieldValue keeps whatever the caller passed in, and
			// bufferIndex stays on the '>' so the next search moves past it.
			if (lenFieldValue == -1)
			{
				bufferIndex = rAngleIndex;
			}
			else if (stringBuffer.Length > rAngleIndex + lenFieldValue)
			{
				strFieldValue = stringBuffer.Substring(rAngleIndex + 1, lenFieldValue);
				bufferIndex = rAngleIndex + lenFieldValue + 1;
			}
			else
			{
				strFieldValue = stringBuffer.Substring(rAngleIndex + 1);
				while (strFieldValue.Length < lenFieldValue)
				{
					stringBuffer = readBuffer();
					if (stringBuffer == "")
						return FieldNameType.EndOfFile;
					bufferIndex = 0;
					if (lenFieldValue > (stringBuffer.Length + strFieldValue.Length))
					{
						strFieldValue += stringBuffer;
						bufferIndex += stringBuffer.Length;
					}
					else
					{
						int remainingIndex = lenFieldValue - strFieldValue.Length;
						strFieldValue += stringBuffer.Substring(lineIndex, remainingIndex);
						bufferIndex += remainingIndex;
					}
				}
			}

			// The name is lowered only after the value is read, so the value itself keeps its
			// case.
			strFieldName = strFieldName.ToLower();
			FieldNameType fieldNameType;
			// The lookup is by value because adifFieldNames is keyed by the in-memory member name
			// and holds the ADIF name as its value. That member name is parsed as the
			// FieldNameType of the same name.
			if (adifFieldNames.ContainsValue(strFieldName))
			{
				int index = adifFieldNames.IndexOfValue(strFieldName);
				if (!Enum.TryParse((string)adifFieldNames.GetKey(index), out fieldNameType))
					fieldNameType = FieldNameType.Unknown;
			}
			else
			{
				fieldNameType = FieldNameType.Unknown;
			}

			return fieldNameType;
		}

		/// <summary>
		/// Date and time parts arrive as separate fields, so StoreQSOInfo parks them here and
		/// parseFile combines them after each record. offHours starts at -1, which parseFile reads
		/// as no time_off given.
		/// </summary>
		private int day, month, tempYear, hours, minutes, seconds, offHours = -1, offMinutes, offSeconds;

		/// <summary>
		/// Stores one ADIF field on qso, which is the log for header fields or a QSO for record
		/// fields, with members looked up on _type. Contest, date and time fields are handled by
		/// name; every other field goes through adifFieldNames to a member and is converted by that
		/// member's type. A conversion failure is reported through LogFile.CallbackMessage and only
		/// that field is skipped.
		/// </summary>
		private void StoreQSOInfo(object qso, System.Type _type, string fieldName, string fieldValue,
			SortedList synonyms)
		{
			// A synonym replaces the name before every test below, so a header "name" field is
			// handled as "my_name".
			int index = synonyms.IndexOfKey(fieldName);
			if (index != -1)
				fieldName = (string)synonyms[fieldName];

			// With ProgramOptions.GenericSRX set, srx values go to srx_string instead, which lets
			// text that is not a number through.
			if ((fieldName == "srx") && (ProgramOptions.GenericSRX))
				fieldName = "srx_string";

			// If the field name is "contest_id", then this is the
			// log version of the Contest field in the contest log class (CONTEST).
			if (fieldName == "contest_id")
			{
				// Only the first matching contest_id sets Contest; later ones are ignored, and one
				// that matches neither table leaves Contest Unknown with no warning. This
				// program's own IDs are tried before the standard ones, so "CQWW" and "CQ-WW-CW"
				// both give CQWW.
				if (Contest == ContestType.Unknown)
				{
					index = adifContestNames.IndexOfValue(fieldValue);
					if (index >= 0)
					{
						Contest = (ContestType)adifContestNames.GetKey(index);
					}
					// Another logger's contest_id is one of the standard ADIF contest IDs.
					else if (ADIFContestNameLookup.ContainsKey(fieldValue))
					{
						Contest = ADIFContestNameLookup[fieldValue];
					}
				}
				return;
			}
			else if (fieldName == "qso_date")
			{
				// Read as YYYYMMDD: four characters of year, then two of month, then two of day.
				// This runs outside the try below, so a value that is too short or not a number
				// throws out to parseFile.
				tempYear = Convert.ToInt32(fieldValue.Substring(0, 4));
				month = Convert.ToInt32(fieldValue.Substring(4, 2));
				day = Convert.ToInt32(fieldValue.Substring(6, 2));
				return;
			}
			else if (fieldName == "time_on")
			{
				// Four digits give hours and minutes with seconds 0, and six digits add seconds:
				// "1435" gives 14:35:00 and "143527" gives 14:35:27.
				hours = Convert.ToInt32(fieldValue.Substring(0, 2));
				minutes = Convert.ToInt32(fieldValue.Substring(2, 2));
				if (fieldValue.Length == 6)
					seconds = Convert.ToInt32(fieldValue.Substring(4, 2));
				else
					seconds = 0;
				return;
			}
			else if (fieldName == "time_off")
			{
				offHours = Convert.ToInt32(fieldValue.Substring(0, 2));
				offMinutes = Convert.ToInt32(fieldValue.Substring(2, 2));
				if (fieldValue.Length == 6)
					offSeconds = Convert.ToInt32(fieldValue.Substring(4, 2));
				else
					offSeconds = 0;
				return;
			}

			// Any other field must be an ADIF name that some member was given; one that isn't
			// draws a warning and is dropped.
			index = adifFieldNames.IndexOfValue(fieldName);

			if (index < 0)
			{
				LogFile.CallbackMessage(LogLevelType.Warning, "Unknown field: " + fieldName);
				return;
			}

			string qsoField = (string)adifFieldNames.GetKey(index);

			FieldInfo fi = _type.GetField(qsoField);

			// _type has no public field with that member name, for example on the header pass when
			// a field belongs only to QSO; the raw value is then kept under its ADIF name in
			// Fields.
			if (fi == null)
			{
				Fields[fieldName] = fieldValue;
				return;
			}

			Type fieldType = fi.FieldType;

			try
			{
				// Conversion is chosen by the member's declared type name; a type with no case
				// below is skipped without a message unless the member is State.
				switch (fieldType.FullName)
				{
					case "LogConv.BandType":
						// The band text is lowercased and matched against adifBandNames values,
						// and the key of the match is the BandType that gets stored.
						index = adifBandNames.IndexOfValue(fieldValue.ToLower());
						if (index >= 0)
						{
							_type.InvokeMember(qsoField, BindingFlags.SetField, null, qso,
								new object[] { adifBandNames.GetKey(index) });
						}
						else
						{
							LogFile.CallbackMessage(LogLevelType.Warning, "Unknown band value - " + fieldValue);
						}
						break;

					case "LogConv.ArrlSectionType":
					case "LogConv.BooleanType":
					case "LogConv.ContinentType":
					case "LogConv.ModeType":
					case "LogConv.PropagationModeType":
					case "LogConv.QslMethodType":
					case "LogConv.QslStatusType":
						// These enums are matched after upper-casing the value, so "cw" parses as
						// CW when ModeType has that name.
						if (Enum.IsDefined(fieldType, fieldValue.ToUpper()))
						{
							object oResult = Enum.Parse(fieldType, fieldValue.ToUpper());
							_type.InvokeMember(qsoField, BindingFlags.SetField, null, qso, new object[] { oResult });
						}
						else
						{
							LogFile.CallbackMessage(LogLevelType.Warning, "Unknown value for the field " +
								fieldName + " - " + fieldValue);
						}
						break;

					case "LogConv.ContestCategoryType":
					case "LogConv.PowerCategoryType":
						// These two are matched with the value's case as given, so the text must
						// equal the enum name exactly.
						if (Enum.IsDefined(fieldType, fieldValue))
						{
							object oResult = Enum.Parse(fieldType, fieldValue);
							_type.InvokeMember(qsoField, BindingFlags.SetField, null, qso, new object[] { oResult });
						}
						else
						{
							LogFile.CallbackMessage(LogLevelType.Warning, "Unknown value for the field " +
								fieldName + " - " + fieldValue);
						}
						break;

					case "LogConv.QsoCompleteType":
						if (Enum.IsDefined(fieldType, fieldValue.ToUpper()))
						{
							object oResult = Enum.Parse(fieldType, fieldValue.ToUpper());
							_type.InvokeMember(qsoField, BindingFlags.SetField, null, qso, new object[] { oResult });
						}
						else
						{
							// "?" is not an enum name, so it is mapped to Uncertain here, the
							// reverse of what the serializers write.
							if (fieldValue.ToUpper() == "?")
								_type.InvokeMember(qsoField, BindingFlags.SetField, null, qso,
									new object[] { QsoCompleteType.Uncertain });
							else
								LogFile.CallbackMessage(LogLevelType.Warning, "Unknown value for the field " +
									fieldName + " - " + fieldValue);
						}
						break;

					case "System.DateTime":
						// Only an 8-character YYYYMMDD value is accepted; an impossible month or
						// day makes the DateTime constructor throw, and the catch below reports
						// it.
						if (fieldValue.Length != 8)
						{
							LogFile.CallbackMessage(LogLevelType.Warning,
								"Invalid date field in " + qsoField + " - " + fieldValue);
							break;
						}
						DateTime dResult = new DateTime(
							Int32.Parse(fieldValue.Substring(0, 4)),
							Int32.Parse(fieldValue.Substring(4, 2)),
							Int32.Parse(fieldValue.Substring(6, 2)));
						_type.InvokeMember(qsoField, BindingFlags.SetField, null, qso, new object[] { dResult });
						break;

					// A value that is not a whole number throws, and the catch below reports it.
					case "System.Int32":
						_type.InvokeMember(qsoField, BindingFlags.SetField, null, qso,
							new object[] { Convert.ToInt32(fieldValue) });
						break;

					case "System.String":
						// A county written with a two-letter prefix and a comma, such as
						// "MA,ESSEX", keeps only the part after the comma, "ESSEX".
						if ((qsoField == "County") && (fieldValue.Length > 3) && (fieldValue.Substring(2, 1) == ","))
						{
							fieldValue = fieldValue.Substring(3);
						}
						_type.InvokeMember(qsoField, BindingFlags.SetField, null, qso, new object[] { fieldValue });
						break;

					default:
						// Only a member named State is handled here: a StateType name is tried
						// first, then a VEProvinceType name, and otherwise the raw text is stored.
						// IsDefined checks the value as given while Parse upper-cases it, so only
						// an exact-case name takes an enum path.
						if (qsoField.ToUpper() == "STATE")
						{
							if (Enum.IsDefined(typeof(StateType), fieldValue))
							{
								_type.InvokeMember(qsoField, BindingFlags.SetField, null, qso,
									new object[] { (StateType)Enum.Parse(typeof(StateType), fieldValue.ToUpper()) });
							}
							else if (Enum.IsDefined(typeof(VEProvinceType), fieldValue))
							{
								_type.InvokeMember(qsoField, BindingFlags.SetField, null, qso,
									new object[] { (VEProvinceType)Enum.Parse(typeof(VEProvinceType), fieldValue.ToUpper()) });
							}
							else
							{
								_type.InvokeMember(qsoField, BindingFlags.SetField, null, qso,
									new object[] { fieldValue });
							}
						}
						break;
				}
			}
			catch
			{
				// Any exception from conversion or reflection ends only this field; srx gets a
				// second message naming the option that sends it to srx_string.
				LogFile.CallbackMessage(LogLevelType.Error, "Error encountered when trying to store the value " +
					fieldValue + " into the field " + fieldName);

				if (fieldName.ToLower() == "srx")
				{
					LogFile.CallbackMessage(LogLevelType.Warning,
						"The srx field may contain non-numeric information, which violates the ADIF standard.  Try using the -srx option to copy this value to the srx_string instead.");
				}
			}
		}

		/// <summary>
		/// Reads the whole ADIF file into this log: header fields go onto the log itself, then each
		/// record becomes a QSO added to qsos. Both passes pull fields from getNextField2 and store
		/// them through StoreQSOInfo, and after each record the QSO's times are built from the
		/// parts StoreQSOInfo parked in fields.
		/// </summary>
		internal override void parseFile()
		{
			string fieldName = null;
			string fieldValue = null;

			// Encoding.ASCII decodes each byte above 127 as '?', one character per byte.
			textReader = new StreamReader(fileName, Encoding.ASCII);
			// read in the header first

			Type type = typeof(LogFile);

			// Header fields are read until the first 0 or -1 result; all of them are stored on the
			// log itself. A file with no <eoh> before its first <eor> has no header: it starts
			// with its first record.
			string text = File.ReadAllText(fileName).ToLower();
			// The whole text is also read in lower case, only to find where <eoh> and <eor> first
			// occur; parsing itself still goes through getNextField2.
			int eohIndex = text.IndexOf("<eoh>"), eorIndex = text.IndexOf("<eor>");
			bool noHeader = (eohIndex < 0) || ((eorIndex >= 0) && (eorIndex < eohIndex));
			// With no header, the header loop is skipped and the record loop below reads from the
			// start of the file.
			int fieldNameType = noHeader ? 0 : getNextField2(ref fieldName, ref fieldValue);
			while (fieldNameType > 0)
			{
				// store info in log
				StoreQSOInfo(this, type, fieldName, fieldValue, headerSynonyms);

				// get next field
				fieldNameType = getNextField2(ref fieldName, ref fieldValue);
			}

			// When Contest came out as CQWW and the log's mode is RTTY, it is changed to
			// CQWW_RTTY.
			if ((Contest == ContestType.CQWW) && (Mode == ModeType.RTTY))
				_Contest = ContestType.CQWW_RTTY;

			type = typeof(QSO);

			while (true)
			{
				// Get the first field
				fieldNameType = getNextField2(ref fieldName, ref fieldValue);

				// A -1 before any field of a record means the input is finished.
				if (fieldNameType == -1)
					break;

				QSO newQso = new QSO();

				// A record ends at <eor>, or at end of input (-1), where the fields read so far make
				// the last QSO.
				while (fieldNameType > 0)
				{
					// store QSO info in log
					StoreQSOInfo(newQso, type, fieldName, fieldValue, qsoSynonyms);

					// get next field
					fieldNameType = getNextField2(ref fieldName, ref fieldValue);
				}

				// A record without a qso_date leaves tempYear at 0 and stops the whole parse with
				// an exception; this includes an empty record, where one <eor> follows straight
				// after another.
				if (tempYear > 0)
					newQso.timeOn = new DateTime(tempYear, month, day, hours, minutes, seconds);
				else
					throw new Exception("Invalid date/time format found in input file.");

				// Clearing the parts keeps a later record from reusing this record's date or time.
				tempYear = month = day = hours = minutes = seconds = 0;

				// An offHours of -1 means "not given". The year 1901 holds only the time of day.
				if (offHours >= 0)
				{
					// Serialization skips dates with years up to 1900 and writes a time_off value
					// as HHmmss only, so this year keeps the time written back out.
					newQso.timeOff = new DateTime(1901, 1, 1, offHours, offMinutes, offSeconds);
					offHours = -1;
					offMinutes = offSeconds = 0;
				}
				qsos.Add(newQso);
			}
			textReader.Close();
		}

		/// <summary>
		/// Writes one QSO as an ADIF record. Each member in qsoMembers is read by reflection and
		/// written through AddField unless it is null or holds its unset value (an Unknown enum, 0,
		/// or a year up to 1900), and &lt;eor&gt; closes the record on a line of its own.
		/// </summary>
		public void serializeQso(object qso)
		{
			strQso = new StringBuilder();
			Type _type = qso.GetType();
			string memberName, adifFieldName;
			object memberValue;

			for (int i = 0; i < qsoMembers.Count; i++)
			{
				memberName = (string)qsoMembers[i];
				memberValue = _type.InvokeMember(memberName, BindingFlags.GetField, null, qso, null);
				if (memberValue != null)
				{
					adifFieldName = (string)adifFieldNames[memberName];
					// The switch uses the value's runtime type name, and a type with no case here
					// is not written.
					string type = memberValue.GetType().ToString();
					switch (type)
					{
						case "LogConv.ArrlSectionType":
							if ((ArrlSectionType)memberValue == ArrlSectionType.Unknown)
								continue;
							AddField(adifFieldName, memberValue.ToString());
							break;

						case "LogConv.BandType":
							BandType band = (BandType)memberValue;
							if (band == BandType.BandUnknown)
								continue;
							// A band with no ADIF name stops the whole write with an exception;
							// Serialize still closes the file.
							if (adifBandNames.Contains(band))
							{
								AddField(adifFieldName, adifBandNames[band]);
							}
							else
							{
								throw new Exception("Unknown band identifier encountered: " + band.ToString());
							}
							break;

						case "LogConv.BooleanType":
							if ((BooleanType)memberValue == BooleanType.Unknown)
								continue;
							AddField(adifFieldName, memberValue.ToString());
							break;

						case "LogConv.ContinentType":
							if ((ContinentType)memberValue == ContinentType.Unknown)
								continue;
							AddField(adifFieldName, memberValue.ToString());
							break;

						case "LogConv.ModeType":
							if ((ModeType)memberValue == ModeType.Unknown)
								continue;
							AddField(adifFieldName, memberValue.ToString());
							break;

						case "LogConv.PropagationModeType":
							if ((PropagationModeType)memberValue == PropagationModeType.Unknown)
								continue;
							AddField(adifFieldName, memberValue.ToString());
							break;

						case "LogConv.QsoCompleteType":
							if ((QsoCompleteType)memberValue == QsoCompleteType.Unknown)
								continue;
							// Uncertain is written as "?", which StoreQSOInfo maps back to
							// Uncertain.
							if ((QsoCompleteType)memberValue != QsoCompleteType.Uncertain)
								AddField(adifFieldName, memberValue.ToString());
							else
								AddField(adifFieldName, "?");
							break;

						case "LogConv.QslMethodType":
							if ((QslMethodType)memberValue == QslMethodType.Unknown)
								continue;
							AddField(adifFieldName, memberValue.ToString());
							break;

						case "LogConv.QslStatusType":
							if ((QslStatusType)memberValue == QslStatusType.Unknown)
								continue;
							AddField(adifFieldName, memberValue.ToString());
							break;

						case "LogConv.StateType":
							if ((StateType)memberValue == StateType.Unknown)
								continue;
							AddField(adifFieldName, memberValue.ToString());
							break;

						case "LogConv.VEProvinceType":
							if ((VEProvinceType)memberValue == VEProvinceType.Unknown)
								continue;
							AddField(adifFieldName, memberValue.ToString());
							break;

						case "System.DateTime":
							DateTime myDate = (DateTime)memberValue;
							if (myDate.Year <= 1900)	// date field was not set
								continue;
							// The member mapped to qso_date holds both date and time, so it gives
							// two fields, qso_date as yyyyMMdd and time_on as HHmmss, matching how
							// StoreQSOInfo reads them apart.
							if (adifFieldName == "qso_date")
							{
								AddField(adifFieldName, myDate.ToString("yyyyMMdd"));
								AddField("time_on", myDate.ToString("HHmmss"));
							}
							else if (adifFieldName == "time_off")
							{
								AddField(adifFieldName, myDate.ToString("HHmmss"));
							}
							else
							{
								AddField(adifFieldName, myDate.ToString("yyyyMMdd"));
							}
							break;

						case "System.Int32":
							// Zero counts as unset, so a true 0 is not written.
							if ((int)memberValue == 0)
								continue;
							AddField(adifFieldName, memberValue.ToString());
							break;

						// An empty string is still written, as a field of length 0 such as
						// "<comment:0>".
						case "System.String":
							if (memberValue != null)
								AddField(adifFieldName, memberValue.ToString());
							break;
					}
				}
			}

			// The pending text, closed by <eor>, is written as the record's last line.
			strQso.Append("\r\n<eor>");
			textWriter.WriteLine(strQso.ToString());
		}

		/// <summary>
		/// Writes the log's own fields as the ADIF header, ending with &lt;eoh&gt;. Every public
		/// field of the object's runtime type is read, but only _Contest and members whose names
		/// are keys of adifFieldNames are written, with the same skipping of unset values as
		/// serializeQso.
		/// </summary>
		public void serializeObject(object qso)
		{
			strQso = new StringBuilder();
			Type _type = qso.GetType();

			foreach (FieldInfo fi in _type.GetFields())
			{
				string memberName = fi.Name;
				object memberValue = _type.InvokeMember(memberName, BindingFlags.GetField, null, qso, null);
				if (memberValue != null)
				{
					// _Contest is written under the ADIF name registered for the member Contest,
					// using this program's contest IDs; Unknown and GENERAL_QSO are left out, and
					// a contest with no ID stops the write.
					if (memberName == "_Contest")
					{
						ContestType contestType = (ContestType)memberValue;
						switch (contestType)
						{
							case ContestType.Unknown:
							case ContestType.GENERAL_QSO:
								continue;
						}
						string adifFieldName = (string)adifFieldNames["Contest"];
						if (adifContestNames.Contains(contestType))
						{
							AddField(adifFieldName, adifContestNames[contestType]);
						}
						else
						{
							throw new Exception("Unknown contest identifier encountered: " + contestType.ToString());
						}
					}
					else if (adifFieldNames.Contains(memberName))
					{
						// Log members that share a name with a QSO member, or with one of the
						// extra tags, are written under that ADIF name.
						string adifFieldName = (string)adifFieldNames[memberName];
						string type = memberValue.GetType().ToString();
						switch (type)
						{
							case "LogConv.ArrlSectionType":
								if ((ArrlSectionType)memberValue == ArrlSectionType.Unknown)
									continue;
								AddField(adifFieldName, memberValue.ToString());
								break;

							case "LogConv.BandType":
								BandType band = (BandType)memberValue;
								if (band == BandType.BandUnknown)
									continue;
								if (adifBandNames.Contains(band))
								{
									AddField(adifFieldName, adifBandNames[band]);
								}
								else
								{
									throw new Exception("Unknown band identifier encountered: " + band.ToString());
								}
								break;

							case "LogConv.BooleanType":
								if ((BooleanType)memberValue == BooleanType.Unknown)
									continue;
								AddField(adifFieldName, memberValue.ToString());
								break;

							case "LogConv.ContestCategoryType":
								if ((ContestCategoryType)memberValue == ContestCategoryType.Unknown)
									continue;
								AddField(adifFieldName, memberValue.ToString());
								break;

							case "LogConv.ContestType":
								ContestType contestType = (ContestType)memberValue;
								if ((contestType == ContestType.Unknown) ||
									(contestType == ContestType.GENERAL_QSO))
									continue;
								if (adifContestNames.Contains(contestType))
								{
									AddField(adifFieldName, adifContestNames[contestType]);
								}
								else
								{
									throw new Exception("Unknown contest identifier encountered: " + contestType.ToString());
								}
								break;

							case "LogConv.ContinentType":
								if ((ContinentType)memberValue == ContinentType.Unknown)
									continue;
								AddField(adifFieldName, memberValue.ToString());
								break;

							case "LogConv.ModeType":
								if ((ModeType)memberValue == ModeType.Unknown)
									continue;
								AddField(adifFieldName, memberValue.ToString());
								break;

							case "LogConv.PowerCategoryType":
								if ((PowerCategoryType)memberValue == PowerCategoryType.Unknown)
									continue;
								AddField(adifFieldName, memberValue.ToString());
								break;

							case "LogConv.PropagationModeType":
								if ((PropagationModeType)memberValue == PropagationModeType.Unknown)
									continue;
								AddField(adifFieldName, memberValue.ToString());
								break;

							case "LogConv.QsoCompleteType":
								if ((QsoCompleteType)memberValue == QsoCompleteType.Unknown)
									continue;
								if ((QsoCompleteType)memberValue != QsoCompleteType.Uncertain)
									AddField(adifFieldName, memberValue.ToString());
								else
									AddField(adifFieldName, "?");
								break;

							case "LogConv.QslMethodType":
								if ((QslMethodType)memberValue == QslMethodType.Unknown)
									continue;
								AddField(adifFieldName, memberValue.ToString());
								break;

							case "LogConv.QslStatusType":
								if ((QslStatusType)memberValue == QslStatusType.Unknown)
									continue;
								AddField(adifFieldName, memberValue.ToString());
								break;

							case "LogConv.StateType":
								if ((StateType)memberValue == StateType.Unknown)
									continue;
								AddField(adifFieldName, memberValue.ToString());
								break;

							case "LogConv.VEProvinceType":
								if ((VEProvinceType)memberValue == VEProvinceType.Unknown)
									continue;
								AddField(adifFieldName, memberValue.ToString());
								break;

							case "System.DateTime":
								DateTime myDate = (DateTime)memberValue;
								if (myDate.Year <= 1900)	// date field was not set
									continue;
								if (adifFieldName == "qso_date")
								{
									AddField(adifFieldName, myDate.ToString("yyyyMMdd"));
									AddField("time_on", myDate.ToString("HHmmss"));
								}
								else if (adifFieldName == "time_off")
								{
									AddField(adifFieldName, myDate.ToString("HHmmss"));
								}
								else
								{
									AddField(adifFieldName, myDate.ToString("yyyyMMdd"));
								}
								break;

							case "System.Int32":
								if ((int)memberValue == 0)
									continue;
								AddField(adifFieldName, memberValue.ToString());
								break;

							case "System.String":
								// Unlike serializeQso, this method leaves empty strings out.
								if ((memberValue != null) && (memberValue.ToString() != ""))
									AddField(adifFieldName, memberValue.ToString());
								break;
						}
					}
				}
			}

			// The pending text, closed by <eoh>, is written as the header's last line.
			strQso.Append("\r\n<eoh>");
			textWriter.WriteLine(strQso.ToString());
		}

		/// <summary>
		/// Writes the whole log to fileName: the program header, then the log's own fields up to
		/// &lt;eoh&gt;, then one record per QSO in qsos order. File.Create replaces any existing
		/// file of that name.
		/// </summary>
		internal override void Serialize()
		{
			fileStream = File.Create(fileName);
			textWriter = new StreamWriter(fileStream);

			// Each counted length must match its value: "LogConv" is 7 characters, and "2.16" and
			// "2.00" are 4 each, so changing the text means changing the count.
			strOutput.Append("<programid:7>LogConv <programversion:4>2.16");
			strOutput.Append("\r\n<adif_ver:4>2.00");
			// The file is closed also when a band or contest with no ADIF name stops the write.
			try
			{
				textWriter.WriteLine(strOutput.ToString());
				textWriter.Flush();

				// The log's fields must come before the records, because parseFile reads fields
				// before <eoh> as header.
				serializeObject(this);

				for (int i = 0; i < qsos.Count; i++)
				{
					serializeQso((QSO)qsos[i]);
				}
				// Closing fileStream directly does not flush the StreamWriter's buffer, so this
				// flush is what puts the last records into the file.
				textWriter.Flush();
			}
			finally
			{
				fileStream.Close();
			}
		}
	}
}
