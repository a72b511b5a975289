/*
 * Encodes a 13- or 14-digit number as a barcode string. The constructor stores the value and, when
 * it has exactly 13 digits, appends a check digit computed with alternating weights of 3 and 1.
 * Encode, reached through BuildName, checks the length and validity and then takes the digits in
 * pairs. For each pair it interleaves the two digits' patterns character by character and maps
 * each character to a resource string. That string depends on whether the character is 'N' and on
 * whether it sits in an odd or even place. Start and stop strings wrap the result.
 */
#nullable disable
using GemBox.Document;

internal sealed class PostalBarcode : ValidatedText, IBarcodeEncoder
{
    /// <summary>
    /// Ten patterns, indexed by digit value 0 to 9; each digit of Value picks one by being parsed
    /// as an integer.
    /// </summary>
    private readonly string[] digitPatterns = new[]
    {
        ResourceStrings.GetString(-1865233614), ResourceStrings.GetString(-1865233626),
        ResourceStrings.GetString(-1865233622), ResourceStrings.GetString(-1865233634),
        ResourceStrings.GetString(-1865233662), ResourceStrings.GetString(-1865233546),
        ResourceStrings.GetString(-1865233542), ResourceStrings.GetString(-1865233554),
        ResourceStrings.GetString(-1865233582), ResourceStrings.GetString(-1865233594)
    };

    public PostalBarcode(string value)
    {
        Value = value;
        AppendCheckDigit();
    }
    
    private string Encode()
    {
        if (Value.Length > 14 || Value.Length < 13)
            Fail(ResourceStrings.GetString(-1865233590));
        if (!IsValid(Value))
            Fail(ResourceStrings.GetString(-1865233525));
        string barcode = ResourceStrings.GetString(-1865233432);
        // The loop steps by two, so Value is read as digit pairs; a 14-digit value gives seven
        // pairs.
        for (int i = 0; i < Value.Length; i += 2)
        {
            bool first = true;
            string oddDigitCodes = digitPatterns[int.Parse(Value[i].ToString())];
            string evenDigitCodes = digitPatterns[int.Parse(Value[i + 1].ToString())];
            string eanCodes = string.Empty;
            //merge two digit codes
            while (oddDigitCodes.Length > 0)
            {
                // Takes the first character of the odd digit's pattern, then the first of the even
                // digit's, and repeats until the odd pattern is used up.
                eanCodes += oddDigitCodes[0].ToString() + evenDigitCodes[0].ToString();
                oddDigitCodes = oddDigitCodes.Substring(1);
                evenDigitCodes = evenDigitCodes.Substring(1);
            }
            foreach (char ch in eanCodes)
            {
                // first flips on every character, so characters from the odd digit use the first
                // pair of strings and those from the even digit use the second.
                if (first)
                {
                    if (ch == 'N')
                    {
                        barcode += ResourceStrings.GetString(-1865220809);
                    }
                    else
                    {
                        barcode += ResourceStrings.GetString(-1865220975);
                    }
                }
                else
                {
                    if (ch == 'N')
                    {
                        barcode += ResourceStrings.GetString(-1865221961);
                    }
                    else
                    {
                        barcode += ResourceStrings.GetString(-1865220398);
                    }
                }
                first = !first;
            
            }
        }
        barcode += ResourceStrings.GetString(-1865233443);
        return barcode; 
    }

    private void AppendCheckDigit()
    {
        if (Value.Length == 13)
        {
            int checkSum = 0;
            for (int i = 0; i <= Value.Length - 1; i++)
            {
                int int16 = int.Parse(Value.Substring(i, 1));
                // Even positions 0, 2, 4 and so on weigh 3, and odd positions weigh 1. E.g.
                // "0000000000001" has its only 1 at position 12, so the sum is 3, 3 % 10 is 3, 10
                // - 3 is 7, and "7" is appended.
                checkSum = checkSum + int16 * ((i == 0 || i % 2 == 0) ? 3 : 1);
            }
            int CheckSumDigit = checkSum % 10;
            CheckSumDigit = 10 - CheckSumDigit;
            // A sum that is a multiple of 10 gives 10 here, which is folded to 0 so the check
            // digit stays one character.
            if (CheckSumDigit == 10)
            {
                CheckSumDigit = 0;
            }
            Value += CheckSumDigit.ToString();
        }
    }

    protected override string BuildName()
    {
        return Encode();
    }
}
