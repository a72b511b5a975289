/*
 * Collects drawing elements for an owning element and keeps a separate element owner that SetOwner
 * stores and GetOwner returns.
 */
namespace GemBox.Document.Drawing
{
	internal sealed class DrawingElementCollection : ElementCollection<DrawingElement>
	{
		internal DrawingElementCollection(Element owner) : base(owner)
		{

		}

		internal ElementOwner GetOwner ()
		{
			return elementOwner;
		}

		/// <summary>
		/// Replaces any earlier owner without checking the new value.
		/// </summary>
		internal void SetOwner (ElementOwner owner)
		{
			elementOwner = owner;
		}

		ElementOwner elementOwner;
	}
}
