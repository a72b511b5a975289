/// <summary>
/// Block transform: the Transform overloads process input piece by piece, and the Finish overloads
/// end the work, optionally with final input. The int-returning forms write into a caller's buffer
/// at an offset instead of returning a new array. SetParameter passes a payload by integer kind.
/// </summary>
internal interface CipherBlock
{
    byte[] Transform(byte[] input);
    byte[] Transform(byte[] input, int offset, int count);
    int Transform(byte[] input, int offset, int count, byte[] output);
    int Transform(byte[] input, int offset, int count, byte[] output, int outputOffset);
    byte[] Finish();
    int Finish(byte[] output, int outputOffset);
    byte[] Finish(byte[] input);
    byte[] Finish(byte[] input, int offset, int count);
    int Finish(byte[] input, int offset, int count, byte[] output);
    int Finish(byte[] input, int offset, int count, byte[] output, int outputOffset);
    void SetParameter(int kind, IBinaryPayload payload);
}
