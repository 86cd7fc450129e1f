/*
 * Tests the parsing and normalizing rules on the core classes, building each input with the Logs
 * helpers and, where a file is needed, writing it to a temporary path and parsing it there. The
 * constructor points the static log callback at this instance's messages list, so tests can check
 * what a parse reported. The shared collection keeps these tests from running alongside others
 * that also set that static.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace LogConv.Tests
{
    /// <summary>
    /// The rules the conversions rest on, tried on the core's own classes. LogFile keeps its message
    /// callback in a static field, so these tests run one at a time.
    /// </summary>
    [Collection("LogFile statics")]
    public class RuleTests
    {
        /// <summary>
        /// Filled only through the callback set below; xUnit builds a new instance per test, so
        /// each test starts with an empty list.
        /// </summary>
        readonly List<string> messages = new List<string>();

        public RuleTests()
        {
            // This must run before any parse so that warnings such as the Check message below
            // reach this test's list rather than an earlier instance's.
            LogFile.logCallBack = (level, message) => messages.Add(message);
        }

        /// <summary>
        /// Adds the given layout to the inherited column list, so parseQSO cuts lines at exactly
        /// these offsets and widths.
        /// </summary>
        class Columns : FixedWidthLogFile
        {
            public Columns(params ColumnType[] layout)
            {
                columns.AddRange(layout);
            }
        }

        [Fact]
        public void FixedWidthColumnsAreCutTrimmedAndStoredByTheirFieldOrName()
        {
            // Traced on the line below: CALL at 20..27 is " K1ABC  ", trimmed to K1ABC; CQZone at
            // 28..30 is " 05", read as 5; the Unknown-typed columns are stored by their names;
            // COMMENT at 50 runs past the line's end and still yields "short".
            var log = new Columns(
                new ColumnType(FieldNameType.Date, "DATE", 0, 8),
                new ColumnType(FieldNameType.TimeOn, "ON", 8, 6),
                new ColumnType(FieldNameType.TimeOff, "OFF", 14, 6),
                new ColumnType(FieldNameType.Callsign, "CALL", 20, 8),
                new ColumnType(FieldNameType.Unknown, "CQZone", 28, 3),
                new ColumnType(FieldNameType.Unknown, "MyCallsign", 31, 8),
                new ColumnType(FieldNameType.Mode, "MODE", 39, 4),
                new ColumnType(FieldNameType.State, "STATE", 43, 4),
                new ColumnType(FieldNameType.Check, "CK", 47, 3),
                new ColumnType(FieldNameType.Comment, "COMMENT", 50, 20));

            // The CK column holds " xx", which is not a number, so Check stays 0 and a message
            // naming the field and the trimmed value is logged.
            QSO qso = log.parseQSO("20261128235930235959 K1ABC   05 N0CALL cw  Ohio xx  short");

            Assert.Equal(new DateTime(2026, 11, 28, 23, 59, 30), qso.timeOn);
            Assert.Equal(new DateTime(2026, 11, 28, 23, 59, 59), qso.timeOff);
            Assert.Equal("K1ABC", qso.Callsign);
            Assert.Equal(5, qso.CQZone);
            Assert.Equal(ModeType.CW, qso.Mode);
            Assert.Equal("Ohio", qso.State);
            Assert.Equal(0, qso.Check);
            Assert.Contains("Unknown value for the field CK - xx", messages);
            Assert.Equal("short", qso.Comment);

            // Only the date column fits, so timeOn is midnight of that day and the later columns
            // leave their fields unset.
            qso = log.parseQSO("20261128");
            Assert.Equal(new DateTime(2026, 11, 28), qso.timeOn);
            Assert.Null(qso.Callsign);
        }

        [Fact]
        public void TrLogDatesTimesAndBandsAreRead()
        {
            string path = Path.GetTempFileName();
            // The note line is long enough to pass the length test but is not a QSO, and the count
            // of two below proves it was skipped. Two-digit years 49 and 50 fall on opposite sides
            // of the century split, giving 2049 and 1950.
            File.WriteAllText(path, Logs.Dat(
                Logs.DatLine("160", "CW", "01-Jan-49", "00:00", 1, "K1ABC", "CT"),
                Logs.DatLine(" 10", "SSB", "31-dec-50", "23:59", 2, "W2XYZ", ""),
                "  just a note line that is long enough to pass the length test"));
            var log = new DatFile(path);

            log.parseFile();
            File.Delete(path);

            Assert.Equal(2, log.qsos.Count);
            var first = (QSO)log.qsos[0];
            var second = (QSO)log.qsos[1];
            Assert.Equal(new DateTime(2049, 1, 1, 0, 0, 0), first.timeOn);
            Assert.Equal(BandType.Band160M, first.Band);
            Assert.Equal(1, first.QsoNum);
            Assert.Equal(new DateTime(1950, 12, 31, 23, 59, 0), second.timeOn);
            Assert.Equal(BandType.Band10M, second.Band);
            Assert.Equal(ModeType.SSB, second.Mode);
            // The second line's exchange is empty, so no received information is stored.
            Assert.Null(second.ContestInformationReceived);
            Assert.Equal(ContestType.Unknown, log.Contest);
        }

        [Fact]
        public void TrLogBandThatIsNoBandStopsTheRead()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, Logs.Dat(Logs.DatLine("  7", "CW", "01-Jan-26", "00:00", 1, "K1ABC", "CT")));
            var log = new DatFile(path);

            // A band column holding "  7" is reported with its trimmed text, and the whole parse
            // stops with a plain Exception instead of skipping the line.
            Exception error = Assert.Throws<Exception>(() => log.parseFile());
            Assert.Equal("Invalid band identifier encountered: 7", error.Message);
        }

        [Theory]
        [InlineData("7.025", BandType.BandUnknown, BandType.Band40M)]
        [InlineData("144.2", BandType.BandUnknown, BandType.Band2M)]
        [InlineData("7.025", BandType.Band20M, BandType.Band20M)]
        [InlineData(null, BandType.BandUnknown, BandType.BandUnknown)]
        public void NormalizeTakesTheBandFromTheFrequencyOnlyWhenNoneIsGiven(string freq, BandType given, BandType expected)
        {
            // The band is set from Freq only when it is BandUnknown: "7.025" gives 40 m, a given
            // 20 m stays, and a null Freq leaves the band unknown.
            var log = new LogFile();
            var qso = new QSO { Freq = freq, Band = given };

            qso.normalize(ContestType.Unknown, LogFile.contestRules, log);

            Assert.Equal(expected, qso.Band);
        }

        [Theory]
        [InlineData(ContestType.ARRL_SS, "Connecticut", "CT", null)]
        [InlineData(ContestType.ARRL_SS, "santa clara valley", "SCV", null)]
        [InlineData(ContestType.ARRL_SS, "Atlantis", null, "Atlantis")]
        [InlineData(ContestType.NA_QP, "Connecticut", "CT", null)]
        [InlineData(ContestType.NA_QP, "New York", "NY", null)]
        [InlineData(ContestType.NA_QP, "Atlantis", null, "Atlantis")]
        public void NormalizeTurnsASpelledOutSectionOrStateIntoItsCode(ContestType contest, string qth, string code, string qthLeft)
        {
            // For ARRL_SS the spelled-out name becomes ArrlSection; for NA_QP it becomes State.
            // Matching ignores case, as "santa clara valley" shows, and a name with no code is
            // left in Qth.
            var log = new LogFile { Callsign = "N0CALL" };
            var qso = new QSO { Qth = qth, SerialNumberReceived = 5 };

            qso.normalize(contest, LogFile.contestRules, log);

            Assert.Equal(code, contest == ContestType.ARRL_SS ? qso.ArrlSection : qso.State?.ToString());
            Assert.Equal(qthLeft, qso.Qth);
        }

        [Fact]
        public void ExtrapolateTakesAProvinceFromTheGrid()
        {
            // The QSO's grid matches the only entry's grid list, so that entry's value becomes the
            // province.
            var data = new ExtrapolationData { States = new[] { new ExtrapolationData.EntityType { Value = "ON", Grids = "FN03" } } };
            var qso = new QSO { GridSquare = "FN03" };

            data.Extrapolate(qso);

            Assert.Equal(VEProvinceType.ON, qso.State);
        }

        [Theory]
        [InlineData("SS", ContestType.ARRL_SS)]
        [InlineData("ARRL-SS-CW", ContestType.ARRL_SS)]
        [InlineData("CQ-WW-RTTY", ContestType.CQWW_RTTY)]
        [InlineData("NO-SUCH-TEST", ContestType.Unknown)]
        public void AdifContestIdIsLogConvsOwnNameOrAStandardOne(string contestId, ContestType expected)
        {
            string path = Path.GetTempFileName();
            // The id has no braces, so string.Format in Adif passes it through unchanged to every
            // record.
            File.WriteAllText(path, Logs.Adif(2, "", "contest_id", contestId));
            var log = new AdiFile(path);

            log.parseFile();
            File.Delete(path);

            Assert.Equal(expected, log.Contest);
        }

        [Theory]
        [InlineData("log.adi")]
        [InlineData("log.cbr")]
        [InlineData("log.bin")]
        [InlineData("log.log")]
        public void ReadersReleaseTheirFileOnceParsed(string name)
        {
            using var folder = new Clogconv();
            if (name == "log.adi")
                folder.Write(name, Logs.Adif(2, ""));
            else if (name == "log.cbr")
                folder.Write(name, "START-OF-LOG: 3.0\nCONTEST: CQ-WW-CW\nCALLSIGN: N0CALL\n" +
                    "QSO: 14025 CW 2026-11-28 1200 N0CALL 599 05 K1ABC 599 05\nEND-OF-LOG:\n");
            else if (name == "log.bin")
                folder.Write(name, Logs.Ct(9, 2, 0));
            else
                folder.Write(name, Logs.Eqf(2, "CQ WW DX Contest - CW"));

            // The reader is chosen from the path alone, and each branch above writes its own log
            // type under its own extension.
            LogFile.GetLogFile(folder.PathOf(name), true).parseLogFile(false);

            // Opening with FileShare.None throws if any handle to the file is still open, so this
            // line fails the test unless the reader has released the file.
            using (new FileStream(folder.PathOf(name), FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
        }
    }
}
