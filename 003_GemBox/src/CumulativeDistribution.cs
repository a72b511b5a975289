/// <summary>
/// Evaluates by passing rate, period count, present value, future value and payment timing
/// unchanged to FinanceCalculator.Payment.
/// </summary>
internal sealed class CumulativeDistribution : NumericFunctionBase {

	public CumulativeDistribution() {}


	public override double Evaluate(double rate, double periods, double presentValue, double futureValue, bool payAtStart) {

		return FinanceCalculator.Payment(rate, periods, presentValue, futureValue, payAtStart);
	}
}
