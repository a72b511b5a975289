/// <summary>
/// EAN-8 barcode symbology
/// </summary> 
internal sealed class Ean8Writer : ValidatedText, IBarcodeEncoder, IBarcodeOptions
{
    /// <summary>
    /// Five-character patterns for the digits in the first half, indexed by digit value.
    /// </summary>
    private readonly string[] zerosTable = new string[]
    {
        "11000", // 0
        "00011",   
        "00101",
        "00110",
        "01001",
        "01010",
        "01100",
        "10001",
        "10010",
        "10100"  
    };

    /// <summary>
    /// Three-character patterns for the digits in the second half, indexed by digit value.
    /// </summary>
    private readonly string[] framesTable = new string[]
    {
        "111",  // 0
        "000",   
        "001",
        "010",
        "011",
        "100",
        "101",
        "110",
        "111",
        "111"
    };

    /// <summary>
    /// Validation and Fail run before CheckInput, so a seven-digit input gets its check digit only
    /// after passing ValidatedText.IsValid.
    /// </summary>
    public Ean8Writer(string i_dataToEncode)
    {
        dataToEncode = i_dataToEncode;

        if (!ValidatedText.IsValid(dataToEncode))
            Fail(ResourceStrings.GetString(-1865231100));

        CheckInput();
    }

    /// <summary>
    /// Appends the check digit to seven-digit input.
    /// </summary>
    private void CheckInput()
    {
        // Only seven-digit input is extended. Eight-digit input is kept as given, and its last
        // digit is not verified.
        if (dataToEncode.Length == 7)
        {
            int checkSum = 0;
            int  BarInt = 0;
            // Digits at positions 0, 2, 4 and 6 are weighted 3, and those at 1, 3 and 5 are
            // weighted 1. For '1234567' this gives 3*(1+3+5+7)=48 plus 2+4+6=12, so the sum is 60.
            // Then 60 % 10 = 0 and 10 - 0 = 10, which is mapped to 0, giving '12345670'.
            for (int b = 0; b <= 6; b += 2)
               checkSum += (int.Parse(dataToEncode.Substring(b, 1)) * 3);
            for (int a = 1; a <= 5; a += 2)
               checkSum += int.Parse(dataToEncode.Substring(a, 1));
   
            BarInt = (checkSum % 10);
            BarInt = 10 - BarInt;
            if (BarInt == 10)
                BarInt = 0;

            dataToEncode  += BarInt.ToString(); 
        }
    }

    /// <summary>
    /// Three guard patterns, each 3 wide, at offsets 0, 32 and 64.
    /// </summary>
    public System.Collections.Generic.IList<GuardPattern> GetGuardPatterns()
    {
        return new System.Collections.Generic.List<GuardPattern> { new GuardPattern(0, 3), new GuardPattern(32, 3), new GuardPattern(64, 3) };
    }

    public System.Collections.Generic.IList<int> GetGuardPositions()
    {
        return new int[] { 0, 4, 8 };
    }

    protected override string BuildName()
    {
        return makeBar(dataToEncode);
    }

    /// <summary>
    /// Builds '|0|', then the first half of the digits through zerosTable, then '|10|', then the
    /// second half through framesTable, then '|0|'. With 8 digits each half has 4; with 7 the first
    /// half has 3 (7/2) and the second has 4.
    /// </summary>
    private string makeBar(string input)
    {
        if (input.Length != 8 && input.Length != 7)
            Fail(ResourceStrings.GetString(-1865231001));

        string barcodeValue = "|0|";

        for (int i = 0; i < input.Length / 2; i++)
            barcodeValue += zerosTable[int.Parse(input[i].ToString())];

        barcodeValue += "|10|";

        for (int l = input.Length / 2; l < input.Length; l++)
            barcodeValue += framesTable[int.Parse(input[l].ToString())];

        barcodeValue += "|0|";

        return barcodeValue;
    }
}
