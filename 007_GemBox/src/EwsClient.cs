/*
 * Sends serialized SOAP requests to one endpoint with HttpWebRequest and returns the response text
 * wrapped in an XmlQueryReader. SendRequest adds impersonation headers when an SMTP address is
 * set, writes the body, then hands a successful response to ProcessResponse. ProcessResponse
 * checks the status, reads the text and lets ProcessNamespaceResponse throw on a bad envelope or a
 * fault. Transport failures become InvalidOperationException, and each step can be traced through
 * the optional writer factory.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using GemBox.Email.Exchange.Soap;
using GemBox.Soap;

internal sealed class EwsClient
{
    private readonly string _uri;
    private readonly ICredentials _credentials;
    private Func<TextWriter>? _textWriter;
    /// <summary>
    /// A null or empty address leaves requests without impersonation headers.
    /// </summary>
    private string? _impersonatedUserSmtpAddress;

    public EwsClient(string uri, ICredentials credentials)
    {
        _uri = uri;
        _credentials = credentials;
    }

    public Func<TextWriter>? TraceWriterFactory
    { 
	    get => _textWriter;
	    set => _textWriter = value;
    }

    /// <summary>
    /// Calls the factory on every access, so each trace line may go to a fresh writer. It returns null,
    /// so the trace line is skipped, while no factory is set.
    /// </summary>
    private TextWriter? TextWriter => TraceWriterFactory?.Invoke();

    public void SetImpersonatedUser(string smtpAddress)
    {
	    _impersonatedUserSmtpAddress = smtpAddress;
    }

    public XmlQueryReader SendRequest(EwsRequest request)
    {
        var httpWebRequest = WebRequest.Create(_uri);
        httpWebRequest.Method = StringPool.GetString(-1530269374);
        httpWebRequest.ContentType = StringPool.GetString(-1530315806);
        httpWebRequest.Credentials = _credentials;
        EncodedCredential? icr;

        if (!string.IsNullOrEmpty(_impersonatedUserSmtpAddress))
        {
	        httpWebRequest.Headers.Add(StringPool.GetString(-1530346871), _impersonatedUserSmtpAddress);

	        // The SOAP-level impersonation is set only when der() yields an EwsSoapHeader;
	        // otherwise only the HTTP header carries the address.
	        if (request.der() is EwsSoapHeader ewsSoapHeader)
	        {
		        ewsSoapHeader.ExchangeImpersonation = new ExchangeImpersonation
		        {
			        ConnectingSID = new ConnectingSID
			        {
				        SmtpAddress = (RawTextElement)_impersonatedUserSmtpAddress
			        }
		        };
	        }

	        // Only an EncodedCredential result adds the extra header with its Password() value;
	        // other credential types add nothing.
	        icr = _credentials.GetCredential(new Uri(_uri), StringPool.GetString(-1530307681)) as EncodedCredential;
	        
	        if (icr is not null)
		        httpWebRequest.Headers.Add(StringPool.GetString(-1530321963), icr.Password());
        }

        // Disposing the writer closes the request stream, which HttpWebRequest requires before
        // GetResponse is called.
        using (var textWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
        {
	        // The request is serialized once, and the same text is reused for the trace and the
	        // body.
	        var xmlText = SoapXmlSerializer.Serialize(request);
	        TextWriter?.WriteLine(StringPool.GetString(-1530346857));
	        TextWriter?.WriteLine(xmlText);
	        TextWriter?.Flush();
	        textWriter.Write(xmlText);
        }

        try
        {
	        var httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
	        return ProcessResponse(httpWebResponse);
        }
        catch (WebException wex)
        {
	        TextWriter?.WriteLine(StringPool.GetString(-1530322730));
	        TextWriter?.WriteLine(wex.Message);
	        TextWriter?.Flush();

	        // Response is null when no HTTP response arrived, such as on a connection failure. The
	        // error body is only traced, never parsed.
	        using (var responseStream = wex.Response?.GetResponseStream())
	        {
		        TextWriter?.WriteLine(StringPool.GetString(-1530322717));

		        if (responseStream is not null)
			        TextWriter?.WriteLine(ReadXml(responseStream));
	        }

	        // A 401 gets its own message; every other failure keeps the WebException as the inner
	        // exception.
	        if (wex.Response is HttpWebResponse { StatusCode: HttpStatusCode.Unauthorized })
		        throw new InvalidOperationException(StringPool.GetString(-1530322855));

	        throw new InvalidOperationException(wex.Message, wex);
        }
    }

    private XmlQueryReader ProcessResponse(HttpWebResponse response)
    {
	    TextWriter?.WriteLine(StringPool.GetString(-1530346845));
	    TextWriter?.WriteLine(StringPool.GetString(-1530322893) + response.StatusCode);
	    
	    // Only 200 through 299 are accepted: for example, 204 passes and 302 throws.
	    if ((int)response.StatusCode < 200 || (int)response.StatusCode >= 300)
	    {
		    throw new InvalidOperationException(
			    StringPool.GetString(-1530322813) + response.StatusDescription);
	    }

	    using var responseStream = response.GetResponseStream();
        
        var xml = ReadXml(responseStream);
        TextWriter?.WriteLine(StringPool.GetString(-1530322717));
        TextWriter?.WriteLine(xml);
        TextWriter?.Flush();

        ProcessNamespaceResponse(xml);

        return new XmlQueryReader(xml);
    }

    private static void ProcessNamespaceResponse(string xml)
    {
        using var reader = XmlReader.Create(new MemoryStream(Encoding.UTF8.GetBytes(xml!)));
        var env = XElement.Load(reader);
        
        if (env.Name.LocalName != StringPool.GetString(-1530346801))
        {
            throw new InvalidOperationException(StringPool.GetString(-1530346786) + env.Name.LocalName);
        }
        
        var body = GetElementByLocalName(env, StringPool.GetString(-1530346765)) ?? throw new InvalidOperationException(StringPool.GetString(-1530346746));
        // Descends through the first child three times below the body. Names are compared by local
        // name only.
        var faultElem = body.Elements().FirstOrDefault()?.Elements().FirstOrDefault()?.Elements().FirstOrDefault();

        // First throws when the third-level element has no attribute of that name. A missing level
        // makes faultElem null and skips the check.
        if (faultElem?.Attributes().First(x => x.Name.LocalName == StringPool.GetString(-1530346883)).Value == StringPool.GetString(-1530346689))
        {
            var msgElem = GetElementByLocalName(faultElem, StringPool.GetString(-1530346701));
            
            if (msgElem is not null)
                throw new InvalidOperationException(StringPool.GetString(-1530346659) + msgElem.Value);
            
            // Without a message element, the whole response text goes into the exception.
            throw new InvalidOperationException(StringPool.GetString(-1530346659) + xml);
        }
    }
    
    /// <summary>
    /// Searches direct children only and returns the first match, ignoring namespaces.
    /// </summary>
    private static XElement? GetElementByLocalName(XElement parent, string localName)
    {
        foreach (var element in parent.Elements())
        {
            if (element.Name.LocalName == localName)
                return element;
        }

        return null;
    }
    
    private static string ReadXml(Stream stream)
    {
        // The StreamReader disposes the stream it reads.
        using var reader = new StreamReader(stream, Encoding.UTF8);

        return reader.ReadToEnd();
    }
}
