/// <summary>
/// Holds two encoder settings, an optimize switch that starts off and a color count that starts at
/// 256, on top of a NumberFormatBase built with fixed arguments; setters store values unchecked.
/// </summary>
internal sealed class EncoderOptions : NumberFormatBase
{
    #region Fields

    private bool optimize;
    private int colorCount = 256;

    #endregion
    #region Constructors/Destructors

    internal EncoderOptions()
        : base(TextCharacters.arme, 7, true, false, false, false, false, false)
    {
    }

    #endregion
    #region Methods

    internal bool GetOptimize() => this.optimize;

    internal void SetOptimize(bool value) => this.optimize = value;

    internal int GetColorCount() => this.colorCount;

    internal void SetColorCount(int value) => this.colorCount = value;

    #endregion
}
