/*
 * An abstract table that wraps an ILookupTable. Width, height, inside tests and pixel lookups pass
 * straight to Inner by default and are virtual, so subclasses can replace them. Offset, length,
 * hull adjustment, coverage, placement and kerning are left wholly to subclasses. A jagged string
 * table is built once in the static constructor. GetTableData exposes it, and Create registers it
 * under the key 'C' on a ConfigContext before building a NamedTable.
 */
using System;

internal abstract class NamedTableBase : IFilterSource, IPositioningTable, IPixelGrid, IEquatableStructure
{
    #region PublicAbstractMethods

    public abstract Int32 ComputeOffset(Int32 first, Int32 second);

    public abstract Int32 ComputeLength(Int32 first, Int32 second);

    public abstract ConvexHull Adjust(Int32 index, ConvexHull hull);

    public abstract Boolean IsCovered(Int32 first, Int32 second);

    public abstract Int32 GetPlacement(Int32 first, Int32 second, Int32 third);

    public abstract Int32 GetKerning(Int32 first, Int32 second, Int32 third);
	#endregion
    #region Fields

    /// <summary>
    /// Set only by the constructor and not checked for null. Each delegating member throws
    /// NullReferenceException if it is null.
    /// </summary>
    protected internal ILookupTable Inner;

	/// <summary>
	/// Nine rows of four strings, shared by every instance. The fourth entry of the last row is
	/// null, so readers of a row must allow for it.
	/// </summary>
	private static readonly String[][] tableData;
	#endregion
	#region Constructors

    public NamedTableBase(ILookupTable inner)
    {
        this.Inner = inner;
    }
    #endregion
	#region PublicMethods

    [global::System.Runtime.CompilerServices.SpecialName]
    public virtual Int32 GetWidth() { return this.Inner.GetWidth(); }

    [global::System.Runtime.CompilerServices.SpecialName]
    public virtual Int32 GetHeight() { return this.Inner.GetHeight(); }

    /// <summary>
    /// Returns the shared arrays themselves, so a change made through this result is seen by every
    /// later caller and by Create.
    /// </summary>
    public static String[][] GetTableData() { return NamedTableBase.tableData; }

    public virtual Boolean IsInside(Int32 x, Int32 y) { return this.Inner.IsInside(x, y); }

    public virtual SubdivisionNode GetPixel(Int32 x, Int32 y) { return this.Inner.GetPixel(x, y); }

    /// <summary>
    /// Registration happens on every call, before the table is built. The config itself is not
    /// handed to NamedTable; only inner, layout, header and the seven ranges are.
    /// </summary>
    public static NamedTableBase Create(ILookupTable inner, ConfigContext config, TileSizeLayout layout, TableHeader header, TableRange range1, TableRange range2, TableRange range3, TableRange range4, TableRange range5, TableRange range6, TableRange range7)
    {
	    config.Register('C', ConfigContext.FromTable(NamedTableBase.tableData));
	    return new NamedTable(inner, layout, header, range1, range2, range3, range4, range5, range6, range7);
    }
	#endregion

	#region StaticFields and Constants

	static NamedTableBase()
	{
		// Rows are read from resource strings once per process. Several rows repeat the same
		// second and fourth strings.
		tableData = new String[][]
				   {
					   new[]{ ResourceStrings.GetString(-1865191996), ResourceStrings.GetString(-1865197070), ResourceStrings.GetString(-1865197526), ResourceStrings.GetString(-1865197371)	}
					   ,
					   new[]{ ResourceStrings.GetString(-1865191982), ResourceStrings.GetString(-1865197367), ResourceStrings.GetString(-1865195663), ResourceStrings.GetString(-1865167978)	}
					   ,
					   new[]{ ResourceStrings.GetString(-1865191967), ResourceStrings.GetString(-1865197367), ResourceStrings.GetString(-1865195876), ResourceStrings.GetString(-1865167978)	}
					   ,
					   new[]{ ResourceStrings.GetString(-1865191950), ResourceStrings.GetString(-1865197367), ResourceStrings.GetString(-1865196191), ResourceStrings.GetString(-1865167978)	}
					   ,
					   new[]{ ResourceStrings.GetString(-1865192064), ResourceStrings.GetString(-1865197367), ResourceStrings.GetString(-1865196427), ResourceStrings.GetString(-1865167978)	}
					   ,
					   new[]{ ResourceStrings.GetString(-1865192046), ResourceStrings.GetString(-1865197367), ResourceStrings.GetString(-1865198813), ResourceStrings.GetString(-1865167978)	}
					   ,
					   new[]{ ResourceStrings.GetString(-1865192029), ResourceStrings.GetString(-1865198627), ResourceStrings.GetString(-1865198995), ResourceStrings.GetString(-1865192077)	}
					   ,
					   new[]{ ResourceStrings.GetString(-1865192103), ResourceStrings.GetString(-1865197782), ResourceStrings.GetString(-1865197736), ResourceStrings.GetString(-1865192077)	}
					   ,
					   new[]{ ResourceStrings.GetString(-1865195232), ResourceStrings.GetString(-1865198335), ResourceStrings.GetString(-1865198148), null	}
					   ,
				   };
	}
	#endregion
}
