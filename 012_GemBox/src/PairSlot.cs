/// <summary>
/// Holds two Channel references and an active flag. A new slot is active and has no secondary.
/// </summary>
internal sealed class PairSlot {
    public Channel primary;

    public Channel secondary;

    public bool isActive;

    public PairSlot(Channel channel) {
        primary = channel;
        secondary = null;
        isActive = true;
    }
}
