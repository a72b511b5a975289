/*
 * Text function that keeps, in order, only the characters IsPrintable accepts and returns them as
 * a string token; empty input gives an empty string.
 */
using System.Text;

internal sealed class TextCleaner : TextFunction {
    public TextCleaner() {
    }
    public override Expression EvaluateText(string text) {
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < text.Length; i++) {
            char character = text[i];
            if (FunctionBase3.IsPrintable(character)) {
                builder.Append(character);
            }
        }
        return new StringPtg(builder.ToString());
    }
}
