/*
 * Stores a path fixed at construction plus a settable title and count, and hands the stored title
 * and count back through the ReadTitle override.
 */
namespace GemBox.Spreadsheet
{
	internal sealed partial class PageEntry : NamedObject
	{ 
		internal PageEntry(string path) 
		{ 
			acio = path; 
		} 

		public int GetCount() 
		{ 
			return acim; 
		} 

		public void SetCount(int count) 
		{ 
			acim = count; 
		} 

		public string GetTitle() 
		{ 
			return acin; 
		} 

		public void SetTitle(string title) 
		{ 
			acin = title; 
		} 

		public string GetPath() 
		{ 
			return acio; 
		} 

		/// <summary>
		/// Ignores its other arguments; only count is overwritten, and the stored title is
		/// returned.
		/// </summary>
		protected override string ReadTitle(bool flag, glh source, aco context, ref djn state, ref string prefix, ref string suffix, ref int count)
		{
			count = GetCount(); 

			return GetTitle(); 
		}
	}
}
