/*
 * Reads and writes Cabrillo contest logs: a header of KEY: value lines, then one QSO: line per
 * contact, then an END-OF-LOG: line. The layout for each contest comes from the embedded
 * CBRConfig.xml resource, which LoadFields turns into QSOFieldArray, SortedQSOFields and
 * SortedHeaderFields. On output, Serialize picks the contest node by Name, writes the header from
 * inherited log properties and then calls serializeQso for each contact. On input, parseFile reads
 * the header. Its CONTEST line picks the node by DisplayName, loads the fields and builds the
 * column list, which parseQSO, ExtractFields and NormalizeFields then use for each contact line.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace LogConv
{
  /// <summary>
  /// Extends FixedWidthLogFile, whose string-based ExtractFields is the fallback in parseQSO when a
  /// contact line does not split into the expected number of tokens.
  /// </summary>
  class CbrFile: FixedWidthLogFile
  {
    /// <summary>
    /// Lookup tables between the program's enums and Cabrillo text. Reverse lookups use
    /// IndexOfValue, which returns the first match in key order, so a value shared by several keys
    /// always resolves to whichever of those keys sorts first.
    /// </summary>
    SortedList cbrBandNames, cbrJIDXBandNames,
      cbrCategoryNames, cbrJIDXCategoryNames, cbrModeNames;
    /// <summary>
    /// Power words accepted in a CATEGORY header token when it matches neither a category name nor
    /// a mode name.
    /// </summary>
    List<string> cbrPowerCategoryNames;
    /// <summary>
    /// Set by the Band case of NormalizeFields and copied into the Freq column in the same pass. It
    /// is reset to null at the start of each pass, so it stays null when the band text matched a
    /// table entry exactly.
    /// </summary>
    string Frequency;
    /// <summary>
    /// Number of contest-specific QSO fields minus one, set in parseFile after the header and used
    /// by parseQSO to accept lines ending in a lone question mark.
    /// </summary>
    int FieldCount;
    /// <summary>
    /// Sent exchange read in Serialize from the LogFile field named by the contest rule's
    /// extraField; an empty value is stored as null.
    /// </summary>
    string SentExchange;
    /// <summary>
    /// NameAppend comes from the contest node's attribute and picks what Serialize appends to
    /// DisplayName on the CONTEST line: Mode, CBRMode or Month. Any other value appends nothing.
    /// </summary>
    string NameAppend, DisplayName;
    /// <summary>
    /// Contest-specific QSO fields in the order of the XML child nodes. Parsed column i, from index
    /// 5 on, matches entry i - 5.
    /// </summary>
    CBRFieldInfo[] QSOFieldArray;

    /// <summary>
    /// Header text built by Serialize and written with one WriteLine before the contacts.
    /// </summary>
    StringBuilder strOutput = new StringBuilder();

    /// <summary>
    /// Settings of one field element from CBRConfig.xml, filled by LoadFields from the attributes
    /// of the same names.
    /// </summary>
    internal struct CBRFieldInfo
    {
      public string Name;
      public string AltName;
      public int Size;
      public string Align;
      public string Formatting;
      /// <summary>
      /// Composite format string built by LoadFields, and only when Size is given. serializeQso
      /// passes it to String.Format for every QSO field, so a QSO field without Size makes the
      /// write of that contact fail.
      /// </summary>
      public string Format;
      public string Default;
      /// <summary>
      /// On output, the text written when the field has no value and no Default. On input, a column
      /// whose text equals it is set to null in NormalizeFields.
      /// </summary>
      public string NoValue;
    }

    /// <summary>
    /// Field settings keyed by Name. SortedList.Add throws on a name already present, so a repeated
    /// Name stops LoadFields. Serialize only checks whether the header list holds ARRL-SECTION.
    /// </summary>
    SortedList SortedHeaderFields = new SortedList();
    SortedList SortedQSOFields = new SortedList();

    /// <summary>
    /// Fills all lookup tables. The other constructor chains here, so the tables exist before any
    /// parse or write.
    /// </summary>
    public CbrFile()
    {
      cbrBandNames = new SortedList();
      cbrBandNames.Add(BandType.Band160M, "1800");
      cbrBandNames.Add(BandType.Band80M, "3500");
      cbrBandNames.Add(BandType.Band40M, "7000");
      cbrBandNames.Add(BandType.Band30M, "10000");
      cbrBandNames.Add(BandType.Band20M, "14000");
      cbrBandNames.Add(BandType.Band17M, "18068");
      cbrBandNames.Add(BandType.Band15M, "21000");
      cbrBandNames.Add(BandType.Band12M, "24890");
      cbrBandNames.Add(BandType.Band10M, "28000");
      // From here on the designators have other lengths. The Band case of NormalizeFields matches
      // an inexact value only against entries of the same string length, so these never compete
      // with the four- and five-character ones.
      cbrBandNames.Add(BandType.Band6M, "50");
      cbrBandNames.Add(BandType.Band4M, "76");
      cbrBandNames.Add(BandType.Band2M, "144");
      cbrBandNames.Add(BandType.Band222, "222");
      cbrBandNames.Add(BandType.Band432, "432");
      cbrBandNames.Add(BandType.Band902, "903");
      cbrBandNames.Add(BandType.Band1G, "1.2");
      cbrBandNames.Add(BandType.Band2G, "2.3");
      cbrBandNames.Add(BandType.Band3G, "3.4");
      cbrBandNames.Add(BandType.Band5G, "H");
      cbrBandNames.Add(BandType.Band10G, "I");
      cbrBandNames.Add(BandType.Band24G, "J");
      cbrBandNames.Add(BandType.Band47G, "K");
      cbrBandNames.Add(BandType.Band76G, "M");
      cbrBandNames.Add(BandType.Band119G, "N");
      cbrBandNames.Add(BandType.Band142G, "P");
      cbrBandNames.Add(BandType.Band241G, "R");
      cbrBandNames.Add(BandType.BandLight, "L");

      // Band suffixes for the JIDX category text when every contact is on one band; a band missing
      // here adds nothing.
      cbrJIDXBandNames = new SortedList();
      cbrJIDXBandNames.Add(BandType.Band80M, "3.5MHz SINGLE-BAND");
      cbrJIDXBandNames.Add(BandType.Band40M, "7MHz SINGLE-BAND");
      cbrJIDXBandNames.Add(BandType.Band20M, "14MHz SINGLE-BAND");
      cbrJIDXBandNames.Add(BandType.Band15M, "21MHz SINGLE-BAND");
      cbrJIDXBandNames.Add(BandType.Band10M, "28MHz SINGLE-BAND");

      // Cabrillo category names. Serialize throws for any ContestCategory not found here, and
      // parseFile maps a CATEGORY token back through IndexOfValue.
      cbrCategoryNames = new SortedList();
      cbrCategoryNames.Add(ContestCategoryType.MultiLimited, "MULTI-LIMITED");
      cbrCategoryNames.Add(ContestCategoryType.MultiSingle, "MULTI-ONE");
      cbrCategoryNames.Add(ContestCategoryType.MultiTwo, "MULTI-TWO");
      cbrCategoryNames.Add(ContestCategoryType.MultiMulti, "MULTI-MULTI");
      cbrCategoryNames.Add(ContestCategoryType.QRPSingleOp, "SINGLE-OP-QRP-PORTABLE");
      cbrCategoryNames.Add(ContestCategoryType.Rover, "ROVER");
      cbrCategoryNames.Add(ContestCategoryType.SingleOp, "SINGLE-OP");
      cbrCategoryNames.Add(ContestCategoryType.SingleOpUnlimited, "SINGLE-OP-ASSISTED");
      // Low-power and high-power single-op share the SINGLE-OP text with SingleOp; the power part
      // is carried separately in CategoryPower.
      cbrCategoryNames.Add(ContestCategoryType.SingleOpLowPower, "SINGLE-OP");
      cbrCategoryNames.Add(ContestCategoryType.SingleOpHighPower, "SINGLE-OP");

      cbrJIDXCategoryNames = new SortedList();
      cbrJIDXCategoryNames.Add("SINGLE-OP ALL-BAND HIGH-POWER", "AB");
      cbrJIDXCategoryNames.Add("SINGLE-OP 28MHz SINGLE-BAND HIGH-POWER", "28");
      cbrJIDXCategoryNames.Add("SINGLE-OP 21MHz SINGLE-BAND HIGH-POWER", "21");
      cbrJIDXCategoryNames.Add("SINGLE-OP 14MHz SINGLE-BAND HIGH-POWER", "14");
      cbrJIDXCategoryNames.Add("SINGLE-OP 7MHz SINGLE-BAND HIGH-POWER", "7");
      cbrJIDXCategoryNames.Add("SINGLE-OP 3.5MHz SINGLE-BAND HIGH-POWER", "3.5");
      cbrJIDXCategoryNames.Add("SINGLE-OP ALL-BAND LOW-POWER", "ABL");
      cbrJIDXCategoryNames.Add("SINGLE-OP 28MHz SINGLE-BAND LOW-POWER", "28L");
      cbrJIDXCategoryNames.Add("SINGLE-OP 21MHz SINGLE-BAND LOW-POWER", "21L");
      cbrJIDXCategoryNames.Add("SINGLE-OP 14MHz SINGLE-BAND LOW-POWER", "14L");
      cbrJIDXCategoryNames.Add("SINGLE-OP 7MHz SINGLE-BAND LOW-POWER", "7L");
      cbrJIDXCategoryNames.Add("SINGLE-OP 3.5MHz SINGLE-BAND LOW-POWER", "3.5L");

      cbrPowerCategoryNames = new List<string>();
      cbrPowerCategoryNames.Add("HIGH");
      cbrPowerCategoryNames.Add("LOW");
      cbrPowerCategoryNames.Add("QRP");

      // Mode abbreviations as written in QSO lines, with phone as PH and RTTY as RY.
      // NormalizeFields upper-cases the mode text before looking it up here, and parseFile also
      // accepts these as the suffix of a CONTEST name.
      cbrModeNames = new SortedList();
      cbrModeNames.Add(ModeType.CW, "CW");
      cbrModeNames.Add(ModeType.FM, "FM");
      cbrModeNames.Add(ModeType.Mixed, "MIXED");
      cbrModeNames.Add(ModeType.SSB, "PH");
      cbrModeNames.Add(ModeType.RTTY, "RY");
    }

    /// <summary>
    /// Stores the path that Serialize creates and parseFile reads, after the default constructor
    /// has built the tables.
    /// </summary>
    public CbrFile(string newFileName)
      : this()
    {
      fileName = newFileName;
    }

    /// <summary>
    /// Reads a public field by name through reflection and returns its text. It returns null when
    /// the type has no such field, when the text is "0", or when any exception occurs, such as a
    /// null Name, which makes GetField throw, or a null field value. Treating "0" as missing lets a
    /// zero numeric field fall through to AltName, the log's own value or Default in serializeQso.
    /// </summary>
    public string GetValue(object obj, Type objType, string Name)
    {
      string Value = null;
      try
      {
        if (objType.GetField(Name) == null)
        {
          return Value;
        }
        Value = objType.InvokeMember(
          Name,
          BindingFlags.GetField,
          null,
          obj,
          null
        ).ToString();
        if (Value == "0")
        {
          Value = null;
        }
      }
      catch { }
      return Value;
    }

    /// <summary>
    /// Writes one QSO: line: band and mode from the lookup tables, the start time, then each
    /// QSOFieldArray entry formatted with its Format. QSOFieldArray must already be loaded, which
    /// Serialize does before calling this.
    /// </summary>
    public void serializeQso(QSO qso)
    {
      StringBuilder strOutputLine = new StringBuilder();

      // A band or mode missing from the tables stops the whole write. Serialize still closes the
      // file in that case.
      if (!cbrBandNames.Contains(qso.Band))
      {
        throw new Exception("Band not supported: " + qso.Band);
      }
      if (!cbrModeNames.Contains(qso.Mode))
      {
        throw new Exception("Mode not supported: " + qso.Mode);
      }
      string s = null;
      for (int i = 0; i < QSOFieldArray.Length; i++)
      {
        if (s != null)
        {
          s += " ";
        }
        s += QSOFieldArray[i].Format[0].ToString() + i.ToString() +
          QSOFieldArray[i].Format.Substring(2);
      }

      // Callsign is replaced by a placeholder on the first contact and stays set, so the message
      // is logged once per write.
      if (Callsign == null)
      {
        Callsign = "?CALLSIGN?";
        LogFile.CallbackMessage(LogLevelType.Info, "The output file's your callsign must be filled in.");
      }

      // Fixed part: band right-aligned in five places, mode in two, then the date and HHmm from
      // timeOn. For band 7000 and CW the line starts "QSO:  7000 CW ".
      strOutputLine.Append(String.Format("QSO: {0,5} {1,2} {2:yyyy}-{2:MM}-{2:dd} {2:HH}{2:mm} ",
        cbrBandNames[qso.Band], cbrModeNames[qso.Mode], qso.timeOn));

      try {
        Type objectType = qso.GetType();
        Type thisType = this.GetType();
        for (int i = 0; i < QSOFieldArray.Length; i++)
        {
          string fieldValue = null;
          // Value lookup order: the contact's field Name, then its AltName. For names starting
          // with My, the log's field of that name is tried next, then the name without My. For
          // station_callsign, the log's field of that name is tried.
          fieldValue = GetValue(qso, objectType, QSOFieldArray[i].Name);
          if (String.IsNullOrEmpty(fieldValue))
          {
            fieldValue = GetValue(qso, objectType, QSOFieldArray[i].AltName);
          }
          if (String.IsNullOrEmpty(fieldValue))
          {
            // Substring(0, 2) throws for a Name shorter than two characters; the catch below
            // reports that as an error on this contact.
            if (QSOFieldArray[i].Name.Substring(0, 2) == "My")
            {
              fieldValue = GetValue(this, thisType, QSOFieldArray[i].Name);
              if (fieldValue == null)
              {
                fieldValue = GetValue(this, thisType, QSOFieldArray[i].Name.Substring(2));
              }
            }
            else if (QSOFieldArray[i].Name.ToLower() == "station_callsign")
            {
              fieldValue = GetValue(this, thisType, QSOFieldArray[i].Name);
            }
          }
          if (i > 0)
          {
            strOutputLine.Append(" ");
          }
          // An empty value takes Default when one is set. A field with neither Default nor NoValue
          // gets one question mark per place of Size and a message naming the field, worded as a
          // sent field when the name starts with My.
          if (String.IsNullOrEmpty(fieldValue) && QSOFieldArray[i].Default != null)
          {
            fieldValue = QSOFieldArray[i].Default;
          }
          if (String.IsNullOrEmpty(fieldValue))
          {
            if (QSOFieldArray[i].NoValue != null)
            {
              fieldValue = QSOFieldArray[i].NoValue;
            }
            else
            {
              // A Size longer than the question-mark string makes Substring throw, and the catch
              // below reports it against this contact.
              fieldValue = "??????????????????????????".Substring(0, QSOFieldArray[i].Size);
              if (QSOFieldArray[i].Name.Substring(0, 2) != "My")
              {
                LogFile.CallbackMessage(LogLevelType.Info, "The input file's " + QSOFieldArray[i].Name + " field could not be found and must be filled in manually.");
              }
              else
              {
                LogFile.CallbackMessage(LogLevelType.Info, "The input file's sent " + QSOFieldArray[i].Name.Substring(2) + " field could not be found and must be filled in manually.");
              }
            }
            strOutputLine.Append(String.Format(QSOFieldArray[i].Format, fieldValue));
          }
          else
          {
            double Value = 0.0;
            // Numeric formatting applies only when Formatting is set and the text parses as an
            // integer; the value is then formatted as Int32. With Size 3 and Formatting 000, "5"
            // is written as "005". Text that does not parse is written as it is, and a number
            // beyond Int32 range makes Convert.ToInt32 throw.
            if (QSOFieldArray[i].Formatting != null && double.TryParse(fieldValue, System.Globalization.NumberStyles.Integer, null, out Value))
            {
              strOutputLine.Append(String.Format(QSOFieldArray[i].Format, Convert.ToInt32(fieldValue)));
            }
            else
            {
              strOutputLine.Append(String.Format(QSOFieldArray[i].Format, fieldValue));
            }
          }
        }
      }
      catch (Exception myException)
      {
        // Any failure on a field is rethrown with the contact's callsign, so the failing contact
        // can be found; no line is written for it.
        throw new Exception("Error encountered when writing QSO with " +
          qso.Callsign + ": " + myException.Message);
      }
      // textWriter is opened by Serialize before the first call.
      textWriter.WriteLine(strOutputLine.ToString());
    }

    /// <summary>
    /// Reads the child elements of the node at xPath into FieldArray and SortedFields. When the
    /// node is absent, both refs are left as passed in. Each child must carry a Name attribute; all
    /// other attributes are optional.
    /// </summary>
    internal void LoadFields(XmlDocument xmlConfig, string xPath,
      ref SortedList SortedFields, ref CBRFieldInfo[] FieldArray)
    {
      string ColumnFormat;
      XmlNode fieldsNode = xmlConfig.SelectSingleNode(xPath);
      if (fieldsNode != null)
      {
        // FieldArray is replaced with a new array sized to the child count, while SortedFields
        // keeps the entries from earlier calls.
        FieldArray = new CBRFieldInfo[fieldsNode.ChildNodes.Count];
        if (SortedFields == null)
        {
          SortedFields = new SortedList();
        }
        for (int i = 0; i < fieldsNode.ChildNodes.Count; i++)
        {
          XmlNode currentOptionalNode = fieldsNode.ChildNodes[i];
          CBRFieldInfo FieldInfo = new CBRFieldInfo();
          FieldInfo.Name = currentOptionalNode.Attributes["Name"].Value;
          if (currentOptionalNode.Attributes["AltName"] != null)
          {
            FieldInfo.AltName = currentOptionalNode.Attributes["AltName"].Value;
          }
          if (currentOptionalNode.Attributes["Size"] != null)
          {
            FieldInfo.Size = Convert.ToInt32(currentOptionalNode.Attributes["Size"].Value);
          }
          if (currentOptionalNode.Attributes["Align"] != null)
          {
            FieldInfo.Align = currentOptionalNode.Attributes["Align"].Value;
          }
          if (currentOptionalNode.Attributes["Formatting"] != null)
          {
            FieldInfo.Formatting = currentOptionalNode.Attributes["Formatting"].Value;
          }
          // Builds the format from Size, Align and Formatting. Size 6 alone gives {0,-6}, and Size
          // 3 with Align right and Formatting 000 gives {0,3:000}. Only an Align of left, in any
          // case, or no Align left-aligns; any other value right-aligns.
          if (currentOptionalNode.Attributes["Size"] != null)
          {
            ColumnFormat = "{0,";
            if (currentOptionalNode.Attributes["Align"] == null ||
              currentOptionalNode.Attributes["Align"].Value.ToLower() == "left")
            {
              ColumnFormat += "-";
            }
            ColumnFormat += currentOptionalNode.Attributes["Size"].Value;
            if (currentOptionalNode.Attributes["Formatting"] != null)
            {
              ColumnFormat += ":" + currentOptionalNode.Attributes["Formatting"].Value;
            }
            ColumnFormat += "}";
            FieldInfo.Format = ColumnFormat;
          }
          if (currentOptionalNode.Attributes["Default"] != null)
          {
            FieldInfo.Default = currentOptionalNode.Attributes["Default"].Value;
          }
          if (currentOptionalNode.Attributes["NoValue"] != null)
          {
            FieldInfo.NoValue = currentOptionalNode.Attributes["NoValue"].Value;
          }
          FieldArray[i] = FieldInfo;
          SortedFields.Add(FieldInfo.Name, FieldInfo);
        }
      }
    }

    /// <summary>
    /// Writes the whole Cabrillo file: loads the contest's settings, builds the header in
    /// strOutput, writes it, then writes every contact and the END-OF-LOG: line. It throws before
    /// creating the file when the contest, the first contact's mode, the category or the contest's
    /// band handling is not supported, or when there are no contacts.
    /// </summary>
    internal override void Serialize()
    {
      XmlDocument xmlConfig = new XmlDocument();
      string myPath;
      const string cXmlFileName = "CBRConfig.xml";

      System.Reflection.Assembly executingAssembly =
        System.Reflection.Assembly.GetExecutingAssembly();

      // The resource name is the assembly's simple name, the part of FullName before the first
      // comma, followed by a dot and the file name.
      string assemblyName = executingAssembly.FullName.Substring(0,
        executingAssembly.FullName.IndexOf(","));
      Stream myStrm =
        executingAssembly.GetManifestResourceStream(assemblyName + "." + cXmlFileName);

      string configXml;
      using (StreamReader myReader = new StreamReader(myStrm))
      {
        configXml = myReader.ReadToEnd();
      }
      xmlConfig.Load(new StringReader(configXml));

      // Output selects the contest by its Name attribute, the enum's name. parseFile selects it by
      // DisplayName instead.
      myPath = @"//CBRConfig//Contests//Contest[@Name=""" + Contest.ToString() + @"""]";
      XmlNode contestNode = xmlConfig.SelectSingleNode(myPath);
      if (contestNode != null)
      {
        if (contestNode.Attributes["DisplayName"] != null)
        {
          DisplayName = contestNode.Attributes["DisplayName"].Value;
        }
        if (contestNode.Attributes["NameAppend"] != null)
        {
          NameAppend = contestNode.Attributes["NameAppend"].Value;
        }
        // Both field lists sit under the contest node's OptionalFields. For the header list only
        // the names are kept; its array is discarded.
        myPath += @"//OptionalFields//";
        LoadFields(xmlConfig, myPath + "QSO", ref SortedQSOFields, ref QSOFieldArray);

        CBRFieldInfo[] dummyarray = null;
        LoadFields(xmlConfig, myPath + "Header", ref SortedHeaderFields, ref dummyarray);
      }
      else
      {
        throw new Exception("Contest " + Contest.ToString() + " not supported by Cabrillo.");
      }

      // The first contact decides the CONTEST name suffix, and the band and mode scans below start
      // from it.
      QSO firstQso;
      if (qsos.Count > 0)
      {
        firstQso = (QSO)qsos[0];
      }
      else
      {
        throw new Exception("No QSO's found in input file.");
      }

      strOutput.Append("START-OF-LOG: 3.0\r\n");
      strOutput.Append("CREATED-BY: LogConv v2.16 by TALNORIA\r\n");
      // The suffix is appended with no separator. With NameAppend set to Mode and an SSB first
      // contact, the line is DisplayName followed by SSB, while CW stays CW. Month appends the
      // upper-cased name of the MonthType value for the month number of timeOn.
      strOutput.Append("CONTEST: " + DisplayName);
      if (cbrModeNames.Contains(firstQso.Mode))
      {
        if (NameAppend != null)
        {
          switch (NameAppend)
          {
            case "Mode":
                if (firstQso.Mode == ModeType.SSB)
                {
                  strOutput.Append("SSB");
                }
                else if (firstQso.Mode == ModeType.RTTY)
                {
                  strOutput.Append("RTTY");
                }
                else
                {
                  strOutput.Append(cbrModeNames[firstQso.Mode].ToString());
                }
              break;
            case "CBRMode":
              strOutput.Append(cbrModeNames[firstQso.Mode].ToString());
              break;
            case "Month":
              strOutput.Append(((MonthType)firstQso.timeOn.Month).ToString().ToUpper());
              break;
          }
        }
      }
      else
      {
        throw new Exception("Mode not supported: " + firstQso.Mode.ToString());
      }
	  strOutput.Append("\r\nCALLSIGN: " + Callsign);

      string strCategory = null;
      // An unknown category is set to SingleOp on the log object itself, so the choice stays after
      // the write.
      if (ContestCategory == ContestCategoryType.Unknown) {
        LogFile.CallbackMessage(LogLevelType.Info, "The operating category was defaulted to be single op.");
        this.ContestCategory = ContestCategoryType.SingleOp;
      }
      // Sets the separate CATEGORY-* properties. Each case overwrites only the properties it
      // assigns, and a category not listed leaves them all as they were, including values read
      // from an input file.
      switch (ContestCategory)
      {
        case ContestCategoryType.Checklog:
          this.CategoryOperator = "CHECKLOG";
          break;
        case ContestCategoryType.MultiLimited:
          this.CategoryOperator = "MULTI-OP";
          this.CategoryTransmitter = "LIMITED";
          break;
        case ContestCategoryType.MultiMulti:
        case ContestCategoryType.MultiUnlimited:
          this.CategoryOperator = "MULTI-OP";
          this.CategoryTransmitter = "UNLIMITED";
          break;
        case ContestCategoryType.MultiSingle:
          this.CategoryOperator = "MULTI-OP";
          this.CategoryTransmitter = "ONE";
          break;
        case ContestCategoryType.MultiTwo:
          this.CategoryOperator = "MULTI-OP";
          this.CategoryTransmitter = "TWO";
          break;
        case ContestCategoryType.QRPSingleOp:
          this.CategoryOperator = "SINGLE-OP";
          break;
        case ContestCategoryType.Rover:
          this.CategoryStation = "ROVER";
          break;
        case ContestCategoryType.SchoolClub:
          this.CategoryStation = "SCHOOL";
          break;
        case ContestCategoryType.SingleOp:
        case ContestCategoryType.SingleOpSingleBand:
          this.CategoryOperator = "SINGLE-OP";
          break;
        case ContestCategoryType.SingleOpHighPower:
          this.CategoryOperator = "SINGLE-OP";
          this.CategoryPower = "HIGH";
          break;
        case ContestCategoryType.SingleOpLowPower:
          this.CategoryOperator = "SINGLE-OP";
          this.CategoryPower = "LOW";
          break;
        case ContestCategoryType.SingleOpPortable:
          this.CategoryOperator = "SINGLE-OP";
          this.CategoryStation = "PORTABLE";
          break;
        case ContestCategoryType.SingleOpUnlimited:
          this.CategoryOperator = "SINGLE-OP";
          this.CategoryTransmitter = "UNLIMITED";
          break;
        case ContestCategoryType.SWL:
          this.CategoryTransmitter = "SWL";
          break;
      }
      // Only categories present in cbrCategoryNames get past this check; any other throws here,
      // after the switch above has run.
      if (cbrCategoryNames.Contains(ContestCategory))
      {
        strCategory += (string)this.cbrCategoryNames[ContestCategory];
      }
      else
      {
        throw new Exception("Category type not supported by Cabrillo: " + ContestCategory.ToString());
      }
      // Band text is derived only when the log has no band set. Fixed-band contests use their one
      // band, and the listed multi-band ones use ALL. The last group checks whether all contacts
      // share one band. Contests in no group throw.
      if (Band == BandType.BandUnknown)
      {
        switch (Contest)
        {
          case ContestType.AL_QP:
            break;
          case ContestType.ARI:
            break;
          case ContestType.ARRL_10M:
            CategoryBand = "10M";
            strCategory += " 10M";
            break;
          case ContestType.ARRL_160M:
          case ContestType.CQ_160M:
          case ContestType.STEW_PERRY:
            CategoryBand = "160M";
            strCategory += " 160M";
            break;
          case ContestType.AP_SPRINT:
          case ContestType.ARRL_RTTY:
          case ContestType.ARRL_SS:
          case ContestType.ARRL_UHF:
          case ContestType.ARRL_VHF_QP:
          case ContestType.ARRL_VHF_SS:
          case ContestType.CQ_VHF:
          case ContestType.HELVETIA:
          case ContestType.IARU:
          case ContestType.IN_QP:
          case ContestType.JARTS:
          case ContestType.MI_QP:
          case ContestType.NA_QP:
          case ContestType.NA_SPRINT:
            strCategory += " ALL";
            CategoryBand = "ALL";
            break;
          // The scan stops at the first contact on a different band and marks the result
          // BandUnknown, meaning all bands. A single-band JIDX log gets a suffix only when its
          // band is in cbrJIDXBandNames, and CategoryBand is not set in this case.
          case ContestType.JIDX:
            BandType tempBand;
            QSO Qso;
            Qso = (QSO)qsos[0];
            tempBand = Qso.Band;
            for (int i = 1; i < qsos.Count; i++)
            {
              Qso = (QSO)qsos[i];
              if (tempBand != Qso.Band)
              {
                tempBand = BandType.BandUnknown;
                break;
              }
            }
            if (tempBand == BandType.BandUnknown)
            {
              strCategory += " ALL-BAND";
            }
            else if (cbrJIDXBandNames.Contains(tempBand))
            {
              strCategory += " " + cbrJIDXBandNames[tempBand];
            }
            break;
          case ContestType.ALL_ASIAN:
          case ContestType.ARRL_DX:
          case ContestType.CQP:
          case ContestType.CQ_WPX:
          case ContestType.CQWW:
          case ContestType.CQWW_RTTY:
          case ContestType.OK_DX:
          case ContestType.RUSSIAN_DX:
          case ContestType.VOLTA_RTTY:
            QSO tmpQSO;
            BandType tmpBand;
            tmpQSO = (QSO)qsos[0];
            tmpBand = tmpQSO.Band;
            for (int i = 1; i < qsos.Count; i++)
            {
              tmpQSO = (QSO)qsos[i];
              if (tmpBand != tmpQSO.Band)
              {
                tmpBand = BandType.BandUnknown;
                break;
              }
            }
            if (tmpBand == BandType.BandUnknown)
            {
              strCategory += " ALL";
              CategoryBand = "ALL";
            }
            else
            {
              // Drops the first four characters of the enum name, so Band20M becomes 20M.
              String tmpBandString = tmpBand.ToString().Substring(4);
              strCategory += " " + tmpBandString;
              CategoryBand = tmpBandString;
            }
            break;
          default:
            String strError;
            if (Contest == ContestType.Unknown)
            {
              strError = "Cabrillo output does not support general QSO logs.";
            }
            else
            {
              strError = "Cabrillo output does not support " + Contest.ToString() + " logs.";
            }
            LogFile.CallbackMessage(LogLevelType.Error, strError);
            throw new Exception(strError);
        }
      }
      // Every contest but ARI gets a power, defaulting to HIGH. For JIDX the category text gets
      // -POWER appended, as in HIGH-POWER.
      if (Contest != ContestType.ARI)
      {
        if (String.IsNullOrEmpty(this.CategoryPower))
        {
          this.CategoryPower = "HIGH";
        }
        strCategory += " " + this.CategoryPower.ToUpper();
        if (Contest == ContestType.JIDX)
        {
          strCategory += "-POWER";
        }
      }
      // Only these three contests derive CATEGORY-MODE here. When the log's Mode is unknown, it
      // becomes the mode shared by all contacts, or Mixed as soon as two differ. FM maps to no
      // CategoryMode value, so any value read from input is kept.
      if ((Contest == ContestType.ARRL_10M) ||
        (Contest == ContestType.ARRL_160M) ||
        (Contest == ContestType.IARU))
      {
        if (Mode == ModeType.Unknown)
        {
          QSO tmpQSO;
          tmpQSO = (QSO)qsos[0];
          Mode = tmpQSO.Mode;
          for (int i = 1; i < qsos.Count; i++)
          {
            tmpQSO = (QSO)qsos[i];
            if (Mode != tmpQSO.Mode)
            {
              Mode = ModeType.Mixed;
              break;
            }
          }
        }
        switch (this.Mode)
        {
          case ModeType.CW:
            this.CategoryMode = "CW";
            break;
          case ModeType.SSB:
            this.CategoryMode = "SSB";
            break;
          case ModeType.Mixed:
            this.CategoryMode = "MIXED";
            break;
          case ModeType.RTTY:
            this.CategoryMode = "RTTY";
            break;
        }
        if (!String.IsNullOrEmpty(this.CategoryMode))
        {
          strCategory += " " + this.CategoryMode;
        }
      }

      // For contests not listed here, CATEGORY-ASSISTED is always written from the category:
      // ASSISTED for MultiMulti, MultiTwo and SingleOpUnlimited, NON-ASSISTED otherwise. For the
      // listed contests it appears only when CategoryAssisted already holds a value.
      if ( Contest != ContestType.ALL_ASIAN &&
		       Contest != ContestType.ARRL_VHF_QP &&
		       Contest != ContestType.ARRL_UHF &&
		       Contest != ContestType.IARU &&
		       Contest != ContestType.IN_QP &&
		       Contest != ContestType.JIDX &&
		       Contest != ContestType.MI_QP &&
		       Contest != ContestType.OK_DX &&
		       Contest != ContestType.VOLTA_RTTY ) {
	      strOutput.Append("\r\nCATEGORY-ASSISTED: ");
        switch (ContestCategory)
        {
          case ContestCategoryType.MultiMulti:
          case ContestCategoryType.MultiTwo:
          case ContestCategoryType.SingleOpUnlimited:
            strOutput.Append("ASSISTED");
            break;
          default:
            strOutput.Append("NON-ASSISTED");
            break;
        }
      }
      else if (!String.IsNullOrEmpty(this.CategoryAssisted))
      {
        strOutput.Append("\r\nCATEGORY-ASSISTED: " + this.CategoryAssisted);
      }
      // Each of these category lines is written only when its property is non-empty.
      if (!String.IsNullOrEmpty(this.CategoryBand))
      {
        strOutput.Append("\r\nCATEGORY-BAND: " + this.CategoryBand);
      }
      if (!String.IsNullOrEmpty(this.CategoryMode))
      {
        strOutput.Append("\r\nCATEGORY-MODE: " + this.CategoryMode);
      }
      if (!String.IsNullOrEmpty(this.CategoryOperator))
      {
        strOutput.Append("\r\nCATEGORY-OPERATOR: " + this.CategoryOperator);
      }
      if (!String.IsNullOrEmpty(this.CategoryPower))
      {
        strOutput.Append("\r\nCATEGORY-POWER: " + this.CategoryPower);
      }
      if (!String.IsNullOrEmpty(this.CategoryStation))
      {
        strOutput.Append("\r\nCATEGORY-STATION: " + this.CategoryStation);
      }
      if (!String.IsNullOrEmpty(this.CategoryTime))
      {
        strOutput.Append("\r\nCATEGORY-TIME: " + this.CategoryTime);
      }
      if (!String.IsNullOrEmpty(this.CategoryTransmitter))
      {
        strOutput.Append("\r\nCATEGORY-TRANSMITTER: " + this.CategoryTransmitter);
      }
      if (!String.IsNullOrEmpty(this.CategoryOverlay))
      {
        strOutput.Append("\r\nCATEGORY-OVERLAY: " + this.CategoryOverlay);
      }
	  // LOCATION is written only for contests whose header field list names ARRL-SECTION. An
	  // unknown section, or one of ???, becomes six question marks.
	  if (SortedHeaderFields.Contains("ARRL-SECTION")) {
		if (ArrlSection != null) {
		  if (this.ArrlSection == "???")
		  {
			strOutput.Append("\r\nLOCATION: ??????");
		  }
		  else
		  {
			strOutput.Append("\r\nLOCATION: " + this.ArrlSection);
		  }
		}
		else {
		  LogFile.CallbackMessage(LogLevelType.Info, "Your ARRL Section could not be determined.  You may need to fill this in manually in the LOCATION field.");
		  strOutput.Append("\r\nLOCATION: ??????");
		}
      }
      // These lines are written even when the value is empty, leaving just the key.
      strOutput.Append("\r\nCLAIMED-SCORE: " + this.ClaimedScore);
      strOutput.Append("\r\nOPERATORS: " + this.Operator);
      strOutput.Append("\r\nCLUB: " + this.ClubName);
      strOutput.Append("\r\nNAME: " + this.MyName);
      // MyStreet may hold several lines joined with CR LF, as parseFile builds it. Splitting on
      // both characters yields empty pieces between them, which are skipped, so each real line
      // becomes one ADDRESS line.
      if (!String.IsNullOrEmpty(this.MyStreet))
      {
        foreach (string tmpLine in this.MyStreet.Split(new char[] { '\r', '\n' }))
        {
          if (!String.IsNullOrEmpty(tmpLine))
          {
            strOutput.Append("\r\nADDRESS: " + tmpLine);
          }
        }
      }
      strOutput.Append("\r\nADDRESS-CITY: " + this.MyCity);
      strOutput.Append("\r\nADDRESS-STATE-PROVINCE: " + this.MyState);
      strOutput.Append("\r\nADDRESS-POSTALCODE: " + this.MyPostalCode);
      strOutput.Append("\r\nADDRESS-COUNTRY: " + this.MyCountry);
      if (!String.IsNullOrEmpty(this.Email))
      {
        strOutput.Append("\r\nEMAIL: " + this.Email);
      }
      strOutput.Append("\r\nSOAPBOX: ");

      // File.Create replaces any existing file. The header goes out in one WriteLine, which also
      // ends the SOAPBOX line, and is flushed before the contacts.
      fileStream = File.Create(fileName);
      textWriter = new StreamWriter(fileStream);
      textWriter.WriteLine(strOutput.ToString());
      textWriter.Flush();

      // The contest rule's extraField names a public field on LogFile. The exact name is tried
      // first, then the name with My in front.
      ContestRulesType contestRule =
        (ContestRulesType)LogFile.contestRules[Contest];
      if (contestRule.extraField != null)
      {
        Type thisType = typeof(LogFile);
        FieldInfo myFieldInfo;
        string strFieldName = null;
        if (thisType.GetField(contestRule.extraField) != null)
        {
          strFieldName = contestRule.extraField;
        }
        else if (thisType.GetField("My" + contestRule.extraField) != null)
        {
          strFieldName = "My" + contestRule.extraField;
        }
        if (strFieldName != null)
        {
          myFieldInfo = thisType.GetField(strFieldName);
          SentExchange = Convert.ToString(myFieldInfo.GetValue(this));
          if (SentExchange == "")
          {
            SentExchange = null;
          }
        }
      }

      // The file is closed also when a contact with a band or mode Cabrillo lacks stops the
      // write.
      try
      {
        // Contacts are written in list order. The first failing one ends the loop, and END-OF-LOG:
        // is then not written.
        for (int i = 0; i < qsos.Count; i++)
        {
          this.serializeQso((QSO)this.qsos[i]);
        }

        textWriter.WriteLine("END-OF-LOG:");
        textWriter.Flush();
      }
      finally
      {
        fileStream.Close();
      }
    }


    /// <summary>
    /// Reads a Cabrillo file into this log. Header lines set the log's properties. The CONTEST line
    /// must come before the first QSO line, because it loads QSOFieldArray and the column list used
    /// to parse each contact line.
    /// </summary>
    internal override void parseFile() {
      string buffer,strKey,strValue;
      int index, pos;
      string[] strFields;
      string myPath="";
      XmlDocument xmlConfig = new XmlDocument();
      const string cXmlFileName = "CBRConfig.xml";
      System.Reflection.Assembly executingAssembly =
        System.Reflection.Assembly.GetExecutingAssembly();
      string assemblyName = executingAssembly.FullName.Substring(0,
        executingAssembly.FullName.IndexOf(","));
      Stream myStrm =
        executingAssembly.GetManifestResourceStream(assemblyName + "." + cXmlFileName);

      string configXml;
      using (StreamReader myReader = new StreamReader(myStrm))
      {
        configXml = myReader.ReadToEnd();
      }
      xmlConfig.Load(new StringReader(configXml));
      // The input is read as ASCII.
      textReader = new StreamReader(fileName, System.Text.Encoding.ASCII);
      // Header lines are trimmed. Blank lines and keys with an empty value are skipped, and a
      // non-blank line with no colon is an error. The end of the file (null) ends the header.
      buffer = textReader.ReadLine()?.Trim();
      // The header ends at the first line containing QSO: anywhere in it, or at the end of the
      // file.
      while (buffer != null && buffer.IndexOf("QSO:") == -1)
      {
        if (buffer == "")
        {
          buffer = textReader.ReadLine()?.Trim();
          continue;
        }
        // The key is everything before the first colon, upper-cased. The value is the rest, so a
        // value may itself contain colons.
        index = buffer.IndexOf(':');
        if (index >= 0)
        {
          strKey = buffer.Substring(0, index).ToUpper();
        }
        else
        {
          throw new Exception("Error reading the Cabrillo header records.");
        }
        strValue = buffer.Substring(index + 1).Trim();
        if (String.IsNullOrEmpty(strValue))
        {
          buffer = textReader.ReadLine()?.Trim();
          continue;
        }
        switch (strKey)
        {
          case "SOAPBOX":
            break;
          case "ADDRESS":
            // An ADDRESS of the form City, ST 12345, or with a 12345-6789 code, fills the city,
            // state and postal code, and the match may start anywhere in the text. Other ADDRESS
            // lines collect in MyStreet, joined with CR LF, which Serialize splits again.
            Match myMatch = Regex.Match(strValue,
              "(?<City>[^,]+), (?<State>[^ ]+) " +
              "(?<PostalCode>[0-9]{5}(-[0-9]{4})?)");
            if (myMatch.Success)
            {
              this.MyCity = myMatch.Groups["City"].Value;
              this.MyState = myMatch.Groups["State"].Value;
              this.MyPostalCode = myMatch.Groups["PostalCode"].Value;
            }
            else if (String.IsNullOrEmpty(this.MyStreet))
            {
              this.MyStreet = strValue;
            }
            else
            {
              this.MyStreet += "\r\n" + strValue;
            }
            break;
          case "ADDRESS-CITY":
            this.MyCity = strValue;
            break;
          case "ADDRESS-STATE-PROVINCE":
            this.MyState = strValue;
            break;
          case "ADDRESS-POSTALCODE":
            this.MyPostalCode = strValue;
            break;
          case "ADDRESS-COUNTRY":
            this.MyCountry = strValue;
            break;
          case "ARRL-SECTION":
          case "LOCATION":
            this.ArrlSection = strValue;
            break;
          case "CALLSIGN":
            this.Callsign = strValue.ToUpper();
            break;
          case "CATEGORY":
            strValue = strValue.ToUpper();
            // JIDX is checked against Contest as set by an earlier CONTEST line. If CATEGORY comes
            // first, Contest still holds its previous value.
            if (Contest != ContestType.JIDX)
            {
              // Each space-separated token goes to the first Category*Values list that contains
              // it. It is then also matched against category names, mode names and power words, so
              // one token can set several properties. Tokens matching nothing are ignored.
              strFields = strValue.Split(' ');
              for (int i = 0; i < strFields.Length; i++)
              {
                if (CategoryAssistedValues.Contains(strFields[i]))
                {
                  this.CategoryAssisted = strFields[i];
                }
                else if (CategoryBandValues.Contains(strFields[i]))
                {
                  this.CategoryBand = strFields[i];
                }
                else if (CategoryModeValues.Contains(strFields[i]))
                {
                  this.CategoryMode = strFields[i];
                }
                else if (CategoryOperatorValues.Contains(strFields[i]))
                {
                  this.CategoryOperator = strFields[i];
                }
                else if (CategoryPowerValues.Contains(strFields[i]))
                {
                  this.CategoryPower = strFields[i];
                }
                else if (CategoryStationValues.Contains(strFields[i]))
                {
                  this.CategoryStation = strFields[i];
                }
                else if (CategoryTimeValues.Contains(strFields[i]))
                {
                  this.CategoryTime = strFields[i];
                }
                else if (CategoryTransmitterValues.Contains(strFields[i]))
                {
                  this.CategoryTransmitter = strFields[i];
                }
                else if (CategoryOverlayValues.Contains(strFields[i]))
                {
                  this.CategoryOverlay = strFields[i];
                }
                // SINGLE-OP maps to whichever of its three keys sorts first, because IndexOfValue
                // returns the lowest index.
                pos = cbrCategoryNames.IndexOfValue(strFields[i]);
                if (pos >= 0)
                {
                  this.ContestCategory =
                    (ContestCategoryType)cbrCategoryNames.GetKey(pos);
                }
                else
                {
                  pos = cbrModeNames.IndexOfValue(strFields[i]);
                  if (pos >= 0)
                  {
                    Mode = (ModeType)cbrModeNames.GetKey(pos);
                  }
                  else if (cbrPowerCategoryNames.Contains(strFields[i].ToUpper()))
                  {
                    CategoryPower = strFields[i].ToUpper();
                  }
                }
              }
            }
            else
            {
              LogFile.logCallBack(LogLevelType.Error, "Not able to decode JIDX operating category value.  Value must be converted manually.");
            }
            break;
          case "CATEGORY-ASSISTED":
            this.CategoryAssisted = strValue;
            break;
          case "CATEGORY-BAND":
            this.CategoryBand = strValue;
            break;
          case "CATEGORY-MODE":
            this.CategoryMode = strValue;
            break;
          case "CATEGORY-OPERATOR":
            this.CategoryOperator = strValue;
            break;
          case "CATEGORY-OVERLAY":
            this.CategoryOverlay = strValue;
            break;
          case "CATEGORY-POWER":
            this.CategoryPower = strValue;
            break;
          case "CATEGORY-STATION":
            this.CategoryStation = strValue;
            break;
          case "CATEGORY-TIME":
            this.CategoryTime = strValue;
            break;
          case "CATEGORY-TRANSMITTER":
            this.CategoryTransmitter = strValue;
            break;
          case "CLAIMED-SCORE":
            this.ClaimedScore = strValue;
            break;
          case "CLUB":
            this.ClubName = strValue;
            break;
          case "CONTEST":
            string contestName = strValue;
            string extraInfo = null;
            XmlNode contestNode;
            // The name is first matched exactly against DisplayName. Otherwise it is cut after its
            // last hyphen: NAME-CW looks for the DisplayName NAME-, with the hyphen kept, and CW
            // becomes extraInfo.
            myPath = @"//CBRConfig//Contests//Contest[@DisplayName=""" + contestName + @"""]";
            contestNode = xmlConfig.SelectSingleNode(myPath);
            if (contestNode == null)
            {
              if (contestName.IndexOf("-") > -1)
              {
                extraInfo = contestName.Substring(contestName.LastIndexOf("-") + 1);
                contestName = contestName.Substring(0, contestName.LastIndexOf("-") + 1);
                myPath = @"//CBRConfig//Contests//Contest[@DisplayName=""" + contestName + @"""]";
                contestNode = xmlConfig.SelectSingleNode(myPath);
                if (contestNode == null)
                {
                  throw new Exception("Cabrillo input of " + strValue + " logs is not currently supported.");
                }
              }
              else
              {
                throw new Exception("Cabrillo input of " + strValue + " logs is not currently supported.");
              }
            }
            // The node's Name attribute gives the contest enum; a name the enum does not know
            // throws.
            Contest = LogFile.GetContest(contestNode.Attributes["Name"].Value);
            if (Contest == ContestType.Unknown)
            {
              throw new Exception("Cabrillo input of " + strValue + " logs is not currently supported.");
            }
            // The fields come from whichever path found the node, so the shortened name is used
            // when the split was needed.
            LoadFields(xmlConfig, myPath + "//OptionalFields//QSO", ref SortedQSOFields, ref QSOFieldArray);

            // extraInfo is tried first as a mode abbreviation such as PH or RY, then as SSB or
            // RTTY. For ARRL_VHF_QP and ARRL_UHF any other suffix is ignored; for other contests
            // it throws.
            if (extraInfo != null)
            {
              if (cbrModeNames.ContainsValue(extraInfo))
              {
                Mode = (ModeType)cbrModeNames.GetKey(cbrModeNames.IndexOfValue(extraInfo));
              }
              else if ((Contest != ContestType.ARRL_VHF_QP) &&
                (Contest != ContestType.ARRL_UHF))
              {
                if (extraInfo == "SSB")
                {
                  Mode = ModeType.SSB;
                }
                else if (extraInfo == "RTTY")
                {
                  Mode = ModeType.RTTY;
                }
                else
                {
                  throw new Exception("Unknown mode: " + strValue);
                }
              }
            }
            // There are five fixed columns. Band and Freq both come from the first token, followed
            // by mode, date and time. Contest fields start at 30, and each next one starts Size +
            // 1 further on, so sizes 3 and 6 start at 30 and 34. The base class's string-based
            // extraction uses these numbers.
            columns.Add(new ColumnType(FieldNameType.Band, "Band", 5, 5));
            columns.Add(new ColumnType(FieldNameType.Freq, "Freq", 5, 5));
            columns.Add(new ColumnType(FieldNameType.Mode, "Mode", 11, 2));
            columns.Add(new ColumnType(FieldNameType.Date, "Date", 14, 10));
            columns.Add(new ColumnType(FieldNameType.TimeOn, "TimeOn", 25, 4));
            int offset = 30;
            foreach (CBRFieldInfo contestField in QSOFieldArray)
            {
              columns.Add(new ColumnType(FieldNameType.Unknown, contestField.Name, offset, contestField.Size));
              offset += contestField.Size + 1;
            }
            break;
          case "EMAIL":
            this.Email = strValue;
            break;
          case "NAME":
            this.MyName = strValue;
            break;
          case "OPERATORS":
            this.Operator = strValue;
            break;
          case "QSO":
            // nothing left to do
            return;
        }
        buffer = textReader.ReadLine()?.Trim();
      }

      // FieldCount is the number of contest fields minus one. parseQSO uses it to accept lines
      // that end in a lone "?". A file that ends without END-OF-LOG: ends the contacts too.
      FieldCount = QSOFieldArray.Length - 1;
      // Unlike header lines, contact lines are not trimmed. Each goes through parseQSO and is
      // added to qsos until a line containing END-OF-LOG:.
      while (buffer != null && buffer.IndexOf("END-OF-LOG:") == -1)
      {
        QSO tempQSO = parseQSO(buffer);
        qsos.Add(tempQSO);
        buffer = textReader.ReadLine();
      }
      textReader.Close();
    }



    /// <summary>
    /// Turns one contact line into a QSO. The columns are filled from tokens or, failing that, by
    /// the base class from the raw line. NormalizeFields converts them, StoreRecordInfo copies them
    /// into a new QSO, and normalize completes it for the contest.
    /// </summary>
    public override QSO parseQSO(string buffer) {
      // Removes QSO: and shrinks runs of spaces, longest runs first, before splitting on single
      // spaces, so padded columns become single tokens.
      string[] strFields = buffer.Replace("QSO:", "").Replace("          ", " ").Replace("         ", " ").Replace("        ", " ").Replace("       ", " ").Replace("      ", " ").Replace("     ", " ").Replace("    ", " ").Replace("   ", " ").Replace("  ", " ").Trim().Split(' ');
      // Token extraction is used when the token count equals the column count minus one, since one
      // token feeds both Band and Freq; with five contest fields there are ten columns and nine
      // tokens. It is also used when the last token is ? and the token count equals the number of
      // contest fields.
      if ((strFields.Length == columns.Count - 1) || ((strFields[strFields.Length - 1] == "?") && ((strFields.Length - 1) == FieldCount)))
      {
        ExtractFields(strFields);
      }
      else
      {
        base.ExtractFields(buffer);
      }
      NormalizeFields();
      QSO QsoItem = new QSO();
      StoreRecordInfo(QsoItem,ref columns);
      QsoItem.normalize(this.Contest, LogFile.contestRules, this);
      return QsoItem;
    }




    /// <summary>
    /// Token 0 goes into column 0, and token i - 1 into column i from 1 on, so Band and Freq both
    /// receive the first token. A line with too few tokens logs an error for each missing column,
    /// and the loop moves on to the next column.
    /// </summary>
    public virtual void ExtractFields(string[] fields) {
      ColumnType column;
      column = (ColumnType)columns[0];
      column.fieldValue = fields[0];
      columns[0] = column;
      for (int i = 1; i < columns.Count; i++)
      {
        try
        {
          column = (ColumnType)columns[i];
          column.fieldValue = fields[i - 1];
          columns[i] = column;
        }
        catch
        {
          LogFile.logCallBack(LogLevelType.Error,
            "An error was encountered extracting the field " +
            ((ColumnType)columns[i]).name + " from a QSO line.");
        }
      }
    }




    /// <summary>
    /// Converts the column text in place. The Band column must come before Freq, as parseFile adds
    /// them, because Freq takes the Frequency that the Band case sets.
    /// </summary>
    internal override void NormalizeFields() {
      ColumnType column;
      int index;
      Frequency = null;
      for (int i = 0; i < columns.Count; i++)
      {
        column = (ColumnType)columns[i];
        String strColumnValue = Convert.ToString(column.fieldValue);
        // Columns from index 5 on are the contest fields; a value equal to that field's NoValue
        // becomes null.
        if ((i >= 5) && (QSOFieldArray[i - 5].NoValue != null) && (QSOFieldArray[i - 5].NoValue == (string)column.fieldValue))
        {
          column.fieldValue = null;
        }
        switch (column.name)
        {
          case "Band":
            // Leading zeros are dropped before the exact lookup. An inexact value is matched only
            // against entries of the same length, keeping the last one not above it until a larger
            // one is reached. If the keys sort in the order added, 14025 passes 10000 and 14000
            // and stops at 18068, giving 14000. Non-numeric text, or no same-length entry at or
            // below the value, throws.
            strColumnValue = strColumnValue.TrimStart(new char[] { '0' });
            index = cbrBandNames.IndexOfValue(strColumnValue);
            if (index == -1)
            {
              string strNewValue = "";
              int intColumnValue = Convert.ToInt32(strColumnValue);
              foreach (DictionaryEntry myEntry in cbrBandNames)
              {
                if ((Convert.ToString(myEntry.Value)).Length == strColumnValue.Length)
                {
                  if (intColumnValue < Convert.ToInt32(myEntry.Value))
                  {
                    break;
                  }
                  strNewValue = myEntry.Value.ToString();
                }
              }
              if (strNewValue != "")
              {
                index = cbrBandNames.IndexOfValue(strNewValue);
                // Only bands below Band902 in enum order get a Frequency: the raw value divided by
                // 1000, so 14025 becomes 14.025, written in the current culture.
                if ((BandType)cbrBandNames.GetKey(index) < BandType.Band902)
                {
                  double freqTmp = Convert.ToDouble(column.fieldValue) / 1000;
                  Frequency = Convert.ToString(freqTmp);
                }
              }
              else
              {
                throw new Exception("Invalid band detected: " + column.fieldValue);
              }
            }
            column.fieldValue = (BandType)cbrBandNames.GetKey(index);
            break;
          case "Date":
            // Keeps positions 0-3, 5-6 and 8-9 of a dashed date, giving eight digits in yyyyMMdd
            // order.
            column.fieldValue = strColumnValue.Substring(0, 4) + strColumnValue.Substring(5, 2) + strColumnValue.Substring(8, 2);
            break;
          case "Freq":
            column.fieldValue = Frequency;
            break;
          case "TimeOn":
            // Adds seconds, so 1234 becomes 123400.
            column.fieldValue = strColumnValue + "00";
            break;
          case "Mode":
            // The mode text is upper-cased before lookup, so ph maps to SSB. Text not in
            // cbrModeNames throws.
            index = cbrModeNames.IndexOfValue(column.fieldValue.ToString().ToUpper());
            if (index != -1)
            {
              column.fieldValue = (ModeType)cbrModeNames.GetKey(index);
            }
            else
            {
              throw new Exception("Invalid mode detected: " + column.fieldValue);
            }
            break;
          default:
            // nothing left to do
            break;
        }
        columns[i] = column;
      }
    }
  }
}
