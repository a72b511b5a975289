/*
 * Wraps a PDF dictionary of widget appearance settings and reads and writes its entries through
 * static entry descriptors. The static constructor registers a factory that wraps a dictionary in
 * this type, and each instance stores itself in the dictionary's State. Setters write null in
 * place of default values. The viewport setters drop the whole viewport sub-dictionary when the
 * new value equals the getter's fallback and the settings report IsCenterDefault().
 * IsTextOnlyPlacement combines the getters to tell whether the text placement is the only setting
 * present.
 */
using System;
using System.Diagnostics;
using GemBox.Pdf;
using GemBox.Pdf.Annotations;
using GemBox.Pdf.Content;
using GemBox.Pdf.Objects;

internal sealed partial class PdfWidgetAppearance : PdfObject
{
    #region Static

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfEntryDescriptor rotationEntry = new(ResourceStrings.ResolveString(1898421578), PdfObjectType2.Number, 417, PdfVersion.PDF_1_0, PdfRequirement.Optional, default);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfEntryDescriptor borderColorEntry = new(ResourceStrings.ResolveString(1898153018), PdfObjectType2.Array, 417, PdfVersion.PDF_1_0, PdfRequirement.Optional, default);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfEntryDescriptor backgroundColorEntry = new(ResourceStrings.ResolveString(1898153011), PdfObjectType2.Array, 417, PdfVersion.PDF_1_0, PdfRequirement.Optional, default);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfEntryDescriptor viewportSettingsEntry = new(ResourceStrings.ResolveString(1898152996), PdfObjectType2.Dictionary, 418, PdfVersion.PDF_1_0, PdfRequirement.Optional, default);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfEntryDescriptor textPlacementEntry = new(ResourceStrings.ResolveString(1898153053), PdfObjectType2.Number, 418, PdfVersion.PDF_1_0, PdfRequirement.Optional, default);

    /// <summary>
    /// Indexed by the integer value of PdfAppearanceTrigger, one descriptor per trigger, so
    /// SetCaption and SetAppearanceStream depend on this order matching the enum.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfEntryDescriptor[] captionEntries = [
        new(ResourceStrings.ResolveString(1898153924), PdfObjectType2.String, 417, PdfVersion.PDF_1_0, PdfRequirement.Optional, default),
        new(ResourceStrings.ResolveString(1898153046), PdfObjectType2.String, 417, PdfVersion.PDF_1_0, PdfRequirement.Optional, default),
        new(ResourceStrings.ResolveString(1898180124), PdfObjectType2.String, 417, PdfVersion.PDF_1_0, PdfRequirement.Optional, default)];
    /// <summary>
    /// Indexed the same way as captionEntries. These entries hold stream objects and are marked
    /// Indirect.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly PdfEntryDescriptor[] appearanceEntries = [
        new(ResourceStrings.ResolveString(1898417209), PdfObjectType2.Stream, 418, PdfVersion.PDF_1_0, PdfRequirement.Indirect, default),
        new(ResourceStrings.ResolveString(1898153039), PdfObjectType2.Stream, 418, PdfVersion.PDF_1_0, PdfRequirement.Indirect, default),
        new(ResourceStrings.ResolveString(1898335465), PdfObjectType2.Stream, 418, PdfVersion.PDF_1_0, PdfRequirement.Indirect, default)];

    static PdfWidgetAppearance()
    {
        PdfBasicCollection.RegisterFactory(
            PdfObjectFactory.ForDictionary<PdfWidgetAppearance>(static (PdfDictionary dictionary) => new PdfWidgetAppearance(dictionary)));
    }

    internal static PdfWidgetAppearance Create()
    {
        PdfDictionary dictionary = PdfDictionary.Create();
        return new PdfWidgetAppearance(dictionary);
    }

    #endregion
    #region Lifecycle

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly PdfDictionary dictionary;

    /// <summary>
    /// Both Create and the registered factory come through here, so every instance sets the
    /// dictionary's State to itself.
    /// </summary>
    private PdfWidgetAppearance(PdfDictionary dictionary)
    {
        this.dictionary = dictionary;
        this.dictionary.State = this;
    }

    internal override PdfBasicCollection Source => dictionary;

    internal override PdfDictionary GetDictionary() => dictionary;

    #endregion
    #region MK

    public void SetRotation(int value)
    {
        // Rotation 0 is written as null, so only non-zero rotations store a number.
        dictionary.SetEntry(rotationEntry, value == 0 ? null : PdfInteger.Create(value));
    }

    public void SetBorderColor(PdfColor? value)
    {
        dictionary.SetEntry(borderColorEntry, value?.bllj());
    }

    public void SetBackgroundColor(PdfColor? value)
    {
        dictionary.SetEntry(backgroundColorEntry, value?.bllj());
    }

    private void SetViewportSettings(PdfViewportSettings settings)
    {
        dictionary.SetEntry(viewportSettingsEntry, settings?.GetDictionary().GetWritable(false));
    }

    /// <summary>
    /// Without a viewport dictionary, the scale condition falls back to Always.
    /// </summary>
    public PdfScaleCondition GetScaleCondition() => GetViewportSettings()?.aigv() ?? PdfScaleCondition.Always;

    /// <summary>
    /// Gets or creates the settings first, then removes them again when the value is the enum
    /// default and IsCenterDefault() holds, so setting a default leaves no viewport entry.
    /// </summary>
    public void SetScaleCondition(PdfScaleCondition value)
    {
        var settings = GetOrCreateViewportSettings();
        settings.SetScaleCondition(value);

        if (value == default && settings.IsCenterDefault())
        {
            SetViewportSettings(null);
        }
    }

    public bool GetFitBounds() => GetViewportSettings()?.aigx() ?? true;

    /// <summary>
    /// true is the fallback of GetFitBounds, so setting true with center-default settings removes
    /// the viewport entry. The value itself is stored through SetHidden.
    /// </summary>
    public void SetFitBounds(bool value)
    {
        var settings = GetOrCreateViewportSettings();
        settings.SetHidden(value);

        if (value && settings.IsCenterDefault())
        {
            SetViewportSettings(null);
        }
    }

    public PdfPoint GetPosition() => GetViewportSettings()?.GetPoint() ?? PdfViewportSettings.aigm;

    /// <summary>
    /// PdfViewportSettings.aigm is the fallback GetPosition returns, so setting it can remove the
    /// viewport entry.
    /// </summary>
    public void SetPosition(PdfPoint value)
    {
        var settings = GetOrCreateViewportSettings();
        settings.SetPoint(value);

        if (value == PdfViewportSettings.aigm && settings.IsCenterDefault())
        {
            SetViewportSettings(null);
        }
    }

    public bool GetAutoSize() => GetViewportSettings()?.aihe() ?? false;

    /// <summary>
    /// false is the fallback of GetAutoSize and triggers the same removal check.
    /// </summary>
    public void SetAutoSize(bool value)
    {
        var settings = GetOrCreateViewportSettings();
        settings.SetBooleanFlag(value);

        if (!value && settings.IsCenterDefault())
        {
            SetViewportSettings(null);
        }
    }

    public void SetTextPlacement(PdfTextPlacement value)
    {
        // A placement whose integer value is 0 is written as null.
        dictionary.SetEntry(textPlacementEntry, (int)value == 0 ? null : PdfInteger.Create((int)value));
    }

    #endregion
    #region Properties

    /// <summary>
    /// Returns true only when rotation is 0, both colors are null, no trigger has a caption or
    /// appearance stream, the viewport settings are absent or center-default, and the placement
    /// equals TextOnly. Any other state returns false.
    /// </summary>
    public bool IsTextOnlyPlacement()
    {
        if (GetRotation() == 0)
        {
            if (GetBorderColor() == null && GetBackgroundColor() == null)
            {
                if (GetCaption(PdfAppearanceTrigger.Normal) == null
                    && GetCaption(PdfAppearanceTrigger.Rollover) == null
                    && GetCaption(PdfAppearanceTrigger.Down) == null)
                {
                    if (GetAppearanceStream(PdfAppearanceTrigger.Normal) == null
                        && GetAppearanceStream(PdfAppearanceTrigger.Rollover) == null
                        && GetAppearanceStream(PdfAppearanceTrigger.Down) == null)
                    {
                        if (GetViewportSettings()?.IsCenterDefault() ?? true)
                        {
                            return GetTextPlacement() == PdfTextPlacement.TextOnly;
                        }
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// (int)trigger indexes a three-element array, so values outside 0 to 2 throw
    /// IndexOutOfRangeException.
    /// </summary>
    public void SetCaption(PdfAppearanceTrigger trigger, PdfString value)
    {
        dictionary.SetEntry(captionEntries[(int)trigger], value);
    }

    public void SetAppearanceStream(PdfAppearanceTrigger trigger, PdfForm value)
    {
        // Stores the form's underlying stream, or null when the form is null.
        dictionary.SetEntry(appearanceEntries[(int)trigger], value?.GetDictionary().Stream);
    }
    #endregion
}
