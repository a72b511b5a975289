/*
 * Walks a chart element's tree upward to its owning ExcelChart and that chart's worksheet. It also
 * relinks child nodes: Assign and Release detach a previous child through AddChild(null) before
 * storing the new value and calling its AddChild with the parent.
 */
using GemBox.Spreadsheet;
using GemBox.Spreadsheet.Charts;

internal static class ChartFinder
{
	public static ExcelChart FindChart( ITreeNode node )
	{
		ExcelChart chart = node as ExcelChart;
		while( chart == null && node != null )
		{
			node = node.GetParent();
			chart = node as ExcelChart;
		}
		return chart;
	}

	public static ExcelWorksheet FindWorksheet( ITreeNode node )
	{
		ExcelChart chart = FindChart( node );
		if( chart != null )
			return chart.Worksheet;
		else
			return null;
	}

	public static T Assign<T>( ITreeNode parent, ref T child, T value ) where T : ITreeNode
	{
		if( child != null )
			child.AddChild( null );

		child = value;
		child.AddChild( parent );
		return child;
	}

	public static void Release<T>( ref T child ) where T : ITreeNode
	{
		child.AddChild( null );
		child = default(T);
	}
}
