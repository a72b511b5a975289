/*
 * Two private proxies expose a chart title's main and alternate text formatting through
 * TextFormatBinding. Each proxy reads and writes only its own field on the title: textFormatData
 * or altTextFormatData. Each also takes its parent from the matching GetTextFormatParent or
 * GetAltTextFormatParent, so the two formats are inherited and stored independently.
 */
namespace GemBox.Spreadsheet.Charts
{
	public
	sealed partial class ChartTitle : ITreeNode, IShapeSource, FormatTarget<Drawing.ShapeFormatData>, FormatTarget<DrawingML.TextFormatData>
	{
		private
		sealed class TitleTextFormatProxy : TextFormatBinding
		{
			private readonly ChartTitle title;

			internal
			TitleTextFormatProxy( ChartTitle factory ) : base( factory, factory.GetTextFormatParent(), factory, null )
			{
				title = factory;
			}
			protected override
			DrawingML.TextFormatData GetTextFormat()
			{
				return title.textFormatData;
			}
			protected override
			void SetTextFormat( DrawingML.TextFormatData value )
			{
				title.textFormatData = value;
			}
		}
		private
		sealed class TitleAltTextFormatProxy : TextFormatBinding
		{
			private readonly ChartTitle title;

			/// <summary>
			/// Same as the main proxy, but bound to the alternate parent and field.
			/// </summary>
			internal
			TitleAltTextFormatProxy( ChartTitle factory ) : base( factory, factory.GetAltTextFormatParent(), factory, null )
			{
				title = factory;
			}
			protected override
			DrawingML.TextFormatData GetTextFormat()
			{
				return title.altTextFormatData;
			}
			protected override
			void SetTextFormat( DrawingML.TextFormatData value )
			{
				title.altTextFormatData = value;
			}
		}
	}
}
