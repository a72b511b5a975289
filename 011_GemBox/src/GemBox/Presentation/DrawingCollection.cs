using System.Collections.ObjectModel;

namespace GemBox.Presentation
{
	/// <summary>
	/// Represents a collection of drawings.
	/// </summary>
	public sealed class DrawingCollection : Collection<Drawing>, IPlaceholderShape
	{
	}
}
