/*
 * Immutable bundle of an input count, an output count and a calculator operation; the stack
 * contexts read the two counts when they load inputs and save outputs.
 */
namespace GemBox.Pdf.Functions
{
    internal class PdfPostScriptData
    {
        public PdfPostScriptData(int inputCount, int outputCount, PdfPostScriptCalculatorOperation calculatorOperation)
        {
            CalculatorOperation = calculatorOperation;
            InputCount = inputCount;
            OutputCount = outputCount;
        }

        public PdfPostScriptCalculatorOperation CalculatorOperation { get; }

        public int InputCount { get; }

        public int OutputCount { get; }
    }
}
