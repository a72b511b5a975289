/*
 * Holds one BorderPair value, default until set, read by GetSlot and replaced by SetSlot.
 */
namespace GemBox.Document
{
    using Text;

	/// <exclude/>
	sealed class BorderGroup
    {
		private BorderPair slot;

		public BorderGroup()
		{
		}

		public BorderPair GetSlot()
		{
			return slot;
		}

		public void SetSlot(BorderPair value)
		{
			slot = value;
		}
	}
}
