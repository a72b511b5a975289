/*
 * Wraps a package relationship and decides once, at construction, whether it has a data source:
 * this is true only when the target is a FontDescriptor whose package source is a PackageUri.
 * TryGetRange looks through rangeSources in order and returns the first one whose Contains accepts
 * the row index.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

internal sealed class ChartSourceInfo
{
    private readonly PackageRelationship relationship;
    private readonly bool hasDataSource;
    internal Dictionary<int, IndexedNode2> sourceMap;
    internal PackageRelationship[] rangeSources;

    public ChartSourceInfo(PackageRelationship xssfSheet)
    {
        relationship = xssfSheet;
        FontDescriptor xssfWorkbook = RelationshipHelper.GetTarget(xssfSheet) as FontDescriptor;
        // A null target, or a target that is not a FontDescriptor, gives false here.
        hasDataSource = xssfWorkbook != null && xssfWorkbook.GetPackage().GetSource() is PackageUri;
    }

    public PackageRelationship GetSource()
    {
        return relationship;
    }

    public bool HasDataSource()
    {
        return hasDataSource;
    }

    internal bool TryGetRange(int rowIndex, [NotNullWhen(true)] out PackageRelationship sheet)
    {
        // rangeSources is assigned from outside the class and must be set before this is called.
        for (int locali = 0; locali < rangeSources.Length; locali++)
        {
            PackageRelationship tIdSheet = rangeSources[locali];
            if (tIdSheet.Contains(rowIndex))
            {
                sheet = tIdSheet;
                return true;
            }
        }
        sheet = null;
        return false;
    }
}
