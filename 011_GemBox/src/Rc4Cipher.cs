/// <summary>
/// Implements the RC4 stream cipher: SetKey runs the key schedule over a 256-byte permutation, and
/// each Transform call XORs its input with the next keystream bytes. The counters and the
/// permutation persist between calls, so consecutive calls continue one keystream, and applying the
/// same key from a fresh SetKey decrypts what it encrypted.
/// </summary>
internal sealed class Rc4Cipher
{
    private int indexI;

    private int indexJ;

    private byte[] key;

    private readonly byte[] state = new byte[256];

    private Rc4Cipher()
    {
    }

    public static Rc4Cipher Create()
    {
        return new Rc4Cipher();
    }

    public byte[] GetKey()
    {
        return key;
    }

    public void SetKey(byte[] value)
    {
        key = value;
        // Every key change resets both counters and rebuilds the permutation, so the keystream
        // restarts from its beginning; a key must be set before Transform.
        InitializeState();
    }

    private void InitializeState()
    {
        indexI = 0;
        indexJ = 0;
        for (int i = 0; i < state.Length; i++)
        {
            state[i] = (byte)i;
        }
        int keyIndex = 0;
        int swapIndex = 0;
        for (int j = 0; j < state.Length; j++)
        {
            // Key bytes are used cyclically, so a 5-byte key supplies key[0] through key[4]
            // repeatedly across the 256 swap steps.
            swapIndex = (key[keyIndex] + state[j] + swapIndex) & 0xFF;
            byte temp = state[j];
            state[j] = state[swapIndex];
            state[swapIndex] = temp;
            keyIndex = (keyIndex + 1) % key.Length;
        }
    }

    public void Transform(byte[] input, int inputOffset, byte[] output, int outputOffset, int count)
    {
        for (int i = 0; i < count; i++)
        {
            indexI = (indexI + 1) & 0xFF;
            indexJ = (state[indexI] + indexJ) & 0xFF;
            byte temp = state[indexI];
            state[indexI] = state[indexJ];
            state[indexJ] = temp;
            // Output and input may be the same array at the same offset, which the two shorter
            // overloads rely on, because each byte is read before it is written.
            output[i + outputOffset] = (byte)(input[i + inputOffset] ^ state[(state[indexI] + state[indexJ]) & 0xFF]);
        }
    }

    public void Transform(byte[] buffer, int offset, int count)
    {
        Transform(buffer, offset, buffer, offset, count);
    }

    public void Transform(byte[] buffer)
    {
        Transform(buffer, 0, buffer, 0, buffer.Length);
    }
}
