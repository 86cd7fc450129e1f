/*
 * Keeps the command-line settings as static fields that the rest of the program reads, and fills
 * them from the argument array. ParseCommandLine treats the first two arguments as the input and
 * output file names, scans the rest for options and sets the matching flag or contest override;
 * ShowOptions prints the usage text when fewer than two arguments are given.
 */
using System;

namespace LogConv
{
    public static class ProgramOptions
    {
        /// <summary>
        /// These keep their defaults until ParseCommandLine sets them; nothing here resets them, so
        /// a second call can only turn flags on or replace the contest.
        /// </summary>
        public static bool AutoTimeIncrement = false;
        public static ContestType ContestOverride = ContestType.Unknown;
        public static bool Extrapolate = false;
        public static bool GenericSRX = false;
        public static bool VerboseOutput = false;

        public static bool ParseCommandLine(string[] args)
        {
            // We shouldn't ever get here unless Main fails its argument checks. Without both
            // file names, as with -h, /h, -? or /? alone, the options are shown.
            if (args.Length < 2)
            {
                ShowOptions();
                return false;
            }
            else
            {
                string arg = null;
                // Starts at index 2 because args[0] and args[1] are the file names; i is also
                // advanced inside the loop when -c takes the next argument.
                for (int i = 2; i < args.Length; i++)
                {
                    arg = args[i].ToLower();
                    if (arg.StartsWith("-c") || arg.StartsWith("/c"))
                    {
                        // Cuts any -c or /c prefix to two characters, so "-cCQWW" and "-c" both
                        // reach the contest case; any option starting with -c, such as "-cxyz", is
                        // handled as a contest name, which is read in full from args[i].
                        arg = arg.Substring(0, 2);
                    }
                    switch (arg)
                    {
                        case "-c":
                        case "/c":
                            {
                                // This allows the user correctly specify "-c" or "/c" and uses the next argument as
                                // the user supplied contest ID
                                // This also allows "-cTEEN_TEEN" or "/cTEEN_TEEN" to be supplied by the user too
                                string contestString;

                                if (args[i].Length > 2)
                                {
                                    contestString = args[i].Substring(2).ToUpper();
                                }
                                else
                                {
                                    // Takes the next argument as the contest and skips it.
                                    if (i + 1 == args.Length)
                                        throw new Exception("No contest given after " + args[i]);
                                    // The pre-increment moves i past the contest name so the loop
                                    // does not read it as an option, e.g. "-c cqww" sets CQWW.
                                    contestString = args[++i].ToUpper();
                                }

                                // The name is upper-cased in both forms, "-cNAME" and "-c name".
                                if (Enum.IsDefined(typeof(ContestType), contestString))
                                {
                                    // Enum.IsDefined compares names exactly, which is why the
                                    // string was upper-cased first: "-ccqww" becomes "CQWW" and is
                                    // parsed, while "-cfoo" throws with "FOO".
                                    ContestOverride = (ContestType)Enum.Parse(typeof(ContestType), contestString, true);
                                }
                                else
                                {
                                    throw new Exception("Unknown contest: " + contestString);
                                }
                                break;
                            }
                        case "-srx":
                        case "/srx":
                            GenericSRX = true;
                            break;
                        case "-timeinc":
                        case "/timeinc":
                            AutoTimeIncrement = true;
                            break;
                        case "-v":
                        case "/v":
                            VerboseOutput = true;
                            break;
                        case "-x":
                        case "/x":
                            Extrapolate = true;
                            break;
                        default:
                            // Unrecognized options that start with - or /, such as -h, are
                            // skipped; only a bare word, like a third file name, throws.
                            if (!arg.StartsWith("-") && !arg.StartsWith("/"))
                            {
                                throw new Exception("Unknown option: " + arg);
                            }
                            break;
                    }
                } // end for
            } // end if

            return true;
        } 

        /// <summary>
        /// Prints the usage text to the console; ParseCommandLine calls it when fewer than two
        /// arguments are given and then returns false.
        /// </summary>
        public static void ShowOptions()
        {
            Console.WriteLine("usage: clogconv infile outfile [options]\n\r");
            Console.WriteLine("  -c <contest> Specify the contest, overriding any specified in the input file.");
            Console.WriteLine("               See the Matrix.txt file for a list of contest abbreviations.");
            Console.WriteLine("  -h           Displays this list of options.");
            Console.WriteLine("  -v           Verbose output.  Will indicate the QSO number being converted.");
            Console.WriteLine("  -timeinc     Time Increment.  Increment any QSO's time by 1 second if it");
            Console.WriteLine("               matches the previous QSO to maintain proper the proper order in");
            Console.WriteLine("               which QSO's were made.");
            Console.WriteLine("  -x           Extrapolate.  Fill in additional fields with information deduced");
            Console.WriteLine("               from existing fields.  Mostly useful for ADIF output.");
            Console.WriteLine("\n\rFor updates, check http://www.talnoria.com/software/logconv/");
        }


    }
}
