// Stand-in for the maker's licence check, which ships apart from the program.
// It always answers demo mode and names no licensee: nothing here can make it answer otherwise.
namespace LogConv
{
    internal static class LicenseFile
    {
        public static string Callsign { get { return null; } }

        public static bool IsDemoMode()
        {
            return true;
        }
    }
}
