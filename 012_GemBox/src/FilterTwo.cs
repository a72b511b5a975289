/// <summary>
/// Wraps another transform behind an index remapping: every method first passes the caller's index
/// through IndexMapper.MapIndex, then calls Resampler's method of the same name with the mapped
/// index and returns its result unchanged. The ImageInfo and combine values are forwarded as given;
/// only indices are translated, so the mapping must return indices Resampler accepts.
/// </summary>
internal sealed class FilterTwo : ChannelTransform {
    protected internal FilterTwo(ChannelLayout layout, BoxSource source) : base(layout, source) {
    }
    /// <summary>
    /// The new transform is returned through the ChannelLayout base type.
    /// </summary>
    public static ChannelLayout Create(ChannelLayout layout, BoxSource source) {
        return new FilterTwo(layout, source);
    }
    public override ImageInfo Transform(ImageInfo info, int index) {
        return Resampler.Transform(info, IndexMapper.MapIndex(index));
    }
    public override ImageInfo Transform2(ImageInfo info, int index) {
        return Resampler.Transform2(info, IndexMapper.MapIndex(index));
    }
    public override int MapIndex(int index) {
        return Resampler.MapIndex(IndexMapper.MapIndex(index));
    }
    public override int TransformSecond(int index) {
        return Resampler.TransformSecond(IndexMapper.MapIndex(index));
    }
    public override int TransformThird(int index) {
        return Resampler.TransformThird(IndexMapper.MapIndex(index));
    }
    public override int TransformFourth(int index) {
        return Resampler.TransformFourth(IndexMapper.MapIndex(index));
    }
    public override int TransformFifth(int index) {
        return Resampler.TransformFifth(IndexMapper.MapIndex(index));
    }
    public override int TransformSixth(int index) {
        return Resampler.TransformSixth(IndexMapper.MapIndex(index));
    }
    public override int TransformSeventh(int index) {
        return Resampler.TransformSeventh(IndexMapper.MapIndex(index));
    }
    public override int TransformEighth(int index) {
        return Resampler.TransformEighth(IndexMapper.MapIndex(index));
    }
    /// <summary>
    /// Only the index is remapped here; value reaches Resampler exactly as passed.
    /// </summary>
    public override int CombineFirst(int value, int index) {
        return Resampler.CombineFirst(value, IndexMapper.MapIndex(index));
    }
    public override int CombineSecond(int value, int index) {
        return Resampler.CombineSecond(value, IndexMapper.MapIndex(index));
    }
    public override string ToString() {
        int i;
        // The text starts with a resource prefix and ChannelCount, then adds one entry per channel
        // pairing i with its mapped index, so with two channels swapped the entries show 0 with 1,
        // then 1 with 0.
        System.Text.StringBuilder builder = new System.Text.StringBuilder(StringResources.GetString(1104313882)).Append(ChannelCount);
        for (i = 0; i < ChannelCount; i++) {
            builder.Append(ChannelTransform.Separator).Append(StringResources.GetString(1104313903)).Append(i).Append(StringResources.GetString(1104313944)).Append(IndexMapper.MapIndex(i)).Append(']');
        }
        // Each entry closes its own bracket inside the loop; this final bracket closes the whole
        // listing.
        return builder.Append(']').ToString();
    }
}
