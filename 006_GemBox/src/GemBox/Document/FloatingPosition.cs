/*
 * Pairs a horizontal and a vertical position; setters replace either one, and Copy duplicates the
 * pair.
 */
namespace GemBox.Document
{
	internal sealed class FloatingPosition
	{
		#region Constructors (2) 

		/// <summary>
		/// Initializes a new instance of the <see cref="FloatingPosition"/> class.
		/// </summary>
		internal FloatingPosition()
		{
			// A new instance starts with both axes anchored to the margin, with type Absolute and
			// -1 as the numeric argument.
			this.SetHorizontalPosition(new HorizontalPosition(HorizontalPositionAnchor.Margin, -1, HorizontalPositionType.Absolute));
			this.SetVerticalPosition(new VerticalPosition(VerticalPositionAnchor.Margin, -1, VerticalPositionType.Absolute));
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FloatingPosition"/> class.
		/// </summary>
		private FloatingPosition(HorizontalPosition horizontalPosition, VerticalPosition verticalPosition)
		{
			this.SetHorizontalPosition(horizontalPosition);
			this.SetVerticalPosition(verticalPosition);
		}

		#endregion Constructors 

		#region Methods (5) 

		// Public Methods (5) 

		public HorizontalPosition GetHorizontalPosition()
		{
			return this.horizontalPosition;
		}

		public void SetHorizontalPosition(HorizontalPosition value)
		{
			this.horizontalPosition = value;
		}

		public VerticalPosition GetVerticalPosition()
		{
			return this.verticalPosition;
		}

		public void SetVerticalPosition(VerticalPosition value)
		{
			this.verticalPosition = value;
		}

		/// <summary>
		/// Hands the current two positions to the private constructor. Setting a position on either
		/// instance afterward replaces only that instance's field.
		/// </summary>
		internal FloatingPosition Copy()
		{
			return new FloatingPosition(this.GetHorizontalPosition(), this.GetVerticalPosition());
		}

		#endregion Methods 

		#region Fields (2) 

		// Private Fields (2) 

		private HorizontalPosition horizontalPosition;
		private VerticalPosition verticalPosition;
		#endregion Fields 
	}
}
