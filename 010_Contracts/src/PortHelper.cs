/*
 * Scans ports upward from a fixed start and returns the first one the opener reports as opened.
 */
using System;

namespace Contracts
{
    public static class PortHelper
    {
        private const int StartPort = 49215;

        public static bool FindAndOpenPort(Func<int, bool> opener, out int opened_port)
        {
            // Ports 49215 through 65534 are tried; 65535 is not.
            for (int i = StartPort; i < 65535; ++i)
            {
                try
                {
                    // An exception from the opener counts as a failure, so the scan moves to the
                    // next port.
                    if (opener(i))
                    {
                        opened_port = i;
                        return true;
                    }
                }
                catch {}
            }

            // Zero with false means no port in the range opened.
            opened_port = 0;
            return false;
        }
    }
}
