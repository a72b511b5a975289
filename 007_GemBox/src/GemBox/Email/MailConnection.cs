/*
 * Manages one TCP connection for mail protocol clients. Connect resolves the host, tries its IPv4
 * and IPv6 addresses in turn and reads the socket's NetworkStream through a shared
 * BufferedStreamReader; Authenticate can then wrap that same stream in an SslStream and point the
 * buffer at it. Derived clients write with SendLine and SendBytes and read lines with
 * ReceiveBytes. When the buffer reports termination, the connection disconnects itself before
 * raising its terminated handlers. While Log is set, sent lines and lines reported by the buffer
 * are traced, and Disconnect removes both subscriptions before releasing the buffer and stream.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;

namespace GemBox.Email;

// Common connection members for mail protocol clients.
internal abstract class MailConnection : IDisposable
{
    /// <summary>
    /// Bind address for IPv4 sockets when no local endpoint is set; port 0 leaves the port choice
    /// to the system.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly IPEndPoint AnyIPv4EndPoint = new IPEndPoint(IPAddress.Any, 0);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly IPEndPoint AnyIPv6EndPoint = new IPEndPoint(IPAddress.IPv6Any, 0);

    /// <summary>
    /// Kept within 0 to 65535 by SetPort.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int port;

    /// <summary>
    /// Copied to each new socket in Connect and pushed to the live stream's WriteTimeout by
    /// SetSendTimeout.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int sendTimeout;

    /// <summary>
    /// The current transport: the NetworkStream after Connect, the SslStream after Authenticate,
    /// and null once disconnected. It is written to directly, while reads go through streamBuffer.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Stream stream;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private TextWriter log;

    /// <summary>
    /// Caller-chosen bind address; null means bind to the wildcard address of the target's family.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private IPEndPoint localEndPoint;

    /// <summary>
    /// The local endpoint the socket actually got. Disconnect does not clear it, so
    /// GetLocalEndPoint keeps returning it afterwards.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private IPEndPoint connectedEndPoint;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private RemoteCertificateValidationCallback certificateValidationCallback;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private EventHandler<TerminatedEventArgs> terminated;

    /// <summary>
    /// Created anew with an 8192-byte buffer on each successful Connect and set to null by
    /// Disconnect.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private BufferedStreamReader streamBuffer;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int connectTimeout;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int readTimeout;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool connected;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool secure;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string host;

    // Constructs a new instance of the abstract connection type.
    protected MailConnection(string host, int port, RemoteCertificateValidationCallback cetificateValidationCallback)
    {
        if (string.IsNullOrEmpty(host))
            throw new ArgumentException(StringPool.GetString(-1530293606), StringPool.GetString(-1530309380));

        this.host = host;
        this.SetPort(port);
        this.SetConnectTimeout(5000);
        this.SetSendTimeout(5000);
        this.SetReadTimeout(5000);
        // A null callback falls back to one AcceptValidCertificate delegate, created on first use
        // and shared through CallbackCache by every instance.
        this.certificateValidationCallback = cetificateValidationCallback ??
            (CallbackCache.Validator ??= new RemoteCertificateValidationCallback(AcceptValidCertificate));
    }

    /// <summary>
    /// Lock-free subscribe: combines the handler with the delegate last read and installs it only
    /// if the field still holds that delegate; if another thread changed it meanwhile,
    /// CompareExchange returns the newer value and the loop retries with it.
    /// </summary>
    public void AddTerminatedHandler(EventHandler<TerminatedEventArgs> value)
    {
        EventHandler<TerminatedEventArgs> originalValue = this.terminated;

        EventHandler<TerminatedEventArgs> previousValue;
        do
        {
            previousValue = originalValue;
            EventHandler<TerminatedEventArgs> newValue = previousValue + value;
            originalValue = Interlocked.CompareExchange(ref this.terminated, newValue, previousValue);
        } while (!ReferenceEquals(originalValue, previousValue));
    }

    /// <summary>
    /// Same compare-and-swap loop as AddTerminatedHandler, removing the handler instead of adding
    /// it.
    /// </summary>
    public void RemoveTerminatedHandler(EventHandler<TerminatedEventArgs> value)
    {
        EventHandler<TerminatedEventArgs> originalValue = this.terminated;

        EventHandler<TerminatedEventArgs> previousValue;
        do
        {
            previousValue = originalValue;
            EventHandler<TerminatedEventArgs> newValue = previousValue - value;
            originalValue = Interlocked.CompareExchange(ref this.terminated, newValue, previousValue);
        } while (!ReferenceEquals(originalValue, previousValue));
    }

    // Gets connection wrapper.
    protected BufferedStreamReader GetStreamBuffer()
    {
        return this.streamBuffer;
    }

    private void SetStreamBuffer(BufferedStreamReader value)
    {
        this.streamBuffer = value;
    }

    // Gets connection timeout in milliseconds.
    public int GetConnectTimeout()
    {
        return this.connectTimeout;
    }

    // Sets connection timeout in milliseconds.
    public void SetConnectTimeout(int value)
    {
        this.connectTimeout = value;
    }

    // Gets connection reading timeout in milliseconds.
    public int GetReadTimeout()
    {
        return this.readTimeout;
    }

    // Sets connection reading timeout in milliseconds.
    public void SetReadTimeout(int value)
    {
        this.readTimeout = value;
    }

    // Gets a value whether the connection is open.
    public bool IsConnected()
    {
        return this.connected;
    }

    private void SetConnected(bool value)
    {
        this.connected = value;
    }

    // Gets a value whether the connection is secured by SSL.
    public bool IsSecure()
    {
        return this.secure;
    }

    private void SetSecure(bool value)
    {
        this.secure = value;
    }

    // Gets a host name or IP address.
    public string GetHost()
    {
        return this.host;
    }

    // Gets a port number.
    public int GetPort()
    {
        return this.port;
    }

    // Sets a port number.
    public void SetPort(int value)
    {
        if (value < 0 || value > 65535)
            throw new ArgumentOutOfRangeException(StringPool.GetString(-1530309385), StringPool.GetString(-1530309366));

        this.port = value;
    }

    // Gets a connection sending timeout in milliseconds.
    public int GetSendTimeout()
    {
        return this.sendTimeout;
    }

    // Sets a connection sending timeout in milliseconds.
    public void SetSendTimeout(int value)
    {
        // Before Connect there is no stream, so the value is only stored and reaches the socket in
        // Connect.
        if (this.stream != null)
            this.stream.WriteTimeout = value;

        this.sendTimeout = value;
    }

    // Gets a writer used for tracing.
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public TextWriter Log
    {
        get => this.log;

        set
        {
            // Without a buffer there is nothing to subscribe to yet; Connect subscribes
            // OnLineReceived later if Log is non-null then.
            if (this.GetStreamBuffer() == null)
            {
                this.log = value;
                return;
            }

            // Unsubscribing before storing the new writer, and resubscribing only for a non-null
            // one, keeps at most one OnLineReceived subscription.
            if (this.log != null)
                this.GetStreamBuffer().RemoveLineReceived(this.OnLineReceived);

            this.log = value;

            if (this.log != null)
                this.GetStreamBuffer().AddLineReceived(this.OnLineReceived);
        }
    }

    public IPEndPoint GetLocalEndPoint()
    {
        // An explicit setting wins, then the endpoint of the last connection, then the IPv4
        // wildcard.
        return this.localEndPoint ?? this.connectedEndPoint ?? AnyIPv4EndPoint;
    }

    public void SetLocalEndPoint(IPEndPoint value)
    {
        this.localEndPoint = value;
    }

    private void OnTerminated(object sender, TerminatedEventArgs e)
    {
        // Disconnecting first means handlers already see IsConnected false when they run.
        this.Disconnect();

        this.terminated?.Invoke(this, e);
    }

    private void OnLineReceived(object sender, NamedSourceEventArgs e)
    {
        this.WriteLog(e.GetSource(), e.GetName());
    }

    private void WriteLog(TransferDirection direction, string text)
    {
        // Out is marked 'C' for client and any other direction 'S', next to a UTC timestamp
        // formatted with the invariant culture.
        this.Log.WriteLine(StringPool.GetString(-1530309317),
            DateTime.UtcNow.ToString(StringPool.GetString(-1530309312), CultureInfo.InvariantCulture), direction == TransferDirection.Out ? 'C' : 'S', text);
    }

    // Checks whether the connection is open.
    protected void EnsureConnected()
    {
        if (!this.IsConnected())
            throw new InvalidOperationException(StringPool.GetString(-1530309270));
    }

    // Writes a text line with CRLF (\r\n) and flushes the stream.
    protected void SendLine(byte[] data, int offset, int count, bool drainFirst)
    {
        // The buffer's Drain is called before anything is written.
        if (drainFirst)
            this.GetStreamBuffer().Drain();

        // No extra allocations.
        if (data.Length - offset - count >= 2)
        {
            data[offset + count] = 13;
            data[offset + count + 1] = 10;
            this.stream.Write(data, offset, count + 2);
        }

        else
        {
            this.stream.Write(data, offset, count);
            this.stream.Write(MimeTokens.crlf, 0, 2);
        }

        // Only the text is logged, without the CRLF.
        if (this.Log != null)
            this.WriteLog(TransferDirection.Out, Encoding.ASCII.GetString(data, offset, count));
    }

    // Writes a text with flushing of the stream.
    protected void SendBytes(byte[] data, int offset, int count, bool drainFirst)
    {
        if (drainFirst)
            this.GetStreamBuffer().Drain();

        this.stream.Write(data, offset, count);

        if (this.Log != null)
            this.WriteLog(TransferDirection.Out, Encoding.ASCII.GetString(data, offset, count));
    }

    // Receives a text line with CRLF (\r\n) from the connection.
    protected byte[] ReceiveBytes(bool value)
    {
        // Reads up to CRLF through the shared buffer, waiting at most the read timeout; the flag
        // is passed on to ReadUntil unchanged.
        return this.GetStreamBuffer().ReadUntil(MimeTokens.crlf, value, this.GetReadTimeout());
    }

    // Opens a new connection.
    public void Connect()
    {
        if (this.IsConnected())
            throw new InvalidOperationException(StringPool.GetString(-1530309239));

        var addressList = Dns.GetHostAddresses(this.GetHost());
        // Only IPv4 and IPv6 addresses are tried, in DNS order, and the loop stops at the first
        // one that connects.
        for (var index = 0; index < addressList.Length; index++)
        {
            if (addressList[index].AddressFamily == AddressFamily.InterNetwork ||
                addressList[index].AddressFamily == AddressFamily.InterNetworkV6)
            {
                var socket = new Socket(addressList[index].AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                socket.SendTimeout = this.GetSendTimeout();

                try
                {
                    socket.Bind(this.localEndPoint ?? (addressList[index].AddressFamily == AddressFamily.InterNetworkV6 ?
                        AnyIPv6EndPoint : AnyIPv4EndPoint));

                    // The connect timeout is split over the whole address list with a floor of one
                    // second: 5000 ms over 2 addresses gives 2500 ms each, while over 10 addresses
                    // it gives 500, which is raised to 1000.
                    CommonUtilities.ConnectWithTimeout(socket, addressList[index], this.port, Math.Max(this.GetConnectTimeout() / addressList.Length, 1000));

                    // The true argument hands socket ownership to the stream, so disposing the
                    // stream closes the socket.
                    this.stream = new NetworkStream(socket, true);

                    this.SetStreamBuffer(new BufferedStreamReader(this.stream, 8192));
                    // Recorded so GetLocalEndPoint can report the address and port the system
                    // actually chose.
                    this.connectedEndPoint = (IPEndPoint)socket.LocalEndPoint;

                    this.GetStreamBuffer().AddTerminated(this.OnTerminated);
                    if (this.Log != null)
                        this.GetStreamBuffer().AddLineReceived(this.OnLineReceived);

                    this.SetConnected(true);
                }
                catch (TimeoutException)
                {
                    socket.Dispose();

                    // A timeout moves on to the next address, unless this is the last entry in the
                    // list, when the TimeoutException is rethrown.
                    if (index == addressList.Length - 1)
                    {
                        this.Disconnect();
                        throw;
                    }

                    continue;
                }
                catch
                {
                    socket.Dispose();
                    this.Disconnect();
                    throw;
                }

                break;
            }
        }
    }

    // Secures connection using SSL.
    public void Authenticate(SslProtocols protocols)
    {
        if (this.IsSecure())
            throw new InvalidOperationException(StringPool.GetString(-1530309216));

        // An unconnected instance is connected first, so Authenticate can be called on its own.
        if (!this.IsConnected())
            this.Connect();

        SslStream sslStream = null;
        try
        {
            // The false argument means disposing the SslStream also disposes the NetworkStream
            // under it.
            sslStream = new SslStream(this.stream, false, this.certificateValidationCallback);

            // None uses the overload that leaves the protocol choice to the system; otherwise the
            // given protocols are used with no client certificates and no revocation check.
            if (protocols == SslProtocols.None)
                sslStream.AuthenticateAsClient(this.GetHost());
            else
                sslStream.AuthenticateAsClient(this.GetHost(), new X509CertificateCollection(), protocols, false);

            this.stream = sslStream;

            // The buffer reads from the SslStream from here on, so later reads get decrypted data.
            this.GetStreamBuffer().SetStream(sslStream);
            this.SetSecure(true);
        }
        catch
        {
            // Any handshake failure leaves the connection closed, even if it was open before this
            // call.
            if (sslStream != null)
                sslStream.Dispose();

            this.Disconnect();
            throw;
        }
    }

    // Closes the connection and releases its resources.
    public virtual void Disconnect()
    {
        // Does nothing when not connected, so repeated calls and Dispose after Disconnect are
        // harmless.
        if (this.IsConnected())
        {
            this.SetSecure(false);
            this.SetConnected(false);

            // Handlers are removed before the buffer is disposed, so disposal cannot call back
            // into this instance.
            this.GetStreamBuffer().RemoveTerminated(this.OnTerminated);
            this.GetStreamBuffer().RemoveLineReceived(this.OnLineReceived);

            this.GetStreamBuffer().Dispose();
            this.SetStreamBuffer(null);
            this.stream.Dispose();
            this.stream = null;
        }
    }

    // Releases resources.
    public void Dispose()
    {
        this.Disconnect();
    }

    // Returns true only for certificates without policy errors.
    public static bool AcceptValidCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
    {
        return sslPolicyErrors == SslPolicyErrors.None;
    }

    // Returns true for all certificates.
    public static bool AcceptAnyCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
    {
        return true;
    }

    /// <summary>
    /// Holds the default validation delegate that the constructor creates on first use and reuses.
    /// </summary>
    private static class CallbackCache
    {
        public static RemoteCertificateValidationCallback Validator;
    }
}
