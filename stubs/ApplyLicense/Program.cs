// Stand-in for the maker's licence tool, which the License button starts and which ships apart
// from the program. No licence can be applied here: it says so and exits 0, never 1, so
// LogConv keeps its demo mode.
using System;

namespace ApplyLicense
{
    static class Program
    {
        static int Main()
        {
            Console.WriteLine("ApplyLicense stand-in: no licence can be applied here. LogConv stays in demo mode.");
            return 0;
        }
    }
}
