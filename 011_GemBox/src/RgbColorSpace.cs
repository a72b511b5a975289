/*
 * Describes a three-component RGB color space through one shared object; the constructor is
 * private, so Instance is the only instance. It names itself with a PdfName built from DeviceRGB
 * and converts components to RGB one at a time. It writes fill and stroke colors as three values.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;

internal sealed class RgbColorSpace : ISignatureHandler {
    [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal readonly PdfName ColorSpace = jnb.cbhw(ColorSpace2.DeviceRGB);
    private RgbColorSpace() {
    }
    [field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal static readonly RgbColorSpace Instance = new RgbColorSpace();
    [SpecialName]
    internal override bool SupportsDirectPaint() {
        return true;
    }
    [SpecialName]
    internal override dwy GetInitialColor() {
        return default(dwy);
    }
    /// <summary>
    /// Setting an initial color has no effect, and GetInitialColor returns default(dwy).
    /// </summary>
    [SpecialName]
    internal override void SetInitialColor(dwy color) {
    }
    [SpecialName]
    public override ColorSpace2 GetColorSpaceKind() {
        return ColorSpace2.DeviceRGB;
    }
    [SpecialName]
    internal override bool IsNormalizable() {
        return true;
    }
    [SpecialName]
    public override int GetComponentCount() {
        return 3;
    }
    [SpecialName]
    internal override sk GetDefaultComponents() {
        return Repetition.badk;
    }
    [SpecialName]
    internal override PdfObject GetColorSpaceObject() {
        return ColorSpace;
    }
    internal override IContentSource2 Source => null;
    /// <summary>
    /// Each of the three components goes through ISignatureHandler.aubo with Metrics.qla. The
    /// method has no failure path, so it returns true.
    /// </summary>
    internal override bool TryConvertToRgb(sk components, out double red, out double green, out double blue) {
        red = ISignatureHandler.aubo(components[0], Metrics.qla);
        green = ISignatureHandler.aubo(components[1], Metrics.qla);
        blue = ISignatureHandler.aubo(components[2], Metrics.qla);
        return true;
    }
    /// <summary>
    /// Names for components 0 to 2; any other index gives an empty string.
    /// </summary>
    internal override string __n90d3a8acafe5c7b5ac796dff(int index) {
        return index switch {
            0 => StringLookup.ogo(-1326000790), 
            1 => StringLookup.ogo(-1326001884), 
            2 => StringLookup.ogo(-1326003125), 
            _ => string.Empty, 
        };
    }
    /// <summary>
    /// When the components' __n06f7b30ff6c12e18738295ff check is true, 0, 0, 0 is written in place
    /// of the components. ApplyStrokeColor does the same through the stroke call.
    /// </summary>
    internal override void ApplyFillColor(cra writer, bool firstOption, bool secondOption, sk components) {
        if (components.__n06f7b30ff6c12e18738295ff()) {
            writer.__n4dc47bf6bcdcfb57ca5d7d59(0.0, 0.0, 0.0);
        } else {
            writer.__n4dc47bf6bcdcfb57ca5d7d59(components[0], components[1], components[2]);
        }
    }
    internal override void ApplyStrokeColor(cra writer, bool firstOption, bool secondOption, sk components) {
        if (components.__n06f7b30ff6c12e18738295ff()) {
            writer.__n4e71d0fc2bba3188b74396b0(0.0, 0.0, 0.0);
        } else {
            writer.__n4e71d0fc2bba3188b74396b0(components[0], components[1], components[2]);
        }
    }
}
