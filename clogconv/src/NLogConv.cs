/*
 * Runs one command-line conversion. It reports license or demo status and validates the options.
 * It then opens the log named by the first argument as the source and the second as the
 * destination, and sends both logs' messages to one shared printer. The source is parsed, cut to
 * ten QSOs in demo mode, copied into the destination and serialized, and the timing is printed.
 * Any exception ends the run with only its message shown.
 */
using System;
using System.Collections;

/// <summary>
/// WriteMessage prints these names as they are, through ToString.
/// </summary>
public enum LogLevelType
{
    Error,
    Info,
    Warning
}

/// <summary>
/// Callback shape the log files use to report. WriteMessage is the instance handed to both files.
/// </summary>
public delegate void LogMessage(LogLevelType level, string Message);

namespace LogConv
{
	class NLogConv
	{
        /// <summary>
        /// Every message text printed so far in this run. Matching is by text only, so the level
        /// plays no part.
        /// </summary>
        static ArrayList messageList = new ArrayList();
        /// <summary>
        /// Prints each message once per run, and drops any repeat of earlier text even at another
        /// level. For example, the same warning raised for 200 QSOs prints a single line, tagged
        /// with the level of its first appearance.
        /// </summary>
        private static void WriteMessage(LogLevelType level, string message)
        {
            if (!messageList.Contains(message))
            {
                messageList.Add(message);
                Console.WriteLine(level.ToString() + " : " + message);
            }
        }

		[STAThread]
		static void Main(string[] args)
		{
            try
            {
                
                Console.WriteLine("Amateur Radio Log File Conversion v2.17\n\r(c) 2018 by TALNORIA\n\r");

                // Check to see if the license file is valid or not
                LogFile.DemoMode = LicenseFile.IsDemoMode();
                if (LogFile.DemoMode)
                    Console.WriteLine("Demo mode.  Only first 10 QSO's of log will be processed.\n\r");
                else
                    Console.WriteLine("Licensed to " + LicenseFile.Callsign + "\n\r");

                // A false result ends the run before either file is opened, so args[0] and args[1]
                // are only read once the options pass.
                if (ProgramOptions.ParseCommandLine(args) == false)
                    return;

                LogFile sourceFile, destinationFile;
                
                DateTime startTime = DateTime.Now;

                sourceFile = LogFile.GetLogFile(args[0], true);
                destinationFile = LogFile.GetLogFile(args[1], false);

                // EQF sources get a notice about the file type. It goes through WriteMessage, so
                // it prints only once.
                if (sourceFile is EqfFile) WriteMessage(LogLevelType.Info, EqfFile.FileTypeWarning(args[0]));
                sourceFile.SetLogCallback(new LogMessage(WriteMessage));
                destinationFile.SetLogCallback(new LogMessage(WriteMessage));

                // The command-line contest replaces the source's own contest, and is set before
                // parsing begins.
                if (ProgramOptions.ContestOverride != ContestType.Unknown)
                    sourceFile.Contest = ProgramOptions.ContestOverride;

                // Parse them.
                sourceFile.parseLogFile(ProgramOptions.Extrapolate);

                // If in demo mode, then only use the first 10 QSO's of the file
                if ((LogFile.DemoMode) && (sourceFile.qsos.Count > 10))
                    sourceFile.qsos.RemoveRange(10, sourceFile.qsos.Count-10);

                if (ProgramOptions.VerboseOutput)
                {
                    Console.WriteLine("Read  " + sourceFile.qsos.Count.ToString() + " QSOs from " + args[0]);
                }

                // Serialize them.
                destinationFile.CopyFrom(sourceFile);
                // Runs after CopyFrom has filled the destination from the parsed source. In demo
                // mode that source has already been trimmed to ten QSOs.
                destinationFile.Serialize();

                if (ProgramOptions.VerboseOutput)
                {
                    Console.WriteLine("Wrote " + destinationFile.qsos.Count.ToString() + " QSOs from " + args[1]);
                }

                // Display elapsed time
                TimeSpan elapsedTime = DateTime.Now - startTime;
                // A conversion within the clock's resolution takes no time, and gets no rate.
                Console.WriteLine("\n\rFinished converting " + sourceFile.qsos.Count + " QSO's in " + elapsedTime.TotalSeconds + " seconds. (" +
                    (elapsedTime.TotalSeconds > 0 ? (int)(sourceFile.qsos.Count/elapsedTime.TotalSeconds) : 0) + " per second)");
            }

            catch (System.Exception Ex)
            {
                // A failure in options, parsing or writing ends up here. Only the message is
                // printed, with no stack trace.
                System.Console.WriteLine(Ex.Message);
            }
        }
    }
}
