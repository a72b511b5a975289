/*
 * Reads a color specification from the stream as soon as the object is constructed and exposes the
 * result. The first specification byte selects the method. A value of 1 means an enumerated color
 * space: four values map to sRGB, GreyScale, sYCC or esRGB, and every other value is reported and
 * left Unknown. A value of 2 means an embedded ICC profile, whose bytes are copied into an array,
 * and any other method byte throws. The base Table3 supplies the stream bzit and the start
 * position bziw.
 */
using System;
using System.Text;

/// <summary>
/// Represents an ICC profile or a color space.
/// </summary>
internal sealed class IccColorProfile : Table3
{
    #region Constructors

    private Jp2Header.ColorSpecMethod method;
    private Jp2Header.ColorSpace colorSpace;
    private byte[] iccProfile;

    public IccColorProfile(IByteStream inputStream, int bitsPerComponent)
        : base(inputStream, bitsPerComponent)
    {
        // This runs after the base constructor, so parsing uses whatever stream state the base has
        // set up; a bad method byte makes construction itself fail.
        ReadColorSpecification();
    }

    static IccColorProfile()
    {
        // bzir is assigned through Table3, so this value lands on the base type when this type's
        // initializer first runs.
        Table3.bzir = 1668246642;
    }

    #endregion

    #region Public members

    /// <summary>
    /// Returns the method field, ENUMERATED or ICC_PROFILED, and not the color space;
    /// GetRenderingIntent returns the color space.
    /// </summary>
    public Jp2Header.ColorSpecMethod GetColorSpace()
    {
        return method;
    }

    public Jp2Header.ColorSpace GetRenderingIntent()
    {
        return colorSpace;
    }

    public string GetRenderingIntentName()
    {
        return colorSpace.ToString();
    }

    public string GetColorSpaceName()
    {
        return method.ToString();
    }

    public byte[] GetIccProfileData()
    {
        // This is null unless the method is ICC_PROFILED; the stored array itself is returned, so
        // any change the caller makes is seen here too.
        return iccProfile;
    }

    #endregion

    #region Other methods

    private void ReadColorSpecification()
    {
        // Only the first 11 bytes of the 256-byte buffer are passed to bzit.WriteBytes; the switch
        // then reads b[0], and the value bbso takes from b at index 3.
        byte[] b = new byte[256];
        bzit.SetPosition(bziw);
        bzit.WriteBytes(b, 0, 11);
        switch (b[0])
        {
            case 1:
                method = Jp2Header.ColorSpecMethod.ENUMERATED;
                // Worked example: a value of 17 selects GreyScale, while 19 is reported and stored
                // as Unknown.
                int n = BinaryHelper.bbso(b, 3);
                switch (n)
                {
                    case 16:
                        colorSpace = Jp2Header.ColorSpace.sRGB;
                        break;
                    case 17:
                        colorSpace = Jp2Header.ColorSpace.GreyScale;
                        break;
                    case 18:
                        colorSpace = Jp2Header.ColorSpace.sYCC;
                        break;
                    case 20:
                        colorSpace = Jp2Header.ColorSpace.esRGB;
                        break;
                    case 3:
                        // Values that are recognised but not mapped are reported through
                        // gpx.bjgi() with 2 as the first argument, and parsing goes on with
                        // Unknown instead of throwing.
                        gpx.bjgi().__n88d0b3249285018a13f1e062(2, StringTable.GetLabel(-535568979));
                        colorSpace = Jp2Header.ColorSpace.Unknown;
                        break;
                    case 4:
                        gpx.bjgi().__n88d0b3249285018a13f1e062(2, StringTable.GetLabel(-535569127));
                        colorSpace = Jp2Header.ColorSpace.Unknown;
                        break;
                    case 9:
                        gpx.bjgi().__n88d0b3249285018a13f1e062(2, StringTable.GetLabel(-535569067));
                        colorSpace = Jp2Header.ColorSpace.Unknown;
                        break;
                    case 11:
                        gpx.bjgi().__n88d0b3249285018a13f1e062(2, StringTable.GetLabel(-535569279));
                        colorSpace = Jp2Header.ColorSpace.Unknown;
                        break;
                    case 12:
                        gpx.bjgi().__n88d0b3249285018a13f1e062(2, StringTable.GetLabel(-535569160));
                        colorSpace = Jp2Header.ColorSpace.Unknown;
                        break;
                    case 13:
                        gpx.bjgi().__n88d0b3249285018a13f1e062(2, StringTable.GetLabel(-535569360));
                        colorSpace = Jp2Header.ColorSpace.Unknown;
                        break;
                    case 14:
                        gpx.bjgi().__n88d0b3249285018a13f1e062(2, StringTable.GetLabel(-535569304));
                        colorSpace = Jp2Header.ColorSpace.Unknown;
                        break;
                    case 15:
                        gpx.bjgi().__n88d0b3249285018a13f1e062(2, StringTable.GetLabel(-535568478));
                        colorSpace = Jp2Header.ColorSpace.Unknown;
                        break;
                    case 19:
                        gpx.bjgi().__n88d0b3249285018a13f1e062(2, StringTable.GetLabel(-535568623));
                        colorSpace = Jp2Header.ColorSpace.Unknown;
                        break;
                    case 21:
                        gpx.bjgi().__n88d0b3249285018a13f1e062(2, StringTable.GetLabel(-535568565));
                        colorSpace = Jp2Header.ColorSpace.Unknown;
                        break;
                    case 22:
                        gpx.bjgi().__n88d0b3249285018a13f1e062(2, StringTable.GetLabel(-535568761));
                        colorSpace = Jp2Header.ColorSpace.Unknown;
                        break;
                    case 23:
                        gpx.bjgi().__n88d0b3249285018a13f1e062(2, StringTable.GetLabel(-535568663));
                        colorSpace = Jp2Header.ColorSpace.Unknown;
                        break;
                    case 24:
                        gpx.bjgi().__n88d0b3249285018a13f1e062(2, StringTable.GetLabel(-535568805));
                        colorSpace = Jp2Header.ColorSpace.Unknown;
                        break;
                    default:
                        // Unlisted values get the same treatment, with the value itself placed
                        // inside the message.
                        gpx.bjgi().__n88d0b3249285018a13f1e062(2, StringTable.GetLabel(-535567979) + n.ToString() + StringTable.GetLabel(-535567957));
                        colorSpace = Jp2Header.ColorSpace.Unknown;
                        break;
                }
                break;
            case 2:
                // ICC Profile
                method = Jp2Header.ColorSpecMethod.ICC_PROFILED;
                // For ICC data, the value at offset 3 gives the array length, and the array is
                // filled through bzit starting 3 bytes past bziw.
                int n2 = BinaryHelper.bbso(b, 3);
                iccProfile = new byte[n2];
                bzit.SetPosition(bziw + 3);
                bzit.WriteBytes(iccProfile, 0, n2);
                break;
            default:
                // The message includes this.ToString(), which at this point still shows the
                // default method and color space, because neither has been assigned yet.
                throw new fuy(StringTable.GetLabel(-535567922) + b[0].ToString() + StringTable.GetLabel(-535567889) + this.ToString());
        }
    }
    #endregion

    #region Overrides

    public override string ToString()
    {
        // Produces a bracketed summary of the method and color space names, either of which may
        // still hold its default.
        StringBuilder sb = new StringBuilder(StringTable.GetLabel(-535568101));
        sb.Append(StringTable.GetLabel(-535568071)).Append(Convert.ToString(method)).Append(StringTable.GetLabel(-535621664));
        sb.Append(StringTable.GetLabel(-535568088)).Append(Convert.ToString(colorSpace)).Append(']');
        return sb.ToString();
    }

    #endregion
}
