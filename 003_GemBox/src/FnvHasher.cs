/// <summary>
/// Computes a 32-bit FNV-1a hash over each UTF-16 char of value; null gives 0.
/// </summary>
internal sealed class FnvHasher {
	internal static uint ComputeFnvHash(string value) {
		uint hash = default;
		if (value != null) {
			hash = 2166136261u;
			for (int i = 0; i < value.Length; i++)
				hash = (value[i] ^ hash) * 16777619u;
		}
		return hash;
	}
}
