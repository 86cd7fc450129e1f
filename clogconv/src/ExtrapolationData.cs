/*
 * Holds lookup tables, deserialized from an XML resource embedded in the assembly, that derive a
 * QSO's missing location fields from fields it already has. Each table is an array of EntityType
 * entries whose Value is the answer and whose other attributes are regular expressions over a
 * source field. GetExtrapolatedValue returns the Value of the first entry whose pattern matches
 * the whole source text. GetARRLSection and GetState move a recognised Qth into the section or
 * state field, and Extrapolate then chains derivations so that values found early feed later
 * steps. When the resource cannot be loaded, every table stays null and these methods change
 * nothing.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

namespace LogConv
{
    /// <summary>
    /// Root of the XML document. Each array is read from a wrapper element holding Section,
    /// Continent, CQZone, ITUZone or State items; an array absent from the XML stays null, which
    /// the methods treat as no table.
    /// </summary>
    [Serializable]
    public class ExtrapolationData
    {
        [XmlArrayItem("Section", IsNullable = false)]
        public EntityType[] ARRLSections;

        [XmlArrayItem("Continent", IsNullable = false)]
        public EntityType[] Continents;

        [XmlArrayItem("CQZone", IsNullable = false)]
        public EntityType[] CQZones;

        [XmlArrayItem("ITUZone", IsNullable = false)]
        public EntityType[] ITUZones;

        [XmlArrayItem("State", IsNullable = false)]
        public EntityType[] States;

        /// <summary>
        /// One table row: Value is what a match yields. Each other attribute, when present, is a
        /// regular expression matched against the named kind of source value, for example Grids
        /// against a grid square.
        /// </summary>
        [Serializable]
        public class EntityType
        {
            [XmlAttribute()]
            public String Value;

            [XmlAttribute()]
            public String ARRLSections;

            [XmlAttribute()]
            public String CQZones;

            [XmlAttribute()]
            public String Grids;

            [XmlAttribute()]
            public String ITUZones;

            [XmlAttribute()]
            public String States;

            /// <summary>
            /// Matched by GetSynonym against upper-cased Qth text to recognise alternative
            /// spellings.
            /// </summary>
            [XmlAttribute()]
            public String RegEx;
        }

        /// <summary>
        /// XmlSerializer requires this public parameterless constructor; an instance built by it
        /// alone has null tables.
        /// </summary>
        public ExtrapolationData()
        {
        }

        /// <summary>
        /// Acts only when the table was loaded, no section is set yet and Qth has text. Upper-cased
        /// Qth is accepted directly if it is an ArrlSectionType name; otherwise a RegEx match in
        /// the ARRLSections table must yield a Value that is such a name. Once a section is set,
        /// Qth is cleared so the same text is not carried in both fields.
        /// </summary>
        internal void GetARRLSection(QSO qso)
        {
            if (this.ARRLSections != null && qso.ArrlSection == null && qso.Qth != null)
            {
                if (Enum.IsDefined(typeof(ArrlSectionType), qso.Qth.ToUpper()))
                {
                    qso.ArrlSection = qso.Qth.ToUpper();
                }
                else
                {
                    string synonym = this.GetSynonym("ARRLSections", qso.Qth.ToUpper());
                    if (synonym != null && Enum.IsDefined(typeof(ArrlSectionType), synonym.ToUpper()))
                    { 
                        qso.ArrlSection = synonym.ToUpper();
                    }
                }

                if (qso.ArrlSection != null)
                {
                    qso.Qth = null;
                }
            }
        }

        /// <summary>
        /// Follows the same steps as GetARRLSection but stores a StateType. Any exception is
        /// written to the console and not rethrown.
        /// </summary>
        internal void GetState(QSO qso)
        {
            try
            {
                if (this.States != null && qso.State == null && qso.Qth != null)
                {
                    if (Enum.IsDefined(typeof(StateType), qso.Qth.ToUpper()))
                    {
                        qso.State = (StateType)Enum.Parse(typeof(StateType), qso.Qth.ToUpper());
                    }
                    else
                    {
                        string synonym = this.GetSynonym("States", qso.Qth.ToUpper());
                        if (synonym != null && Enum.IsDefined(typeof(StateType), synonym.ToUpper()))
                        {
                            // synonym needs no ToUpper here because GetExtrapolatedValue already
                            // returns Value upper-cased.
                            qso.State = (StateType)Enum.Parse(typeof(StateType), synonym);
                        }
                    }

                    if (qso.State != null)
                    {
                        qso.Qth = null;
                    }
                }
            }
            catch (Exception x)
            {
                Console.WriteLine(x.Message);
            }
        }

        /// <summary>
        /// Supports only the ARRLSections and States tables and always matches against the RegEx
        /// attribute; any other FieldName returns null.
        /// </summary>
        internal string GetSynonym(string FieldName, string MatchValue)
        {
            EntityType[] DesiredData;
            
            switch (FieldName)
            {
                case ("ARRLSections"):
                    DesiredData = this.ARRLSections;
                    break;

                case ("States"):
                    DesiredData = this.States;
                    break;

                default:
                    return (null);
            }

            if (DesiredData != null)
            {
                return (this.GetExtrapolatedValue(DesiredData, "RegEx", MatchValue));
            }
            else
            {
                return (null);
            }
        }

        /// <summary>
        /// Scans entries in array order and returns the first hit, so entry order decides when
        /// patterns overlap. FieldName picks which attribute holds the pattern. An unknown
        /// FieldName returns null at the first entry, and entries lacking that attribute are
        /// skipped.
        /// </summary>
        private string GetExtrapolatedValue(EntityType[] DesiredData, string FieldName, string MatchValue)
        {
            Match m;
            string RegularExpression;

            if (DesiredData == null)
            {
                return (null);
            }

            foreach (EntityType e in DesiredData)
            {
                switch (FieldName)
                {
                    case ("ARRLSections"):
                        RegularExpression = e.ARRLSections;
                        break;

                    case ("CQZones"):
                        RegularExpression = e.CQZones;
                        break;

                    case ("Grids"):
                        RegularExpression = e.Grids;
                        break;

                    case ("ITUZones"):
                        RegularExpression = e.ITUZones;
                        break;

                    case ("RegEx"):
                        RegularExpression = e.RegEx;
                        break;

                    case ("States"):
                        RegularExpression = e.States;
                        break;

                    default:
                        return (null);
                }

                if (RegularExpression != null)
                {
                    // Anchoring makes the pattern cover the whole value: a pattern AB1. matches
                    // AB12 but not AB123. The parentheses keep alternatives such as X|Y under both
                    // anchors. Input is upper-cased and matching is case-sensitive, so patterns
                    // must be written in upper case.
                    RegularExpression = "^(" + RegularExpression + ")$";
                    m = Regex.Match(MatchValue.ToUpper(), RegularExpression);
                    if (m.Success)
                    {
                        return (e.Value.ToUpper());
                    }
                }
            }

            return (null);
        }

        /// <summary>
        /// Fills only fields that are still empty, treating 0 as an unknown zone and
        /// ContinentType.Unknown as an unknown continent, so existing values are never overwritten.
        /// Order matters: a section derived from the grid can give the state, both can give the
        /// zones, and the zones give the continent.
        /// </summary>
        internal void Extrapolate(QSO orig)
        {
            string field_value;

            // State to grid or grid to state
            // ARRL section to grid or grid to ARRL section
            if (this.ARRLSections != null && orig.ArrlSection == null && orig.GridSquare != null)
            {
                // Patterns in each entry's Grids attribute are matched against the grid square
                // text.
                field_value = this.GetExtrapolatedValue(this.ARRLSections, "Grids", orig.GridSquare);
                if (field_value != null)
                {
                    orig.ArrlSection = field_value.ToUpper();
                }
            }

            // State to grid or grid to state
            // ARRL section to state
            if (this.States != null)
            {
                if (orig.State == null && orig.ArrlSection != null)
                {
                    // A matched Value is accepted as a StateType name first and then as a
                    // VEProvinceType name; a Value that is neither leaves State null for the grid
                    // step below.
                    field_value = this.GetExtrapolatedValue(this.States, "ARRLSections", orig.ArrlSection.ToString());
                    if (field_value != null)
                    {
                        if (Enum.IsDefined(typeof(StateType), field_value.ToUpper()))
                        {
                            orig.State = (StateType)Enum.Parse(typeof(StateType), field_value.ToUpper());
                        }
                        else if (Enum.IsDefined(typeof(VEProvinceType), field_value.ToUpper()))
                        {
                            orig.State = (VEProvinceType)Enum.Parse(typeof(VEProvinceType), field_value.ToUpper());
                        }
                    }
                }

                if (orig.State == null && orig.GridSquare != null)
                {
                    field_value = this.GetExtrapolatedValue(this.States, "Grids", orig.GridSquare);
                    if (field_value != null)
                    {
                        if (Enum.IsDefined(typeof(StateType), field_value.ToUpper()))
                        {
                            orig.State = (StateType)Enum.Parse(typeof(StateType), field_value.ToUpper());
                        }
                        else if (Enum.IsDefined(typeof(VEProvinceType), field_value.ToUpper()))
                        {
                            orig.State = (VEProvinceType)Enum.Parse(typeof(VEProvinceType), field_value.ToUpper());
                        }
                    }
                }
            }

            // CQ zone
            if (this.CQZones != null)
            {
                if (orig.CQZone == 0 && orig.State != null)
                {
                    field_value = this.GetExtrapolatedValue(this.CQZones, "States", orig.State.ToString());
                    if (field_value != null)
                    {
                        // Convert.ToInt32 throws FormatException unless the matched Value is
                        // integer text, so Values in CQZones and ITUZones must be numbers.
                        orig.CQZone = Convert.ToInt32(field_value);
                    }
                }

                if (orig.CQZone == 0 && orig.ArrlSection != null)
                {
                    field_value = this.GetExtrapolatedValue(this.CQZones, "ARRLSections", orig.ArrlSection.ToString());
                    if (field_value != null)
                    {
                        orig.CQZone = Convert.ToInt32(field_value);
                    }
                }

                // ITU zone is the last source for CQ zone, and CQ zone is likewise the last source
                // for ITU zone below, so a zone found from state or section takes precedence.
                if (orig.CQZone == 0 && orig.ITUZone != 0)
                {
                    field_value = this.GetExtrapolatedValue(this.CQZones, "ITUZones", orig.ITUZone.ToString());
                    if (field_value != null)
                    {
                        orig.CQZone = Convert.ToInt32(field_value);
                    }
                }
            }


            // ITU zone
            if (this.ITUZones != null)
            {
                if (orig.ITUZone == 0 && orig.State != null)
                {
                    field_value = this.GetExtrapolatedValue(this.ITUZones, "States", orig.State.ToString());
                    if (field_value != null)
                    {
                        orig.ITUZone = Convert.ToInt32(field_value);
                    }
                }

                if (orig.ITUZone == 0 && orig.ArrlSection != null)
                {
                    field_value = this.GetExtrapolatedValue(this.ITUZones, "ARRLSections", orig.ArrlSection.ToString());
                    if (field_value != null)
                    {
                        orig.ITUZone = Convert.ToInt32(field_value);
                    }
                }

                // This CQ zone may itself have been derived a few steps earlier in this call.
                if (orig.ITUZone == 0 && orig.CQZone != 0)
                {
                    field_value = this.GetExtrapolatedValue(this.ITUZones, "CQZones", orig.CQZone.ToString());
                    if (field_value != null)
                    {
                        orig.ITUZone = Convert.ToInt32(field_value);
                    }
                }
            }


            // Continent
            // CQ zone
            if (orig.Continent == ContinentType.Unknown && orig.CQZone != 0)
            {
                field_value = this.GetExtrapolatedValue(this.Continents, "CQZones", orig.CQZone.ToString());
                if (field_value != null)
                {
                    // Enum.Parse throws ArgumentException if Value names no ContinentType.
                    orig.Continent = (ContinentType)Enum.Parse(typeof(ContinentType), field_value.ToUpper());
                }
            }

            // ITU zone
            if (orig.Continent == ContinentType.Unknown && orig.ITUZone != 0)
            {
                field_value = this.GetExtrapolatedValue(this.Continents, "ITUZones", orig.ITUZone.ToString());
                if (field_value != null)
                {
                    orig.Continent = (ContinentType)Enum.Parse(typeof(ContinentType), field_value.ToUpper());
                }
            }
        }

        /// <summary>
        /// Any failure is caught: a missing resource, a null stream or XML that does not
        /// deserialize. Each yields an empty instance with null tables, so callers get no
        /// derivation rather than an error.
        /// </summary>
        internal static ExtrapolationData ExtrapolationDataFactory()
        {
            try
            {
                String xmlString;

                // Load from embedded resource file.  Note that this file may be used by an extended class, so we need
                // to determine the context dynamically to locate the right file.

                Assembly thisExe = System.Reflection.Assembly.GetExecutingAssembly();
                // FullName has the form "Name, Version=…, Culture=…", so the text before the first
                // comma is the simple assembly name used as the resource prefix.
                string assemblyName = thisExe.FullName.Substring(0, thisExe.FullName.IndexOf(","));
                // GetManifestResourceStream returns null when no resource has this name, and the
                // StreamReader constructor then throws, landing in the catch.
                System.IO.Stream file = thisExe.GetManifestResourceStream(assemblyName + ".ExtrapolationData.xml");
                using (System.IO.StreamReader sr = new StreamReader(file))
                {
                    xmlString = sr.ReadToEnd();
                }

                System.IO.TextReader reader = new StringReader(xmlString);
                XmlSerializer parser = new XmlSerializer(typeof(ExtrapolationData));
                return ((ExtrapolationData)parser.Deserialize(reader));
            }
            catch (Exception)
            {
                LogFile.CallbackMessage(LogLevelType.Warning, "Extrapolation file ExtrapolationData.xml not found.");
                return (new ExtrapolationData());
            }
        }
    }
}
