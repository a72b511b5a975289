/*
 * Holds one boolean, set once by the constructor, as a flag for unmanaged numeric types.
 */
using GemBox.Document;

#pragma warning disable
#nullable disable
#nullable disable warnings

namespace GemBox.Document {

internal sealed class ToggleLayer<T> : FlagBase<T> where T : unmanaged, INumeric<T> {
    public ToggleLayer(bool enabled) {
        bwqe = enabled;
    }
}
} // GemBox.Document
