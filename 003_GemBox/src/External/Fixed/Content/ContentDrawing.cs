/*
 * Base for drawings that carry a DrawingState, set only by the constructor.
 */
namespace External.Fixed.Content
{
	internal abstract class ContentDrawing : Drawing
	{
		DrawingState state;

		internal ContentDrawing(DrawingState state)
		{
			this.State = state;
		}

		public DrawingState State
		{
            get { return this.state; }
            private set { this.state = value; }
		}
	}
}
