/// <summary>
/// Reads the named manifest resource of an assembly into a byte array sized to the stream length,
/// calling Read repeatedly until the array is full.
/// </summary>
internal static class AssemblyResourceExtensions
{
	public static byte[] ReadManifestResource(this System.Reflection.Assembly a, string b)
	{
		System.IO.Stream manifestResourceStream = a.GetManifestResourceStream(b);
		byte[] array = new byte[manifestResourceStream.Length];
		int num = 0;
		while (num < array.Length)
		{
			num += manifestResourceStream.Read(array, num, array.Length - num);
		}
		return array;
	}
}
