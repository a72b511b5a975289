/*
 * Declares a read-only contract that exposes a literal expression's value as an object.
 */
namespace GemBox.CalculationEngine.Expressions {
    internal interface ILiteralExpression {

        // Public properties.
        object Value {
            get;
        }
    }
}
