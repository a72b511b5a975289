/*
 * A plain mutable holder of rendering settings. Each field has a public getter and setter that
 * store and return the value as given, with no validation, copying or change tracking. A subset is
 * also exposed read-only through explicit IRenderOptions members that forward to the public
 * getters, with the PageOrder kind converted to int.
 */
using System.Collections.Generic;

internal sealed class RenderState : IRenderOptions
{
    private double zoom;
    private RenderContext context;
    private int depth;
    private int index;
    private BrushInfo brush;
    private bool isVisible;
    private double scaleX;
    private double scaleY;
    private int? priority;
    private double marginLeft;
    private double marginTop;
    private double marginRight;
    private double marginBottom;
    private bool isPinned;
    private bool isCollapsed;
    private double offsetX;
    private double offsetY;
    private bool isSelected;
    private ContentSource source;
    private HashSet<int> includedIds;
    private HashSet<int> excludedIds;
    private bool isDirty;
    private bool isReady;
    private bool isActive;
    private int width;
    private int height;
    private double weight;
    private bool isBold;
    private ColumnSpec[] items;
    private bool isOpen;
    private bool isFrozen;
    private int mode;
    private bool isLocked;
    private bool isHidden;
    private int rank;
    private int total;
    private PageOrder kind;
    private BackgroundType owner;
    private double? maxValue;
    private int slot;
    private string title;
    private string label;
    private byte[] payload;
    private object tag;
    private int? count;

    /// <summary>
    /// Nothing is initialised here, so every number starts at 0, every flag at false, and every
    /// reference and nullable value at null until a setter runs.
    /// </summary>
    public RenderState()
    {
    }

    public double GetZoom()
    {
        return zoom;
    }

    public void SetZoom(double value)
    {
        // Zoom and both scales start at 0 and are stored unchecked, so any code that multiplies or
        // divides by them sees 0 until they are set.
        zoom = value;
    }

    public RenderContext GetContext()
    {
        return context;
    }

    public void SetContext(RenderContext value)
    {
        context = value;
    }

    public int GetDepth()
    {
        return depth;
    }

    public void SetDepth(int value)
    {
        depth = value;
    }

    public int GetIndex()
    {
        return index;
    }

    public void SetIndex(int value)
    {
        index = value;
    }

    public BrushInfo GetBrush()
    {
        return brush;
    }

    public void SetBrush(BrushInfo value)
    {
        brush = value;
    }

    public bool GetIsVisible()
    {
        return isVisible;
    }

    public void SetIsVisible(bool value)
    {
        isVisible = value;
    }

    public double GetScaleX()
    {
        return scaleX;
    }

    public void SetScaleX(double value)
    {
        scaleX = value;
    }

    public double GetScaleY()
    {
        return scaleY;
    }

    public void SetScaleY(double value)
    {
        scaleY = value;
    }

    public int? GetPriority()
    {
        return priority;
    }

    public void SetPriority(int? value)
    {
        // Priority, count and maxValue are nullable, so null stays distinct from 0 when read back
        // through the getters.
        priority = value;
    }

    public double GetMarginLeft()
    {
        return marginLeft;
    }

    public void SetMarginLeft(double value)
    {
        // Each margin is stored independently; no setter relates the four sides to each other or
        // rejects negative values.
        marginLeft = value;
    }

    public double GetMarginTop()
    {
        return marginTop;
    }

    public void SetMarginTop(double value)
    {
        marginTop = value;
    }

    public double GetMarginRight()
    {
        return marginRight;
    }

    public void SetMarginRight(double value)
    {
        marginRight = value;
    }

    public double GetMarginBottom()
    {
        return marginBottom;
    }

    public void SetMarginBottom(double value)
    {
        marginBottom = value;
    }

    public bool GetIsPinned()
    {
        return isPinned;
    }

    public void SetIsPinned(bool value)
    {
        isPinned = value;
    }

    public bool GetIsCollapsed()
    {
        return isCollapsed;
    }

    public void SetIsCollapsed(bool value)
    {
        isCollapsed = value;
    }

    public double GetOffsetX()
    {
        return offsetX;
    }

    public void SetOffsetX(double value)
    {
        offsetX = value;
    }

    public double GetOffsetY()
    {
        return offsetY;
    }

    public void SetOffsetY(double value)
    {
        offsetY = value;
    }

    public bool GetIsSelected()
    {
        return isSelected;
    }

    public void SetIsSelected(bool value)
    {
        isSelected = value;
    }

    public ContentSource GetSource()
    {
        return source;
    }

    public void SetSource(ContentSource value)
    {
        source = value;
    }

    public HashSet<int> GetIncludedIds()
    {
        return includedIds;
    }

    public void SetIncludedIds(HashSet<int> value)
    {
        // The set itself is stored, not a copy, so later additions or removals by the caller show
        // up through GetIncludedIds.
        includedIds = value;
    }

    public HashSet<int> GetExcludedIds()
    {
        return excludedIds;
    }

    public void SetExcludedIds(HashSet<int> value)
    {
        // This set is stored by reference like the included set, and nothing here checks that an
        // id appears in only one of the two sets.
        excludedIds = value;
    }

    public bool GetIsDirty()
    {
        return isDirty;
    }

    public void SetIsDirty(bool value)
    {
        isDirty = value;
    }

    public bool GetIsReady()
    {
        return isReady;
    }

    public void SetIsReady(bool value)
    {
        isReady = value;
    }

    public bool GetIsActive()
    {
        return isActive;
    }

    public void SetIsActive(bool value)
    {
        isActive = value;
    }

    public int GetWidth()
    {
        return width;
    }

    public void SetWidth(int value)
    {
        // Width and height are plain ints with no range check, so zero or negative values pass
        // through unchanged.
        width = value;
    }

    public int GetHeight()
    {
        return height;
    }

    public void SetHeight(int value)
    {
        height = value;
    }

    public double GetWeight()
    {
        return weight;
    }

    public void SetWeight(double value)
    {
        weight = value;
    }

    public bool GetIsBold()
    {
        return isBold;
    }

    public void SetIsBold(bool value)
    {
        isBold = value;
    }

    public ColumnSpec[] GetItems()
    {
        return items;
    }

    public void SetItems(ColumnSpec[] value)
    {
        // The array is kept as given, so any changes the caller makes to its elements are visible
        // to later readers.
        items = value;
    }

    public bool GetIsOpen()
    {
        return isOpen;
    }

    public void SetIsOpen(bool value)
    {
        isOpen = value;
    }

    public bool GetIsFrozen()
    {
        return isFrozen;
    }

    public void SetIsFrozen(bool value)
    {
        isFrozen = value;
    }

    public int GetMode()
    {
        return mode;
    }

    public void SetMode(int value)
    {
        // Mode is a raw int; no set of allowed values is enforced here, and the interface returns
        // it unchanged.
        mode = value;
    }

    public bool GetIsLocked()
    {
        return isLocked;
    }

    public void SetIsLocked(bool value)
    {
        isLocked = value;
    }

    public bool GetIsHidden()
    {
        return isHidden;
    }

    public void SetIsHidden(bool value)
    {
        isHidden = value;
    }

    public int GetRank()
    {
        return rank;
    }

    public void SetRank(int value)
    {
        rank = value;
    }

    public int GetTotal()
    {
        return total;
    }

    public void SetTotal(int value)
    {
        total = value;
    }

    public PageOrder GetKind()
    {
        return kind;
    }

    public void SetKind(PageOrder value)
    {
        // The value is stored as the enum; the IRenderOptions view returns its numeric value
        // instead.
        kind = value;
    }

    public BackgroundType GetOwner()
    {
        return owner;
    }

    public void SetOwner(BackgroundType value)
    {
        owner = value;
    }

    public double? GetMaxValue()
    {
        return maxValue;
    }

    public void SetMaxValue(double? value)
    {
        maxValue = value;
    }

    public int GetSlot()
    {
        return slot;
    }

    public void SetSlot(int value)
    {
        slot = value;
    }

    public string GetTitle()
    {
        return title;
    }

    public void SetTitle(string value)
    {
        title = value;
    }

    public string GetLabel()
    {
        return label;
    }

    public void SetLabel(string value)
    {
        label = value;
    }

    public byte[] GetPayload()
    {
        return payload;
    }

    public void SetPayload(byte[] value)
    {
        // The byte array is stored by reference, like the items array.
        payload = value;
    }

    public object GetTag()
    {
        return tag;
    }

    public void SetTag(object value)
    {
        // Accepts any object, including null, and returns it unchanged.
        tag = value;
    }

    public int? GetCount()
    {
        return count;
    }

    public void SetCount(int? value)
    {
        count = value;
    }

    /// <summary>
    /// The explicit interface members below give IRenderOptions callers read access only. They call
    /// the public getters, so both views always return the same values.
    /// </summary>
    object IRenderOptions.GetTag()
    {
        return GetTag();
    }

    byte[] IRenderOptions.GetPayload()
    {
        return GetPayload();
    }

    bool IRenderOptions.GetIsFrozen()
    {
        return GetIsFrozen();
    }

    int IRenderOptions.GetMode()
    {
        return GetMode();
    }

    double IRenderOptions.GetScaleX()
    {
        return GetScaleX();
    }

    double IRenderOptions.GetScaleY()
    {
        return GetScaleY();
    }

    bool IRenderOptions.GetIsLocked()
    {
        return GetIsLocked();
    }

    bool IRenderOptions.GetIsHidden()
    {
        return GetIsHidden();
    }

    int IRenderOptions.GetRank()
    {
        return GetRank();
    }

    int IRenderOptions.GetTotal()
    {
        return GetTotal();
    }

    int IRenderOptions.GetKind()
    {
        // The cast yields the underlying integer of the stored PageOrder, and a value that the
        // enum does not name passes through as its number.
        return (int)GetKind();
    }

    int? IRenderOptions.GetCount()
    {
        return GetCount();
    }
}
