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
internal sealed class EwsRequest
{
    private SoapBody m_body;

    private SoapHeader m_header;

    private readonly IDictionary<string, string> m_namespaceUriToPrefixMap = new System.Collections.Generic.Dictionary<string, string>();

    public EwsRequest()
    {
    }

    public SoapBody GetBody()
    {
        return m_body;
    }

    public void SetBody(SoapBody value)
    {
        m_body = value;
    }

    public SoapHeader GetHeader()
    {
        return m_header;
    }

    public void SetHeader(SoapHeader value)
    {
        m_header = value;
    }

    /// <summary>
    /// This returns the live map from namespace URI to prefix, so callers add entries to it
    /// directly.
    /// </summary>
    public IDictionary<string, string> GetNamespaces()
    {
        return m_namespaceUriToPrefixMap;
    }
}
