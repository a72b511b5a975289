/*
 * Holds a set of chart options as nullable values, a scale, a visibility flag and a list of lookup
 * keys, each read and written through a Get/Set pair. Transform returns a new instance built by
 * the private copy constructor, which copies every value through those same pairs.
 */
using System.Collections.Generic;

internal sealed partial class ChartSettings : ISelfTransform {

    private AlignmentMode? anchor;
    private BorderSpec? spacing;
    private float scale;
    private bool visible;
    private ShadowSpec? alignment = default(ShadowSpec);
    private System.Collections.Generic.IList<LookupKey> items = new System.Collections.Generic.List<LookupKey>();

    public ChartSettings() {
    }

    /// <summary>
    /// Copies each option through its setter, then adds the source's keys one by one into this
    /// instance's own new list, so adding to or removing from either list later leaves the other
    /// unchanged.
    /// </summary>
    private ChartSettings(ChartSettings source) {
        SetAnchor(source.GetAnchor());
        SetSpacing(source.GetSpacing());
        SetScale(source.GetScale());
        SetAlignment(source.GetAlignment());
        SetVisible(source.IsVisible());
        SetPadding(source.GetPadding());
        SetOffset(source.GetOffset());
        SetBorder(source.GetBorder());
        SetMargin(source.GetMargin());
        for (int i = 0; i < source.GetItems().Count; i++) {
            GetItems().Add(source.GetItems()[i]);
        }
    }

    public AlignmentMode? GetAnchor() {
        return anchor;
    }

    public void SetAnchor(AlignmentMode? value) {
        anchor = value;
    }

    public BorderSpec? GetSpacing() {
        return spacing;
    }

    public void SetSpacing(BorderSpec? value) {
        spacing = value;
    }

    public ShadowSpec? GetAlignment() {
        return alignment;
    }

    public void SetAlignment(ShadowSpec? value) {
        alignment = value;
    }

    public float GetScale() {
        return scale;
    }

    public void SetScale(float value) {
        scale = value;
    }

    public gni? GetBorder() {
        return border;
    }

    public void SetBorder(gni? value) {
        border = value;
    }

    public kxp? GetMargin() {
        return margin;
    }

    public void SetMargin(kxp? value) {
        margin = value;
    }

    public cdl? GetPadding() {
        return padding;
    }

    public void SetPadding(cdl? value) {
        padding = value;
    }

    public na? GetOffset() {
        return offset;
    }

    public void SetOffset(na? value) {
        offset = value;
    }

    public bool IsVisible() {
        return visible;
    }

    public void SetVisible(bool value) {
        visible = value;
    }

    public System.Collections.Generic.IList<LookupKey> GetItems() {
        return items;
    }

    /// <summary>
    /// Stores the given list reference as is, so the caller and this instance share it; the copy
    /// constructor reads it through Count and indexing, so a null list stored here makes Transform
    /// throw.
    /// </summary>
    public void SetItems(System.Collections.Generic.IList<LookupKey> value) {
        items = value;
    }

    public ISelfTransform Transform() {
        return new ChartSettings(this);
    }
}
