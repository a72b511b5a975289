using System;
using System.Globalization;

#pragma warning disable SA1649
/// <summary>
/// The base class for the request transforms, selected by the address scheme.
/// </summary>
internal abstract class Codec : TimeStampRequestSource
{
    /// <summary>
    /// The address.
    /// </summary>
    private readonly string codecName;

    /// <summary>
    /// Transforms the data.
    /// </summary>
    /// <param name="data">The data.</param>
    /// <returns>The transformed data.</returns>
    public abstract byte[] Transform(byte[] data);

    /// <summary>
    /// Initializes a new instance of the <see cref="Codec"/> class.
    /// </summary>
    /// <param name="codecName">The address.</param>
    protected Codec(string codecName)
    {
        this.codecName = codecName;
    }

    /// <summary>
    /// Gets the address.
    /// </summary>
    /// <returns>The address.</returns>
    public string GetCodecName()
    {
        return codecName;
    }

    /// <summary>
    /// Creates the <see cref="Codec"/> object.
    /// </summary>
    /// <param name="address">The address to get the object for.</param>
    /// <returns>The <see cref="Codec"/> object.</returns>
    /// <exception cref="InvalidOperationException">The address scheme is not supported.</exception>
    public static Codec Create(string address)
    {
        // The scheme alone decides the transport; the whole address is passed on to it.
        string scheme = WebRequestHelper.GetScheme(address);

        if (scheme == StringPool.GetString(-1530269295) || scheme == StringPool.GetString(-1530269276))
        {
            return new SoapCallRequest(address);
        }

        if (scheme == StringPool.GetString(-1530265625))
        {
            return new TcpRequestSender(address);
        }

        // Unknown schemes throw rather than return null, so callers always get a usable codec.
        throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, StringPool.GetString(-1530265607), scheme, address));
    }
}
