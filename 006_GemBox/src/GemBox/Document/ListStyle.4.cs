namespace GemBox.Document
{
	/// <summary>
	/// Represents list style.
	/// </summary>
	public sealed partial class ListStyle : Style, IStyleContent
	{
		/// <summary>
		/// Holds the owning list style together with its caption offset.
		/// </summary>
		internal sealed class ListLevelCollection
		{
			private readonly ListStyle parent;
			/// <summary>
			/// Stored unchanged from the constructor; the owning style supplies the value.
			/// </summary>
			private readonly int captionOffset;

			#region Constructor

			/// <summary>
			/// Initializes a new instance of the <see cref="ListLevelCollection"/> class.
			/// </summary>
			/// <param name="parent">The list style that owns this instance.</param>
			/// <param name="captionOffset">The offset.</param>
			public ListLevelCollection(ListStyle parent, int captionOffset)
			{
				this.parent = parent;
				this.captionOffset = captionOffset;
			}

			#endregion
		}
	}
}
