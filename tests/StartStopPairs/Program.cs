// Starts a find and stops it at once twenty times in a row, then once more and disposes the finder
// at once, and goes on running for a second: a fault on a find's thread ends this program with a
// non-zero exit code, where the test host would outlive it.
using System.Threading;
using FindManagerWrapper;

namespace StartStopPairs
{
    internal static class Program
    {
        private static int Main()
        {
            using (FindManagerNet finder = new FindManagerNet())
            {
                for (int pair = 0; pair < 20; pair++)
                {
                    if (!finder.Start() || !finder.Stop())
                    {
                        return 1;
                    }
                }
                finder.Start();
            }
            Thread.Sleep(1000);
            return 0;
        }
    }
}
