/// <summary>
/// Implements the RC4 stream cipher. SetKey runs key scheduling over a 256-byte permutation and
/// resets both indices, and each Transform XORs bytes with the next keystream bytes. Because state
/// carries across calls, splitting data over several Transform calls matches one call. XOR is
/// symmetric, so the same steps encrypt and decrypt.
/// </summary>
internal sealed class Rc4Cipher {
	private int firstIndex;
	private int secondIndex;

	private byte[] key;

	private readonly byte[] state = new byte[256];

	private Rc4Cipher() { }

	public static Rc4Cipher Create() {
		return new Rc4Cipher();
	}

	public byte[] GetKey() {
		return key;
	}

	/// <summary>
	/// The key must be non-null and non-empty, because scheduling reads key[0] and wraps with
	/// key.Length.
	/// </summary>
	public void SetKey(byte[] key) {
		this.key = key;
		InitializeState();
	}

	private void InitializeState() {
		firstIndex = 0;
		secondIndex = 0;

		for (int i = 0; i < state.Length; i++) {
			state[i] = (byte)i;
		}

		int keyIndex = 0;
		int tempByte = 0;

		for (int i = 0; i < state.Length; i++) {
			tempByte = key[keyIndex] + state[i] + tempByte & 0xFF;

			var temp = state[i];
			state[i] = state[tempByte];
			state[tempByte] = temp;

			keyIndex = (keyIndex + 1) % key.Length;
		}
	}

	public void Transform(byte[] inputBuffer, int inputOffset, byte[] outputBuffer, int outputOffset, int count) {
		for (int i = 0; i < count; i++) {
			firstIndex = firstIndex + 1 & 0xFF;
			secondIndex = state[firstIndex] + secondIndex & 0xFF;

			var temp = state[firstIndex];
			state[firstIndex] = state[secondIndex];
			state[secondIndex] = temp;

			outputBuffer[i + outputOffset] = (byte)(inputBuffer[i + inputOffset] ^ state[state[firstIndex] + state[secondIndex] & 0xFF]);
		}
	}

	/// <summary>
	/// In-place form: output overwrites input at the same offset.
	/// </summary>
	public void Transform(byte[] buffer, int offset, int count) {
		Transform(buffer, offset, buffer, offset, count);
	}

	public void Transform(byte[] buffer) {
		Transform(buffer, 0, buffer, 0, buffer.Length);
	}
}
