using System.Collections.ObjectModel;

namespace GemBox.Presentation
{
	/// <summary>
	/// Represents a collection of drawings.
	/// </summary>
	public sealed partial class DrawingCollection : Collection<Drawing>, IPlaceholderShape
	{
	}
}
