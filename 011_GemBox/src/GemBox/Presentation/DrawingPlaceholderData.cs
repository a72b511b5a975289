/*
 * Holds the settings of one drawing placeholder as mutable properties. Clone copies the five
 * properties into a new instance.
 */
using System;

namespace GemBox.Presentation {

	internal sealed class DrawingPlaceholderData {
		
		PlaceholderType _type;
		UInt32? _index;
		bool _isHasCustomPrompt;
		PlaceholderSize _size;
		bool _isOrientationVertical;

		public DrawingPlaceholderData() {
			
		}

		public PlaceholderType Type {
			get { return _type; }
			set { _type = value; }
		}

		public UInt32? Index {
			get { return _index; }
			set { _index = value; }
		}
		
		public Boolean IsHasCustomPrompt {
			get { return _isHasCustomPrompt; }
			set { _isHasCustomPrompt = value; }
		}

		public PlaceholderSize Size {
			get { return _size; }
			set { _size = value; }
		}
		
		public Boolean IsOrientationVertical {
			get { return _isOrientationVertical; }
			set { _isOrientationVertical = value; }
		}

		/// <summary>
		/// Assigns each property of the source to a new instance, so later assignments on either
		/// object do not affect the other.
		/// </summary>
		public DrawingPlaceholderData Clone() {
			
			DrawingPlaceholderData clone = new DrawingPlaceholderData();
			clone.Type = Type;
			clone.Index = Index;
			clone.IsHasCustomPrompt = IsHasCustomPrompt;
			clone.Size = Size;
			clone.IsOrientationVertical = IsOrientationVertical;
			
			return clone;
		}
	}
}
