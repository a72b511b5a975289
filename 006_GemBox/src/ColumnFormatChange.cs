/// <summary>
/// A format-change revision that carries a table column collection, starting with an empty one;
/// SetColumns swaps the held collection reference for the one passed in.
/// </summary>
internal sealed class ColumnFormatChange : Revision2
{
   private GemBox.Document.Tables.TableColumnCollection columns;

   public ColumnFormatChange()
       : base(GemBox.Document.Tracking.RevisionType.FormatChange)
   {
      columns = new GemBox.Document.Tables.TableColumnCollection();
   }

   public GemBox.Document.Tables.TableColumnCollection GetColumns()
   {
      return columns;
   }

   public void SetColumns(GemBox.Document.Tables.TableColumnCollection value)
   {
      columns = value;
   }
}
