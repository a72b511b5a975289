/*
 * Returns a status message only when the render context's xkm count is zero or less.
 */
namespace GemBox.Presentation.Dashboard
{
    internal sealed class StatusProvider : ValidatorBase
    {
        public StatusProvider()
        {
        }

        protected override string GetStatusMessage(bool flag, RenderContext context, ScanOptions options, ref ScanResult result, ref string first, ref string second, ref int count)
        {
            // count receives xkm in both outcomes; a positive count means no message (null).
            count = context.xkm;
            if (count > 0)
            {
                return null;
            }

            return StringResources.txe(20129589);
        }
    }
}
