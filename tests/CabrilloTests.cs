/*
 * Each test writes a log into a fresh Clogconv folder, runs the built converter once or twice and
 * checks the text it produced. Writing tests start from ADIF made by Logs.Adif, and reading tests
 * start from literal Cabrillo text. The round trips read the written Cabrillo back into ADIF, so
 * the Cabrillo writer and reader are checked against each other.
 */
using System.IO;
using Xunit;

namespace LogConv.Tests
{
    /// <summary>
    /// Writing and reading Cabrillo through clogconv, and the rules of the contest table it rests on.
    /// </summary>
    public class CabrilloTests
    {
        [Fact]
        public void WritesCabrillo()
        {
            using var clogconv = new Clogconv();
            // The header's call and my_cq_zone become the log's callsign and our sent zone. The
            // pattern 1{0} is expected to come out as 11 on the W2XYZ line.
            clogconv.Write("log.adi", Logs.Adif(3, "<call:6>N0CALL <my_cq_zone:1>4 ",
                "freq", "14.025", "mode", "CW", "rst_sent", "599", "rst_rcvd", "599", "cqz", "1{0}", "contest_id", "CQ-WW-CW"));

            clogconv.Run("log.adi", "log.cbr");

            string[] lines = File.ReadAllLines(clogconv.PathOf("log.cbr"));
            // Only the first and last lines are checked by position; the other header lines only
            // need to be present.
            Assert.Equal("START-OF-LOG: 3.0", lines[0]);
            Assert.Contains("CONTEST: CQ-WW-CW", lines);
            Assert.Contains("CALLSIGN: N0CALL", lines);
            // CATEGORY-BAND follows from the QSOs' frequency.
            Assert.Contains("CATEGORY-BAND: 20M", lines);
            // The line holds 14000 for 14.025 MHz and pads our zone 4 to 04, with every field in
            // fixed-width columns.
            Assert.Contains("QSO: 14000 CW 2026-11-28 1201 N0CALL        599 04     W2XYZ         599 11    ", lines);
            Assert.Equal("END-OF-LOG:", lines[^1]);
        }

        [Fact]
        public void ReadsCabrillo()
        {
            using var clogconv = new Clogconv();
            // The callsign is given in lower case and SOAPBOX is empty; the output still expects
            // N0CALL.
            clogconv.Write("log.cbr", "START-OF-LOG: 3.0\nCONTEST: CQ-WPX-SSB\nCALLSIGN: n0call\nCATEGORY-OPERATOR: SINGLE-OP\n" +
                "LOCATION: SCV\nSOAPBOX:\nQSO: 14250 PH 2026-03-28 1200 N0CALL 59 001 K1ABC 59 017\n" +
                "QSO:  7100 PH 2026-03-28 1301 N0CALL 59 002 DL1AA 59 123\nEND-OF-LOG:\n");

            clogconv.Run("log.cbr", "log.adi");

            string output = clogconv.ReadAdif("log.adi");
            // CQ-WPX-SSB reads back as the short contest id WPX, and LOCATION becomes arrl_sect in
            // the ADIF header.
            Assert.Contains("<call:6>N0CALL <contest_id:3>WPX", output);
            Assert.Contains("<arrl_sect:3>SCV <eoh>", output);
            // 14250 kHz becomes 14.25 MHz on 20m, PH becomes SSB, and the serials 001 and 017 lose
            // their leading zeros. On the next line, 7100 gives 7.1 on 40m.
            Assert.Contains("<call:5>K1ABC <qso_date:8>20260328 <time_on:6>120000 <band:3>20m <freq:5>14.25 <mode:3>SSB <rst_sent:2>59 <rst_rcvd:2>59 <stx:1>1 <srx:2>17", output);
            Assert.Contains("<call:5>DL1AA <qso_date:8>20260328 <time_on:6>130100 <band:3>40m <freq:3>7.1 <mode:3>SSB", output);
        }

        /// <summary>
        /// Each case pairs a Cabrillo contest name, mode part included, with the shorter id it
        /// reads back as, e.g. ARRL-VHF-JUN returns as VHFQSO.
        /// </summary>
        [Theory]
        [InlineData("CQ-WPX-SSB", "SSB", "14.250", "CONTEST: CQ-WPX-SSB", "<contest_id:3>WPX")]
        [InlineData("ARRL-VHF-JUN", "CW", "50.100", "CONTEST: ARRL-VHF-JUN", "<contest_id:6>VHFQSO")]
        [InlineData("CQ-WW-RTTY", "RTTY", "14.080", "CONTEST: CQ-WW-RTTY", "<contest_id:6>CQWWRY")]
        public void ContestNameSuffixIsWrittenAndSplitOffAgain(string contestId, string mode, string freq, string contestLine, string back)
        {
            using var clogconv = new Clogconv();
            // Every record's default date is replaced, so the round trip is also checked on the
            // date.
            clogconv.Write("log.adi", Logs.Adif(2, "<call:6>N0CALL ", "freq", freq, "mode", mode, "contest_id", contestId)
                .Replace("20261128", "20260613"));

            clogconv.Run("log.adi", "log.cbr");
            clogconv.Run("log.cbr", "back.adi");

            Assert.Contains(contestLine, File.ReadAllLines(clogconv.PathOf("log.cbr")));
            Assert.Contains(back, clogconv.ReadAdif("back.adi"));
            Assert.Contains("<call:5>W2XYZ <qso_date:8>20260613", clogconv.ReadAdif("back.adi"));
        }

        [Fact]
        public void SweepstakesStatesOurSectionAndReadsItBack()
        {
            using var clogconv = new Clogconv();
            // Our section, precedence and check sit in the header; those of each station worked
            // sit in its record. srx 7{0} is expected as 71 for W2XYZ.
            clogconv.Write("log.adi", Logs.Adif(2, "<call:6>N0CALL <arrl_sect:3>SCV <app_logconv_prec:1>A <app_logconv_check:2>99 ",
                "freq", "7.040", "mode", "CW", "srx", "7{0}", "app_logconv_prec", "B", "app_logconv_check", "72", "arrl_sect", "ENY",
                "contest_id", "ARRL-SS-CW"));

            clogconv.Run("log.adi", "log.cbr");
            clogconv.Run("log.cbr", "back.adi");

            string[] lines = File.ReadAllLines(clogconv.PathOf("log.cbr"));
            Assert.Contains("LOCATION: SCV", lines);
            // Our serial, precedence, check and section come first, then the worked station's;
            // 7.040 MHz is given as 7000.
            Assert.Contains("QSO:  7000 CW 2026-11-28 1201 N0CALL           2 A 99 SCV W2XYZ           71 B 72 ENY", lines);
            string back = clogconv.ReadAdif("back.adi");
            // On reading back, LOCATION returns to the header's arrl_sect, and each exchange part
            // returns to its own ADIF field.
            Assert.Contains("<arrl_sect:3>SCV <eoh>", back);
            Assert.Contains("<srx:2>71 <app_logconv_prec:1>B <app_logconv_check:2>72 <arrl_sect:3>ENY", back);
        }

        [Fact]
        public void QsoLineIsReadByTokensOrElseByItsColumns()
        {
            using var clogconv = new Clogconv();
            // The name MARY ANN holds a space, so splitting the first line at blanks gives one
            // token too many, and it must be read by columns. The second line's fields don't line
            // up with those columns and read right only as tokens.
            clogconv.Write("log.cbr", "START-OF-LOG: 3.0\nCONTEST: NAQP-CW\nCALLSIGN: N0CALL\n" +
                "QSO: 14025 CW 2026-01-17 1800 N0CALL        JOE        CA  K1ABC         MARY ANN   CT \n" +
                "QSO: 7025 CW 2026-01-17 1805 N0CALL JOE CA W2XYZ BOB NY\nEND-OF-LOG:\n");

            clogconv.Run("log.cbr", "log.adi");

            string output = clogconv.ReadAdif("log.adi");
            Assert.Contains("<call:5>K1ABC <qso_date:8>20260117 <time_on:6>180000 <band:3>20m <freq:6>14.025 <mode:2>CW <state:2>CT <name:8>MARY ANN", output);
            Assert.Contains("<call:5>W2XYZ <qso_date:8>20260117 <time_on:6>180500 <band:3>40m <freq:5>7.025 <mode:2>CW <state:2>NY <name:3>BOB", output);
        }

        [Fact]
        public void ContestWithoutAnEntryIsRefused()
        {
            using var clogconv = new Clogconv();
            clogconv.Write("log.adi", Logs.Adif(2, "<call:6>N0CALL ", "freq", "28.050", "mode", "CW", "contest_id", "1010"));

            // Contest id 1010 is read as TEN_TEN, which has no Cabrillo name, so the run is
            // refused and no output file is left.
            Assert.Contains("Contest TEN_TEN not supported by Cabrillo.", clogconv.Run("log.adi", "log.cbr"));
            Assert.False(File.Exists(clogconv.PathOf("log.cbr")));
        }
    }
}
