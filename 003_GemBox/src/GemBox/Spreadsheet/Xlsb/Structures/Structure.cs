/*
 * Base for binary structures: each one serializes itself to a BWriter. ToString wraps the
 * subclass's ContentToString lines between [TypeName] and [/TypeName]. For example, a BrtColSpan
 * with columns 1 and 3 prints four lines.
 */
using System.Text;

namespace GemBox.Spreadsheet.Xlsb.Structures
{
	#region Structure

	internal abstract class Structure
	{
		#region Methods

		public abstract void Serialize(BWriter writer);

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			this.ToString(sb);
			return sb.ToString();
		}

		public void ToString(StringBuilder sb)
		{
			string typeName = this.GetType().Name;
			sb.AppendLine($"[{typeName}]");
			this.ContentToString(sb);
			sb.AppendLine($"[/{typeName}]");
		}

		protected virtual void ContentToString(StringBuilder sb)
		{
		}

		#endregion
	}

	#endregion
}
