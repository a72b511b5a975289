using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using GemBox.Email.Mime;
using GemBox.Email.Msg.Properties;
using GemBox.Soap;
internal sealed class CertificateSigner2 : KeyParameterBase
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly X509Certificate2 mCertificate;

    internal CertificateSigner2(X509Certificate2 cert)
    {
        mCertificate = cert;
    }

    public override Byte[] Derive(Byte[] data, String algorithm, Object parameters)
    {
        Byte[] derivedData = CertificateKeyExtensions.Derive(mCertificate, data, algorithm, parameters);

        // Callers never receive null; a certificate that cannot derive this data throws instead.
        if (derivedData == null)
            throw new System.NotSupportedException(StringPool.GetString(-1530271423));

        return derivedData;
    }
}
