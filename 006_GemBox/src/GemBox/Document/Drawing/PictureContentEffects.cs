/*
 * Exposes a picture's content effects as typed accessors over a shared IDataSource<BitmapEffects>,
 * holding no effect values of its own. Each internal Get/Set pair hands a BitmapEffects getter or
 * setter member to the source's GetValue or SetValue with a nullable type argument. Each getter
 * turns a null result into a fixed fallback: zero or false for most slots, 1 for the alpha
 * modulation and replacement slots, and 128 for the bi-level threshold. The public Transparency
 * property uses the same source but inverts the stored value, so callers see transparency while
 * the slot keeps opacity.
 */
using System.Collections.Generic;
using System.Diagnostics;
using GemBox.Drawing.Imaging;

namespace GemBox.Document.Drawing
{
    /// <summary>
    /// In its current implementation, a content effects alter the visible representation of a picture, such as its brightness, sharpness, or contrast.
    /// </summary>
    public class PictureContentEffects
    {
        /// <summary>
        /// The only state the class keeps; it is hidden from debugger variable windows.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IDataSource<BitmapEffects> bitmapEffects;

        /// <summary>
        /// Internal, so instances come only from code in this assembly that already has a data
        /// source; every accessor below reads and writes through this one reference.
        /// </summary>
        internal PictureContentEffects(IDataSource<BitmapEffects> bitmapEffects)
        {
            this.bitmapEffects = bitmapEffects;
        }

        /// <summary>
        /// A null result from the source reads as 0, so an unset alpha threshold looks the same as
        /// one explicitly set to 0.
        /// </summary>
        internal byte GetAlphaBiLevelThreshold() => bitmapEffects.GetValue<byte?>(BitmapEffects.AlphaBiLevelThresholdGet).GetValueOrDefault();
        /// <summary>
        /// Setters wrap the argument in a non-null nullable value, so no setter in this class
        /// passes null to the source to mark a slot unset.
        /// </summary>
        internal void SetAlphaBiLevelThreshold(byte value) => bitmapEffects.SetValue<byte?>(BitmapEffects.AlphaBiLevelThresholdSet, value);

        internal bool GetAlphaCeiling() => bitmapEffects.GetValue<bool?>(BitmapEffects.AlphaCeilingGet).GetValueOrDefault();
        internal void SetAlphaCeiling(bool value) => bitmapEffects.SetValue<bool?>(BitmapEffects.AlphaCeilingSet, value);

        internal bool GetAlphaFloor() => bitmapEffects.GetValue<bool?>(BitmapEffects.AlphaFloorGet).GetValueOrDefault();
        internal void SetAlphaFloor(bool value) => bitmapEffects.SetValue<bool?>(BitmapEffects.AlphaFloorSet, value);

        internal bool GetAlphaInv() => bitmapEffects.GetValue<bool?>(BitmapEffects.AlphaInvGet).GetValueOrDefault();
        internal void SetAlphaInv(bool value) => bitmapEffects.SetValue<bool?>(BitmapEffects.AlphaInvSet, value);

        /// <summary>
        /// Unset reads as 1 rather than 0, so an untouched picture reports full alpha modulation.
        /// </summary>
        internal double GetAlphaMod() => bitmapEffects.GetValue<double?>(BitmapEffects.AlphaModGet).GetValueOrDefault(1d);
        internal void SetAlphaMod(double percentage) => bitmapEffects.SetValue<double?>(BitmapEffects.AlphaModSet, percentage);

        /// <summary>
        /// The replacement alpha uses the same fallback of 1 as AlphaMod.
        /// </summary>
        internal double GetAlphaRepl() => bitmapEffects.GetValue<double?>(BitmapEffects.AlphaReplGet).GetValueOrDefault(1d);
        internal void SetAlphaRepl(double alpha) => bitmapEffects.SetValue<double?>(BitmapEffects.AlphaReplSet, alpha);

        /// <summary>
        /// Unlike the alpha threshold above, an unset bi-level threshold reads as 128.
        /// </summary>
        internal byte GetBiLevelThreshold() => bitmapEffects.GetValue<byte?>(BitmapEffects.BiLevelThresholdGet).GetValueOrDefault((byte)128);
        /// <summary>
        /// The parameter is named percentage, but the slot is a byte, so it holds 0 to 255.
        /// </summary>
        internal void SetBiLevelThreshold(byte percentage) => bitmapEffects.SetValue<byte?>(BitmapEffects.BiLevelThresholdSet, percentage);

        /// <summary>
        /// An unset blur reads as radius 0.
        /// </summary>
        internal int GetBlurRadius() => bitmapEffects.GetValue<int?>(BitmapEffects.BlurRadiusGet).GetValueOrDefault();
        internal void SetBlurRadius(int radius) => bitmapEffects.SetValue<int?>(BitmapEffects.BlurRadiusSet, radius);

        internal double GetLumBrightness() => bitmapEffects.GetValue<double?>(BitmapEffects.LumBrightnessGet).GetValueOrDefault();
        internal void SetLumBrightness(double percentage) => bitmapEffects.SetValue<double?>(BitmapEffects.LumBrightnessSet, percentage);

        /// <summary>
        /// These brightness and contrast slots are ints, separate from the double LumBrightness and
        /// LumContrast slots; both kinds fall back to 0.
        /// </summary>
        internal int GetClrChangeBrightness() => bitmapEffects.GetValue<int?>(BitmapEffects.ClrChangeBrightnessGet).GetValueOrDefault();
        internal void SetClrChangeBrightness(int value) => bitmapEffects.SetValue<int?>(BitmapEffects.ClrChangeBrightnessSet, value);

        internal int GetClrChangeContrast() => bitmapEffects.GetValue<int?>(BitmapEffects.ClrChangeContrastGet).GetValueOrDefault();
        internal void SetClrChangeContrast(int percentage) => bitmapEffects.SetValue<int?>(BitmapEffects.ClrChangeContrastSet, percentage);

        /// <summary>
        /// Colors are passed as plain int values, and an unset color reads as 0.
        /// </summary>
        internal int GetClrReplColor1() => bitmapEffects.GetValue<int?>(BitmapEffects.ClrReplColor1Get).GetValueOrDefault();
        internal void SetClrReplColor1(int value) => bitmapEffects.SetValue<int?>(BitmapEffects.ClrReplColor1Set, value);

        internal int GetClrReplColor2() => bitmapEffects.GetValue<int?>(BitmapEffects.ClrReplColor2Get).GetValueOrDefault();
        internal void SetClrReplColor2(int value) => bitmapEffects.SetValue<int?>(BitmapEffects.ClrReplColor2Set, value);

        internal double GetLumContrast() => bitmapEffects.GetValue<double?>(BitmapEffects.LumContrastGet).GetValueOrDefault();
        internal void SetLumContrast(double percentage) => bitmapEffects.SetValue<double?>(BitmapEffects.LumContrastSet, percentage);

        internal int GetDuotoneColor1() => bitmapEffects.GetValue<int?>(BitmapEffects.DuotoneColor1Get).GetValueOrDefault();
        internal void SetDuotoneColor1(int value) => bitmapEffects.SetValue<int?>(BitmapEffects.DuotoneColor1Set, value);

        internal int GetDuotoneColor2() => bitmapEffects.GetValue<int?>(BitmapEffects.DuotoneColor2Get).GetValueOrDefault();
        internal void SetDuotoneColor2(int value) => bitmapEffects.SetValue<int?>(BitmapEffects.DuotoneColor2Set, value);

        internal int GetFillOverlayColor() => bitmapEffects.GetValue<int?>(BitmapEffects.FillOverlayColorGet).GetValueOrDefault();
        internal void SetFillOverlayColor(int value) => bitmapEffects.SetValue<int?>(BitmapEffects.FillOverlayColorSet, value);

        /// <summary>
        /// Backed by the Grayscl selectors; an unset slot reads as false.
        /// </summary>
        internal bool GetGrayscale() => bitmapEffects.GetValue<bool?>(BitmapEffects.GraysclGet).GetValueOrDefault();
        internal void SetGrayscale(bool value) => bitmapEffects.SetValue<bool?>(BitmapEffects.GraysclSet, value);

        /// <summary>
        /// The HSL components are int slots that each read 0 when unset.
        /// </summary>
        internal int GetHslHue() => bitmapEffects.GetValue<int?>(BitmapEffects.HslHueGet).GetValueOrDefault();
        internal void SetHslHue(int value) => bitmapEffects.SetValue<int?>(BitmapEffects.HslHueSet, value);

        internal int GetHslLuminance() => bitmapEffects.GetValue<int?>(BitmapEffects.HslLuminanceGet).GetValueOrDefault();
        internal void SetHslLuminance(int percentage) => bitmapEffects.SetValue<int?>(BitmapEffects.HslLuminanceSet, percentage);

        internal int GetHslSaturation() => bitmapEffects.GetValue<int?>(BitmapEffects.HslSaturationGet).GetValueOrDefault();
        internal void SetHslSaturation(int percentage) => bitmapEffects.SetValue<int?>(BitmapEffects.HslSaturationSet, percentage);

        /// <summary>
        /// Tint hue and saturation are double slots that read 0 when unset.
        /// </summary>
        internal double GetTintHue() => bitmapEffects.GetValue<double?>(BitmapEffects.TintHueGet).GetValueOrDefault();
        internal void SetTintHue(double value) => bitmapEffects.SetValue<double?>(BitmapEffects.TintHueSet, value);

        internal double GetTintSaturation() => bitmapEffects.GetValue<double?>(BitmapEffects.TintSaturationGet).GetValueOrDefault();
        internal void SetTintSaturation(double percentage) => bitmapEffects.SetValue<double?>(BitmapEffects.TintSaturationSet, percentage);

        /// <summary>
        /// Gets or sets the transparency of a picture.
        /// </summary>
        public double Transparency
        {
            // Transparency is read and written through the fixed alpha-modulation slot
            // (AlphaModFix), not the AlphaMod slot below. The slot holds opacity and reads as 1
            // when unset, so an untouched picture reports a transparency of 0.
            get => 1d - bitmapEffects.GetValue<double?>(BitmapEffects.AlphaModFixGet).GetValueOrDefault(1d);
            // Stores 1 minus the value, so setting 0.25 writes 0.75 to AlphaModFix and the getter
            // returns 1 - 0.75 = 0.25. The value is not clamped, so setting 1.5 stores -0.5.
            set => bitmapEffects.SetValue<double?>(BitmapEffects.AlphaModFixSet, 1d - value);
        }
    }
}
