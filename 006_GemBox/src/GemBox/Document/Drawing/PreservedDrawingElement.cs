/*
 * Preserves a drawing as GroupWrapper data held in cknj, which only code inside the assembly can
 * read or replace. CreateCopy builds a copy for a target document and passes it clhc()'s result
 * through clhd.
 */
using GemBox.Document.Drawing;

namespace GemBox.Document.Drawing
{
	public partial class PreservedDrawingElement : DrawingElement
	{
		internal PreservedDrawingElement(DocumentModel document)
		: base(document)
		{
		}

		internal GroupWrapper GetDrawingData()
		{
			return cknj;
		}

		internal void SetDrawingData(GroupWrapper value)
		{
			cknj = value;
		}

		public override ElementType ElementType
		{
			get { return ElementType.PreservedDrawingElement; }
		}

		internal override Element CreateCopy(DocumentModel document)
		{
			var returnValue = new PreservedDrawingElement(document);
			returnValue.clhd(clhc());
			return returnValue;
		}

		internal override void Accept(ElementVisitor visitor)
		{
			visitor.__n284780ed306f8c02d88f2796(this);
		}
	}
}
