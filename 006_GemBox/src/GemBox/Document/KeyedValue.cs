/*
 * Stores a key fixed at construction plus a settable string and integer, and its override hands
 * back the string while passing the integer out through the result count.
 */
namespace GemBox.Document
{
	internal sealed class KeyedValue : ChoiceSetting
	{
		internal KeyedValue(string key)
		{
			this.key = key;
		}
		public int GetFieldCodeCase()
		{
			return count;
		}
		public void SetFieldCode(int fieldCode)
		{
			count = fieldCode;
		}
		public string GetFieldCode()
		{
			return text;
		}
		public void SetFieldCode(string fieldCode)
		{
			text = fieldCode;
		}
		public string GetKey()
		{
			return key;
		}
		protected override string __nd019ebb6c1da9b02b5f57a88(bool flag, RequestContext context, ResolveOptions options, ref OutputHolder output, ref string first, ref string second, ref int resultCount)
		{
			// Every other argument is ignored here.
			resultCount = GetFieldCodeCase();
			return GetFieldCode();
		}
	}
}
