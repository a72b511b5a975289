/*
 * Holds one certificate extension as an immutable value: its identifier string, a criticality flag
 * and the raw encoded bytes, with ToOid turning the identifier into a
 * System.Security.Cryptography.Oid.
 */
using System.Security.Cryptography;
using System.Diagnostics;

namespace GemBox.Document
{
    internal readonly struct CertificateExtension
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal readonly string oidValue;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly bool critical;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly byte[] rawData;

        internal CertificateExtension(string oid, bool isCritical, byte[] data)
        {
            oidValue = oid;
            critical = isCritical;
            rawData = data;
        }

        public bool IsCritical()
        {
            return critical;
        }

        /// <summary>
        /// Returns the stored array itself rather than a copy, so changes made by the caller alter
        /// what this value holds.
        /// </summary>
        public byte[] GetRawData()
        {
            return rawData;
        }

        public Oid ToOid()
        {
            if (oidValue == null)
            {
                return null;
            }

            // When the lookup yields null, a new Oid is built that uses the identifier string as
            // both its value and its friendly name.
            return ilj.bwlk.ccjl(oidValue) ?? new Oid(oidValue, oidValue);
        }
    }
}
