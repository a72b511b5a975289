/// <summary>
/// Fills a byte table of outputMax + 1 entries, each rounded half up. Indices up to outputMin
/// follow the straight line variance × i. Later indices follow the curve mult × (i /
/// outputMax)^interMax − bias.
/// </summary>
internal sealed class GammaTable : ShortTable {
    protected internal GammaTable(int outputMin, double variance, int outputMax, double mult, double interMax, double bias) : base(outputMax + 1, 0) {
        int i = -1;
        double iFactor = 1d / (float)outputMax;
        int iIntermediate;
        for (i = 0; i <= outputMin; i++) {
            Samples[i] = (byte)System.Math.Floor(variance * i + 0.5);
        }
        // Starts at outputMin + 1 because i keeps its value from the first loop.
        for (; i <= outputMax; i++) {
            iIntermediate = (int)System.Math.Floor(mult * System.Math.Pow(i * iFactor, interMax) - bias + 0.5);
            Samples[i] = (byte)iIntermediate;
        }
    }
    public static GammaTable CreateGammaTable(int outputMin, double variance, int outputMax, double mult, double interMax, double bias) {
        return new GammaTable(outputMin, variance, outputMax, mult, interMax, bias);
    }
}
