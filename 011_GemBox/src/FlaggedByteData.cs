/// <summary>
/// Represents byte data with an additional flag.
/// </summary>
internal sealed class FlaggedByteData : aax
{
    /// <summary>
    /// The flag value.
    /// </summary>
    private readonly bool flagged;

    /// <summary>
    /// Every argument except isFlagged goes to the aax base unchanged.
    /// </summary>
    internal FlaggedByteData(byte[] metadataBytes, int metadataOffset, bool isMetadataSatellite, bool hasVisualBorders,
        bool hasGifExtensionBorders, bool hasPoiBorders, bool hasEmbeddedDocumentBorders,
        bool hasRetainedDeviceOrDeviceIndependentBorders,
        bool isFlagged)
        : base(metadataBytes, metadataOffset, isMetadataSatellite, hasVisualBorders,
            hasGifExtensionBorders, hasPoiBorders, hasEmbeddedDocumentBorders,
            hasRetainedDeviceOrDeviceIndependentBorders)
    {
        // The flag is fixed at construction; IsFlagged reports it and nothing can change it later.
        this.flagged = isFlagged;
    }
    internal bool IsFlagged()
    {
        return this.flagged;
    }
}
