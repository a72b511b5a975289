/*
 * Owns four stores created with the instance and returned by reference from its getters.
 * GetValueByName finds the first entry in item.sfd() whose beim() equals name and converts the
 * entry at the same index in state.GetItems() to T.
 */
using System;

internal sealed class RecordStores
{
    private readonly ItemGroup primaryStore = new ItemGroup();
    private readonly RichValueTable2 secondaryStore = new RichValueTable2();
    private readonly ReportState tertiaryStore = new ReportState();
    private readonly DrawingState2 quaternaryStore = new DrawingState2();

    public ItemGroup GetPrimaryStore()
    {
        return this.primaryStore;
    }

    public RichValueTable2 GetSecondaryStore()
    {
        return this.secondaryStore;
    }

    public ReportState GetTertiaryStore()
    {
        return this.tertiaryStore;
    }

    public DrawingState2 GetQuaternaryStore()
    {
        return this.quaternaryStore;
    }

    public static T GetValueByName<T>(ParseState state, string name, FilterItem item)
    {
        for (int index = 0; index < item.sfd().Count; ++index)
        {
            // The string comparison is ordinal and case-sensitive. With no match, default(T) is
            // returned, and Convert.ChangeType throws if the value cannot become T.
            if (item.sfd()[index].beim() == name)
                return (T)Convert.ChangeType(state.GetItems()[index].nki(), typeof(T));
        }
        return default (T);
    }
}
