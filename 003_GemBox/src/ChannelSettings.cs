/// <summary>
/// Mutable holder of an opacity, a level and three two-element integer pairs.
/// </summary>
internal sealed class ChannelSettings {

    #region Constructors

    public ChannelSettings() {
    }

    #endregion


    #region Methods

    /// <summary>
    /// Returns the live array, so callers read or fill the pair in place rather than through a
    /// setter.
    /// </summary>
    public int[] GetFirstPair() {
        return firstPair;
    }

    public int[] GetSecondPair() {
        return secondPair;
    }

    public int[] GetThirdPair() {
        return thirdPair;
    }

    public int GetLevel() {
        return level;
    }

    public void SetLevel(int value) {
        level = value;
    }

    public int GetOpacity() {
        return opacity;
    }

    public void SetOpacity(int value) {
        // Opacity is limited to 0 through 255; level has no such check.
        Guard.CheckRange(value, 0, 255, StringTable.GetLabel(-535582520));
        opacity = value;
    }

    #endregion


    #region Instance fields

    private int opacity;
    private int level;
    private readonly int[] firstPair = new int[2];
    private readonly int[] secondPair = new int[2];
    private readonly int[] thirdPair = new int[2];

    #endregion
}
