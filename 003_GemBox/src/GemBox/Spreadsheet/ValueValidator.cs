/*
 * Validates a value by copying the context's zvr into the count output. The value is accepted only
 * when that count is positive.
 */
using System;
namespace GemBox.Spreadsheet
{
    internal sealed class ValueValidator : ValidatorBase
    {
        public ValueValidator()
        {
        }
        protected override String ValidateValue(Boolean isNew, ValidationContext context, ValueSource source, ref ValueOptions options, ref String text, ref String message, ref Int32 count)
        {
            count = context.zvr;
            if (count > 0)
            {
                return null;
            }
            // A zero or negative count returns the text that gbe.apvl gives back.
            return gbe.apvl(-16229116);
        }
    }
}
