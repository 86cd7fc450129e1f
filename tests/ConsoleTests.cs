/*
 * Each test runs the built clogconv through Clogconv on logs made by Logs or written inline, then
 * checks the messages and the ADIF written. ReadAdif folds line breaks, so fields and records can
 * be matched as one string. The tests cover reading ADIF, CT .bin, TR Log .dat and EQF .log input,
 * refusing outputs, options and contests it cannot handle, and the options that change QSOs. Count
 * tallies fixed strings, so most checks pin exactly how many records or fields an output holds.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace LogConv.Tests
{
    /// <summary>
    /// What clogconv does with each kind of log and option, run as a user runs it.
    /// </summary>
    public class ConsoleTests
    {
        /// <summary>
        /// Regex.Escape makes the part match literally, so a tag such as &lt;eor&gt; counts as
        /// text. Matches don't overlap, e.g. "aa" counts once in "aaa".
        /// </summary>
        static int Count(string text, string part) => Regex.Matches(text, Regex.Escape(part)).Count;

        [Fact]
        public void ReadsAnotherLoggersAdifAndItsOwnOutputBack()
        {
            using var clogconv = new Clogconv();
            clogconv.Write("other.adi", Logs.Adif(3, "", "freq", "14.025", "mode", "CW", "contest_id", "CQ-WW-CW"));

            // Reading the program's own output again must give the same contest id, three records
            // and a 20m band for each, derived from 14.025.
            clogconv.Run("other.adi", "own.adi");
            clogconv.Run("own.adi", "again.adi");

            foreach (string output in new[] { clogconv.ReadAdif("own.adi"), clogconv.ReadAdif("again.adi") })
            {
                Assert.Contains("<contest_id:4>CQWW", output);
                Assert.Equal(3, Count(output, "<eor>"));
                Assert.Contains("<call:5>DL1AA", output);
                Assert.Equal(3, Count(output, "<band:3>20m"));
            }
        }

        [Theory]
        [InlineData(9, 40)]
        [InlineData(10, 55)]
        public void ReadsCtBinLogsAndIgnoresAPartialLastRecord(int version, int tail)
        {
            using var clogconv = new Clogconv();
            // tail adds bytes past the last whole record; each version is tried with a different
            // tail length.
            clogconv.Write("log.bin", Logs.Ct(version, 3, tail));

            Assert.Contains("Extra characters found at the end of the file have been ignored.", clogconv.Run("log.bin", "log.adi"));

            string output = clogconv.ReadAdif("log.adi");
            Assert.Contains("<contest_id:4>CQWW", output);
            Assert.Contains("<call:5>DL1AA <qso_date:8>20261128 <time_on:6>120200 <band:3>20m", output);
            Assert.Contains("<cqz:2>16", output);
            // Each of the three QSOs carries CW and 599 both ways, and the tail adds no fourth
            // record.
            Assert.Equal(3, Count(output, "<mode:2>CW <rst_sent:3>599 <rst_rcvd:3>599"));
            Assert.Equal(3, Count(output, "<eor>"));
        }

        [Theory]
        [InlineData(2, "12___", "<srx:2>12")]   // CQ WPX: a serial padded with underscores
        [InlineData(13, "1A", "<qth:2>1A")]     // IARU: an exchange that is no zone
        [InlineData(13, "_____", "<rst_rcvd:3>599 <eor>")]   // IARU: an exchange that is only padding
        public void ReadsACtExchangeThatIsNoPlainNumber(byte contest, string exchange, string expected)
        {
            using var clogconv = new Clogconv();
            // Both QSOs get the same exchange text, and the expected string shows where it lands.
            // In the padding-only case, the record ends right after rst_rcvd with no exchange
            // field.
            clogconv.Write("log.bin", Logs.Ct(9, 2, 0, contest, exchange));

            clogconv.Run("log.bin", "log.adi");

            string output = clogconv.ReadAdif("log.adi");
            Assert.Equal(2, Count(output, "<eor>"));
            Assert.Contains("<call:5>K1ABC <qso_date:8>20261128 <time_on:6>120000 <band:3>20m <mode:2>CW <rst_sent:3>599 <rst_rcvd:3>599 ", output);
            Assert.Contains(expected, output);
        }

        [Fact]
        public void ConvertsALogWithNoQsos()
        {
            using var clogconv = new Clogconv();
            clogconv.Write("log.bin", Logs.Ct(9, 0, 0));

            Assert.Contains("Finished converting 0 QSO's", clogconv.Run("log.bin", "log.adi"));
            // With no QSOs only the header is written. EndsWith proves nothing follows <eoh>; the
            // trailing space is the final line break folded by ReadAdif.
            Assert.EndsWith("<contest_id:4>CQWW <app_logconv_category_power:4>High <my_cq_zone:1>4 <eoh> ", clogconv.ReadAdif("log.adi"));
        }

        [Fact]
        public void ReadsTrLogDat()
        {
            using var clogconv = new Clogconv();
            // DatFile turns the dd-Mon-yy date into yyyyMMdd, counting a two-digit year under 50
            // as 20yy, and turns 23:59 into 235900.
            clogconv.Write("log.dat", Logs.Dat(
                Logs.DatLine("40", "CW", "28-Nov-26", "23:59", 1, "K1ABC", "CT"),
                Logs.DatLine("20", "SSB", "29-Nov-26", "00:01", 2, "W2XYZ", "NY")));

            clogconv.Run("log.dat", "log.adi");

            string output = clogconv.ReadAdif("log.adi");
            Assert.Contains("<call:5>K1ABC <qso_date:8>20261128 <time_on:6>235900 <band:3>40m <mode:2>CW <rst_sent:3>599 <rst_rcvd:3>599 <srx_string:2>CT", output);
            Assert.Contains("<call:5>W2XYZ <qso_date:8>20261129 <time_on:6>000100 <band:3>20m <mode:3>SSB", output);
            // DatFile names no contest, so without -c the exchange CT stays srx_string and no
            // contest_id is written.
            Assert.DoesNotContain("contest_id", output);
        }

        [Fact]
        public void ReadsLogEqf()
        {
            using var clogconv = new Clogconv();
            clogconv.Write("log.log", Logs.Eqf(3, "CQ WW DX Contest - CW"));

            string messages = clogconv.Run("log.log", "log.adi");

            // The .log extension alone leads to EQF reading, which the run reports.
            Assert.Contains("assumed to be a Log EQF file", messages);
            string output = clogconv.ReadAdif("log.adi");
            Assert.Contains("<contest_id:4>CQWW", output);
            // EQF gives both a time on and a time off for each QSO.
            Assert.Contains("<call:5>W2XYZ <qso_date:8>20261128 <time_on:6>120100 <time_off:6>120130 <band:3>20m <freq:6>14.025", output);
            Assert.Contains("<cqz:2>15", output);
            Assert.Equal(3, Count(output, "<mode:2>CW <rst_sent:3>599 <rst_rcvd:3>599"));
        }

        [Fact]
        public void LogEqfLineThatCannotBeReadStopsTheConversion()
        {
            using var clogconv = new Clogconv();
            string[] lines = Logs.Eqf(3, "CQ WW DX Contest - CW").Split('\n');
            // Two characters at offset 195 of the second line become XX; the expected message
            // shows those columns hold the mode.
            lines[1] = lines[1].Substring(0, 195) + "XX" + lines[1].Substring(197);
            clogconv.Write("log.log", string.Join("\n", lines));

            Assert.Contains("Invalid mode identifier encountered: XX", clogconv.Run("log.log", "log.adi"));
            // One unreadable line ends the whole run, and no partial ADIF file is left behind.
            Assert.False(System.IO.File.Exists(clogconv.PathOf("log.adi")));
        }

        [Theory]
        [InlineData("out.bin", "Output to CT .bin files not supported.")]
        [InlineData("out.dat", "Output to TR Log .dat files not supported.")]
        [InlineData("out.log", "Output to EQF files not supported.")]
        [InlineData("out.txt", "Unknown log type.")]
        public void RefusesOutputItCannotWrite(string outputName, string message)
        {
            using var clogconv = new Clogconv();
            clogconv.Write("log.adi", Logs.Adif(2, ""));

            // The output name's extension decides the kind. .bin, .dat and .log can be read but
            // not written, and .txt is no known kind.
            Assert.Contains(message, clogconv.Run("log.adi", outputName));
            Assert.False(System.IO.File.Exists(clogconv.PathOf(outputName)));
        }

        [Theory]
        [InlineData("-cNA_SPRINT")]
        [InlineData("-c", "NA_SPRINT")]
        public void ContestOptionNamesTheContest(params string[] option)
        {
            using var clogconv = new Clogconv();
            clogconv.Write("log.dat", Logs.Dat(Logs.DatLine("20", "CW", "28-Nov-26", "12:00", 1, "K1ABC", "42")));

            // The contest name is accepted either joined to -c or as the next argument.
            clogconv.Run(new[] { "log.dat", "log.adi" }.Concat(option));

            string output = clogconv.ReadAdif("log.adi");
            // DatFile leaves the contest to the caller, so -c supplies it. NA_SPRINT is written as
            // SPRINT, and the exchange 42 becomes the number srx, where ReadsTrLogDat keeps its
            // exchange as srx_string.
            Assert.Contains("<contest_id:6>SPRINT", output);
            Assert.Contains("<srx:2>42", output);
        }

        [Fact]
        public void TimeIncrementSpreadsQsosOfOneMinute()
        {
            using var clogconv = new Clogconv();
            // All three QSOs share the four-digit time_on 1200, which is read as 120000.
            clogconv.Write("log.adi", Logs.Adif(3, "", "time_on", "1200"));

            clogconv.Run("log.adi", "plain.adi");
            clogconv.Run("log.adi", "spread.adi", "-timeinc");

            // Without -timeinc all three keep 120000; with it, the QSOs of one minute get seconds
            // 00, 01 and 02.
            Assert.Equal(3, Count(clogconv.ReadAdif("plain.adi"), "<time_on:6>120000"));
            string spread = clogconv.ReadAdif("spread.adi");
            Assert.Contains("<time_on:6>120000", spread);
            Assert.Contains("<time_on:6>120001", spread);
            Assert.Contains("<time_on:6>120002", spread);
        }

        [Fact]
        public void GenericSrxKeepsAnExchangeThatIsNoNumber()
        {
            using var clogconv = new Clogconv();
            clogconv.Write("log.adi", Logs.Adif(2, "", "srx", "MA"));

            // Without -srx, the non-numeric srx MA is dropped and the run suggests the option;
            // with it, MA is kept as srx_string in both records.
            string refused = clogconv.Run("log.adi", "plain.adi");
            clogconv.Run("log.adi", "srx.adi", "-srx");

            Assert.Contains("Try using the -srx option", refused);
            Assert.DoesNotContain("MA", clogconv.ReadAdif("plain.adi"));
            Assert.Equal(2, Count(clogconv.ReadAdif("srx.adi"), "<srx_string:2>MA"));
        }

        [Fact]
        public void GenericSrxKeepsAWholeSerialNumberLogWhoseExchangeIsNoNumber()
        {
            using var clogconv = new Clogconv();
            // CQ-WPX-CW expects a serial, yet with -srx the text 123A is kept as srx_string and is
            // the record's last field.
            clogconv.Write("log.adi", Logs.Adif(2, "<contest_id:9>CQ-WPX-CW ", "srx", "123A"));

            clogconv.Run("log.adi", "srx.adi", "-srx");

            Assert.Equal(2, Count(clogconv.ReadAdif("srx.adi"), "<srx_string:4>123A <eor>"));
        }

        [Fact]
        public void AdifTimeOffInTheMidnightHourIsKept()
        {
            using var clogconv = new Clogconv();
            clogconv.Write("log.adi", Logs.Adif(1, "", "time_off", "0015"));

            clogconv.Run("log.adi", "out.adi");

            // Hour 00 must not be lost: the four-digit 0015 is expected as 001500.
            Assert.Contains("<time_off:6>001500", clogconv.ReadAdif("out.adi"));
        }

        [Fact]
        public void AdifLastRecordWithoutEorIsConverted()
        {
            using var clogconv = new Clogconv();
            string log = Logs.Adif(3, "");
            // The last <eor> and everything after it are cut, so the final record runs to end of
            // file. All three records, DL1AA last, must still come out.
            clogconv.Write("log.adi", log.Substring(0, log.LastIndexOf("<eor>")));

            clogconv.Run("log.adi", "out.adi");

            string output = clogconv.ReadAdif("out.adi");
            Assert.Equal(3, Count(output, "<eor>"));
            Assert.Contains("<call:5>DL1AA <qso_date:8>20261128 <time_on:6>120200 <eor>", output);
        }

        [Fact]
        public void AdifWithoutHeaderKeepsItsFirstRecordAsAQso()
        {
            using var clogconv = new Clogconv();
            string log = Logs.Adif(2, "");
            // Everything through <eoh> and its newline, six characters, is cut, so the first
            // record opens the file.
            clogconv.Write("log.adi", log.Substring(log.IndexOf("<eoh>\n") + 6));

            clogconv.Run("log.adi", "out.adi");

            string output = clogconv.ReadAdif("out.adi");
            Assert.Equal(2, Count(output, "<eor>"));
            // The output writes its own header, and K1ABC follows it as a QSO rather than being
            // taken as header.
            Assert.Contains("<eoh> <call:5>K1ABC <qso_date:8>20261128 <time_on:6>120000 <eor>", output);
        }

        [Theory]
        [InlineData("CQ-WPX-CW", "srx_string", "", "<call:5>K1ABC")]
        [InlineData("ARRL-SS-CW", "srx_string", "ENY", "<srx_string:3>ENY")]
        [InlineData("ARRL-RTTY", "srx_string", "12A", "<qth:3>12A")]
        [InlineData("IARU-HF", "qth", "28X", "<qth:3>28X")]
        public void ExchangeThatIsNoSerialOrZoneIsKept(string contestId, string field, string value, string expected)
        {
            using var clogconv = new Clogconv();
            // Each case puts a value that is neither a serial nor a zone into the contest's
            // exchange field, and the expected text shows where it ends up. For CQ-WPX-CW with an
            // empty value, the check is only that the record survives.
            clogconv.Write("log.adi", Logs.Adif(2, "", "contest_id", contestId, field, value));

            clogconv.Run("log.adi", "out.adi");

            string output = clogconv.ReadAdif("out.adi");
            Assert.Equal(2, Count(output, "<eor>"));
            Assert.Contains(expected, output);
        }

        [Fact]
        public void ExtrapolateFillsZonesStateAndContinent()
        {
            using var clogconv = new Clogconv();
            // Each call gets one hint: a state, a section, a zone, or a qth that names no place.
            clogconv.Write("log.adi", Logs.Adif(4, "", "freq", "14.025", "mode", "CW")
                .Replace("<call:5>K1ABC ", "<call:5>K1ABC <state:2>CT ")
                .Replace("<call:5>W2XYZ ", "<call:5>W2XYZ <arrl_sect:3>SCV ")
                .Replace("<call:5>DL1AA ", "<call:5>DL1AA <cqz:2>14 ")
                .Replace("<call:5>JA1ZZ ", "<call:5>JA1ZZ <qth:7>Nowhere "));

            clogconv.Run("log.adi", "plain.adi");
            clogconv.Run("log.adi", "x.adi", "-x");

            // Without -x no continent is added.
            Assert.DoesNotContain("<cont:", clogconv.ReadAdif("plain.adi"));
            string output = clogconv.ReadAdif("x.adi");
            // With -x, state CT gives continent NA and zones 5 and 8, and section SCV first yields
            // state CA. DL1AA keeps its given zone 14 and gains only EU, while the unknown qth
            // adds nothing.
            Assert.Contains("<mode:2>CW <state:2>CT <cont:2>NA <cqz:1>5 <ituz:1>8 <eor>", output);
            Assert.Contains("<mode:2>CW <arrl_sect:3>SCV <state:2>CA <cont:2>NA <cqz:1>3 <ituz:1>6 <eor>", output);
            Assert.Contains("<mode:2>CW <cont:2>EU <cqz:2>14 <eor>", output);
            Assert.Contains("<mode:2>CW <qth:7>Nowhere <eor>", output);
        }

        [Fact]
        public void VerboseCountsTheQsos()
        {
            using var clogconv = new Clogconv();
            clogconv.Write("log.adi", Logs.Adif(3, ""));

            string output = clogconv.Run("log.adi", "out.adi", "-v");

            // Read has two spaces so that its count lines up with the one after Wrote.
            Assert.Contains("Read  3 QSOs from log.adi", output);
            Assert.Contains("Wrote 3 QSOs", output);
            // Without -v no count line is printed.
            Assert.DoesNotContain("QSOs from", clogconv.Run("log.adi", "quiet.adi"));
        }

        [Fact]
        public void ShowsUsageAndRefusesUnknownOptionsAndContests()
        {
            using var clogconv = new Clogconv();
            clogconv.Write("log.adi", Logs.Adif(2, ""));

            // No arguments, -h and /? each print usage. An argument without a dash and an unknown
            // -c name are both refused, leaving no output file.
            Assert.Contains("usage: clogconv infile outfile [options]", clogconv.Run());
            Assert.Contains("usage: clogconv infile outfile [options]", clogconv.Run("-h"));
            Assert.Contains("usage: clogconv infile outfile [options]", clogconv.Run("/?"));
            Assert.Contains("Unknown option: extra", clogconv.Run("log.adi", "out.adi", "extra"));
            Assert.Contains("Unknown contest: NOSUCH", clogconv.Run("log.adi", "out.adi", "-cNOSUCH"));
            Assert.False(System.IO.File.Exists(clogconv.PathOf("out.adi")));
        }

        [Fact]
        public void DemoModeConvertsOnlyTheFirstTenQsos()
        {
            using var clogconv = new Clogconv();
            clogconv.Write("log.adi", Logs.Adif(12, ""));

            // With LicenseFile.IsDemoMode answering true, only ten of twelve QSOs are converted;
            // SM5CC is expected among them and EA3DD after them.
            string messages = clogconv.Run("log.adi", "out.adi");

            Assert.Contains("Demo mode.  Only first 10 QSO's of log will be processed.", messages);
            string output = clogconv.ReadAdif("out.adi");
            Assert.Equal(10, Count(output, "<eor>"));
            Assert.Contains("<call:5>SM5CC", output);
            Assert.DoesNotContain("EA3DD", output);
        }
    }
}
