/// <summary>
/// Turns a string of digits and dashes into a bar pattern string with one or two check characters
/// appended. GetCalculatedCode validates the text and appends a weighted modulo-11 check character.
/// When the input has ten or more characters, it appends a second check character computed over the
/// extended value. It then maps each character through the symbols table, placing the result
/// between two start/stop symbols, and BuildName returns that pattern.
/// </summary>
internal sealed class CheckDigitBarcode : ValidatedText, IBarcodeEncoder
{
    /// <summary>
    /// Index 0-9 serves the digits, index 10 a dash, and index 11 the start/stop symbol placed at
    /// both ends.
    /// </summary>
    private readonly string[] symbols = new string[]
    {
        ResourceStrings.GetString(-1865220123),
        ResourceStrings.GetString(-1865220120),
        ResourceStrings.GetString(-1865220134),
        ResourceStrings.GetString(-1865220148),
        ResourceStrings.GetString(-1865220546),
        ResourceStrings.GetString(-1865220576),
        ResourceStrings.GetString(-1865220590),
        ResourceStrings.GetString(-1865220604),
        ResourceStrings.GetString(-1865220490),
        ResourceStrings.GetString(-1865220488),
        ResourceStrings.GetString(-1865220501),
        ResourceStrings.GetString(-1865220514)
    };

    public CheckDigitBarcode(string value)
    {
        this.stringValue = value;
    }

    private string GetCalculatedCode()
    {
        if(!ValidatedText.IsValid(this.stringValue.Replace(ResourceStrings.GetString(-1865220544), string.Empty)))
            this.Fail(ResourceStrings.GetString(-1865220536));

        int weight = 1;
        int sum;
        string result;
        int codeLength = 0;
        string value;

        value = this.stringValue;
        // Weights run 1..10 from the rightmost character and then wrap. A dash counts as 10, and
        // any other non-digit makes int.Parse throw. Example: "123" gives 3*1+2*2+1*3 = 10, and
        // since 10 % 11 is 10, a '-' is appended.
        for(int i = this.stringValue.Length - 1; i >= 0; i--)
        {
            if(weight == 11)
                weight = 1;

            if(this.stringValue[i] != '-')
                codeLength += (int.Parse(this.stringValue[i].ToString()) * weight++);
            else
                codeLength += (10 * weight++);
        }

        sum = codeLength % 11;

        value += sum == 10 ? "-" : sum.ToString();

        if(this.stringValue.Length >= 10)
        {
            weight = 1;
            int x = 0;

            for(int i = value.Length - 1; i >= 0; i--)
            {
                // This pass wraps after weight 9 and includes the first check character in its
                // sum.
                if(weight == 10)
                    weight = 1;

                if(value[i] != '-')
                    x += (int.Parse(value[i].ToString()) * weight++);
                else
                    x += (10 * weight++);
            }

            int sum2 = x % 11;

            value += sum2 == 10 ? "-" : sum2.ToString();
        }

        string binarySpacer = ResourceStrings.GetString(-1865221961);

        result = symbols[11] + binarySpacer;

        foreach(char val in value)
        {
            int i = val == '-' ? 10 : int.Parse(val.ToString());

            result += symbols[i];
            result += binarySpacer;
        }

        result += symbols[11];

        return result;
    }

    protected override string BuildName()
    {
        return GetCalculatedCode();
    }
}
