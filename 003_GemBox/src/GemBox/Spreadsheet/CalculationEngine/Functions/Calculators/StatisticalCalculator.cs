/*
 * Numeric helpers for statistical spreadsheet functions: descriptive statistics over lists of
 * doubles, and a log-gamma routine feeding the beta function and the regularized incomplete beta.
 * That incomplete beta drives the Student's t and F distributions, next to normal-distribution
 * approximations and linear regression. Inverses are found by bisection, either by recursive
 * halving with a fixed step cap or by an iterative search against a tolerance. Invalid arguments
 * raise SpreadsheetCalculationException with the Number error. The only static field is a z-value
 * lookup table that no method writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GemBox.Spreadsheet.CalculationEngine.Functions.Calculators
{
	internal static class StatisticalCalculator
	{
		/// <summary>
		/// Population covariance as mean(x·y) − mean(x)·mean(y). Example: x={1,2,3}, y={2,4,6} give
		/// products {2,8,18} with mean 28/3; subtracting 2·4 leaves 4/3. Unequal lengths raise
		/// Number, and empty lists raise it through Mean.
		/// </summary>
		public static double Covar(IList<double> arrayX, IList<double> arrayY)
		{
			if (arrayX.Count != arrayY.Count)
				throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number,
					"Lengths of parameters 'arrayX' and 'arrayY' must match.");

			double[] xTIMESy = new double[arrayX.Count];

			for (int i = 0; i < arrayX.Count; i++)
			{
				xTIMESy[i] = arrayX[i] * arrayY[i];
			}

			double valuE1 = Mean(xTIMESy);
			double valuE2 = Mean(arrayX);
			double valuE3 = Mean(arrayY);

			// Returns the covariance of variables arrayX and arrayY.
			return valuE1 - valuE2 * valuE3;
		}

		/// <summary>
		/// Natural log of the gamma function from a fixed-coefficient series: a base term plus each
		/// coefficient divided by n+1 through n+6, combined with a log correction term. Negative n
		/// raises Number.
		/// </summary>
		public static double GammLn(double n)
		{
			double[] cof =
			{
				76.18009172947146, -86.50532032941678, 24.01409824083091,
				-1.231739572450155, 0.001208650973866179, -5.395239384953e-06
			};

			if (n < 0)
				throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number,
					"Parameter 'n' cannot be a negative value.");

			double tmp, ser, y, stp, x;

			x = y = n;
			tmp = x + 5.5;
			tmp -= (x + 0.5) * Math.Log(tmp);
			ser = 1.000000000190015;

			for (int j = 0; j <= 5; j++)
			{
				// Pre-increment makes the divisors n+1 … n+6, one per coefficient.
				ser += cof[j] / ++y;
			}

			stp = 2.5066282746310007 * ser / x;

			return -tmp + Math.Log(stp);
		}

		/// <summary>
		/// ln(1+x); for |x| ≤ 1e-4 it uses the two-term series x − x²/2, because forming 1+x loses
		/// the digits of a tiny x. Returns NaN for x ≤ −1.
		/// </summary>
		public static double Log1p(double x)
		{
			if (x <= -1.0) return double.NaN;

			if (Math.Abs(x) > 1e-4)
			{
				return Math.Log(1.0 + x);
			}

			return (-0.5 * x + 1.0) * x;
		}

		/// <summary>
		/// Beta function as exp(lnΓ(m) + lnΓ(n) − lnΓ(m+n)); working in logs keeps large arguments
		/// from overflowing.
		/// </summary>
		public static double BetaFunction(double m, double n)
		{
			return Math.Exp(GammLn(m) + GammLn(n) - GammLn(m + n));
		}


		/// <summary>
		/// Evaluates the continued fraction of the incomplete beta function. Each pass applies one
		/// even and one odd term, updates the ratios c and d and multiplies their product into qap.
		/// Fpmin replaces near-zero c or d, so no division by zero occurs. The loop stops once a
		/// step changes qap by a factor within Eps of 1; if 100 passes run without that, Number is
		/// raised.
		/// </summary>
		public static double BetaCF(double A, double B, double X)
		{
			const int Maxit = 100;
			const double Eps = 3e-7;
			const double Fpmin = 1e-30;

			double c, d, del;
			int i, m2;
			double qap;

			double qab = A + B;
			double aa, qam;
			double qma = A + 1.0;

			qam = A - 1.0;
			c = 1.0;
			// d starts from the fraction's first term and is clamped before it is inverted.
			d = 1.0 - qab * X / qma;

			if (Math.Abs(d) < Fpmin)
				d = Fpmin;

			d = 1.0 / d;
			qap = d;

			for (i = 1; i <= Maxit; i++)
			{
				m2 = 2 * i;
				aa = i * (B - i) * X / ((qam + m2) * (A + m2));
				d = 1.0 + aa * d;

				if (Math.Abs(d) < Fpmin)
					d = Fpmin;

				c = 1.0 + aa / c;

				if (Math.Abs(c) < Fpmin)
					c = Fpmin;

				d = 1.0 / d;
				qap *= d * c;
				aa = -(A + i) * (qab + i) * X / ((A + m2) * (qma + m2));
				d = 1.0 + aa * d;

				if (Math.Abs(d) < Fpmin)
					d = Fpmin;

				c = 1.0 + aa / c;

				if (Math.Abs(c) < Fpmin)
					c = Fpmin;

				d = 1.0 / d;
				del = d * c;
				qap *= del;

				if (Math.Abs(del - 1.0) < Eps)
					break;
			}

			// i exceeds Maxit only when the loop ran out without reaching the break.
			if (i > Maxit)
				throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number,
					"Value 'm' cannot be greater than MAXIT.");

			return qap;
		}

		/// <summary>
		/// Returns the bell term exp(−t²/2) scaled by a constant factor; it is symmetric in t,
		/// which the reflection in StandardNormalDistribution relies on.
		/// </summary>
		public static double StandardNormalDistributionFunction(double t)
		{
			return 0.398942280401433 * Math.Exp(-t * t / 2);
		}

		/// <summary>
		/// Regularized incomplete beta I_X(A,B). bt is the prefactor X^A(1−X)^B/B(A,B), built in
		/// log space. At the endpoints bt is zero, so for positive A and B, X=0 returns 0 and X=1
		/// returns 1.
		/// </summary>
		public static double BetaIncomplete(double A, double B, double X)
		{
			if (X < 0 || X > 1)
				throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number,
					"Parameter 'x' must be between 0.0 and 1.0.");

			double bt;

			if (X == 0 || X == 1)
				bt = 0;
			else
				bt = Math.Exp(
					GammLn(A + B) - GammLn(A) - GammLn(B) + A * Math.Log(X) + B * Math.Log(1 - X));

			// The fraction converges fastest below (A+1)/(A+B+2); above that point the symmetry
			// I_X(A,B) = 1 − I_{1−X}(B,A) is used with swapped arguments.
			if (X < (A + 1) / (A + B + 2))
				return bt * BetaCF(A, B, X) / A;
			else
				return 1 - bt * BetaCF(B, A, 1 - X) / B;
		}

		/// <summary>
		/// Exchange sort that reorders the caller's list in place into ascending order with O(n²)
		/// comparisons; the ref parameter itself is never reassigned.
		/// </summary>
		public static void Sort(ref IList<double> values)
		{
			double temp;

			for (int i = 0; i < values.Count; i++)
			{
				for (int j = i + 1; j < values.Count; j++)
				{
					if (values[i] > values[j])
					{
						temp = values[i];
						values[i] = values[j];
						values[j] = temp;
					}
				}
			}
		}

		/// <summary>
		/// Sorts the given list in place, so the caller sees it reordered. Example: {4,1,3,2} sorts
		/// to {1,2,3,4}, middleIndex is 2, and the even count averages 2 and 3 into 2.5; {3,1,2}
		/// returns index 1, which is 2.
		/// </summary>
		public static double Median(IList<double> values)
		{
			if (values.Count == 0)
				throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number,
					"Parameter 'values' cannot be empty.");

			Sort(ref values);

			int middleIndex = values.Count / 2;

			if (values.Count % 2 == 0)
				return (values[middleIndex - 1] + values[middleIndex]) / 2;
			else
				return values[middleIndex];
		}

		public static double Mean(IList<double> values)
		{
			if (values.Count == 0)
				throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number,
					"Parameter 'values' cannot be empty.");

			double sum = 0;

			foreach (double value in values)
			{
				sum += value;
			}

			return sum / values.Count;
		}

		/// <summary>
		/// Sum of squared deviations from the mean, divided by n−1 for a sample or by n for a
		/// population. Example {1,2,3}: mean 2, squares sum to 2, giving 1 as a sample or 2/3 as a
		/// population. One value with sampleVariance gives 0/0, which is NaN.
		/// </summary>
		public static double Variance(IList<double> values, bool sampleVariance)
		{
			if (values.Count < 1)
				throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number,
					"Parameter 'values' cannot be empty.");

			double variance = 0;
			double mean = Mean(values);

			foreach (double value in values)
			{
				variance += (value - mean) * (value - mean);
			}

			if (sampleVariance)
				return variance / (values.Count - 1);

			return variance / values.Count;
		}

		public static double StandardDeviation(IList<double> values, bool sampleVariance)
		{
			return Math.Sqrt(Variance(values, sampleVariance));
		}

		/// <summary>
		/// Tail probability of Student's t: two-tailed it equals I_{n/(n+x²)}(n/2, 1/2), and
		/// one-tailed it is half that. x is made absolute, so its sign is ignored, and n above 300
		/// is clamped to 300. Example x=0: the beta argument is 1, so two-tailed gives 1 and
		/// one-tailed 0.5.
		/// </summary>
		public static double StudentsDistribution(double x, int n, bool oneTailed)
		{
			x = Math.Abs(x);

			if (n > 300) n = 300;

			if (n < 1)
				throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number,
					"Parameter 'n' must be a positive number.");

			double incBeta = 1 - BetaIncomplete(n / 2.0, 0.5, n / (n + x * x));

			if (oneTailed)
				return ((1 - incBeta) / 2);

			return 1 - incBeta;
		}

		/// <summary>
		/// Left-tail t CDF as I_v(n/2, n/2) with v = (x + √(x²+n)) / (2√(x²+n)). Example x=0:
		/// v=0.5, and the symmetric beta gives 0.5.
		/// </summary>
		public static double CumulativeStudentsDistributuion(double x, int n)
		{
			if (n < 1)
				throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number,
					"Parameter 'n' must be a positive number.");

			double sqrtXsquaredPlusN = Math.Sqrt((x * x) + n);
			double valueX = (x + sqrtXsquaredPlusN) / (2 * sqrtXsquaredPlusN);
			double cumulativeStudentsDistribution = BetaIncomplete(n / 2.0, n / 2.0, valueX);

			return cumulativeStudentsDistribution;
		}

		/// <summary>
		/// t density computed in log space as lnΓ((n+1)/2) − ½ln(nπ) − lnΓ(n/2) −
		/// ((n+1)/2)·ln(1+x²/n), then exponentiated.
		/// </summary>
		public static double ProbabilityDensityStudentsDistributuion(double x, int n)
		{
			double gammaHalfOfNPlus1 = GammLn((n + 1) / 2.0);
			double piAndDegreesOfFreedom = 0.5 * Math.Log((n * Math.PI)) + GammLn(n / 2.0);

			return Math.Exp(gammaHalfOfNPlus1 - piAndDegreesOfFreedom -
			              ((n + 1) / 2.0) * Log1p((x * x) / n));
		}

		/// <summary>
		/// Standard normal CDF Φ(z). For |z| ≤ 7, a five-coefficient polynomial in t = 1/(1+p|z|)
		/// times the bell term gives the upper-tail mass. Subtracting it from 1 yields Φ(|z|),
		/// which is reflected for z ≤ 0. Below −7 a tail asymptote is used, and above 7 the method
		/// returns 1 − Φ(−z), which lands in that asymptote branch. Example z=0: t=1, the
		/// coefficients sum to about 1.2533, the product is about 0.5, and 0.5 is returned.
		/// </summary>
		public static double StandardNormalDistribution(double zValue)
		{
			var b = new double[] {0.31938153, -0.356563782, 1.781477937, -1.821255978, 1.330274429};
			double temp;

			if (zValue < -7.0)
				temp = StandardNormalDistributionFunction(zValue) /
				       Math.Sqrt(1.0 + zValue * zValue);
			else if (zValue > +7.0)
				temp = 1.0 - StandardNormalDistribution(-zValue);
			else
			{
				double p = 0.2316419;

				temp = 1.0 / (1.0 + p * Math.Abs(zValue));
				temp =
					1.0 - (StandardNormalDistributionFunction((zValue)) *
					       ((temp * (b[0] + temp *
						         (b[1] + temp * (b[2] + temp * (b[3] + temp * b[4])))))));
				if (zValue <= 0.0)
					temp = 1.0 - temp;
			}

			return temp;
		}

		/// <summary>
		/// Right-tail F probability as I_{n2/(n2+n1·x)}(n2/2, n1/2). It falls from 1 at x=0 toward
		/// 0 as x grows, and both ends are returned directly.
		/// </summary>
		public static double FDistribution(double x, int freedom1, int freedom2)
		{
			if (x < 0)
				throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number,
					"Parameter 'x' cannot be a negative value.");

			if (freedom1 <= 0)
				throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number,
					"Parameter 'freedom1' must be a positive value.");

			if (freedom2 <= 0)
				throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number,
					"Parameter 'freedom2' must be a positive value.");

			if (x == 0)
				return 1;
			else if (x == double.PositiveInfinity)
				return 0;
			else
				return BetaIncomplete(freedom2 / 2.0, freedom1 / 2.0,
					freedom2 / (freedom2 + freedom1 * x));
		}

		/// <summary>
		/// Finds the x whose two-tailed t probability equals the input, by bisection over [0,
		/// 100000]. Probability 0 maps to +∞ and 1 maps to 0 before the range check.
		/// </summary>
		public static double StudentsDistributionInverse(double probability, int n)
		{
			if (probability == 0)
				return double.PositiveInfinity;
			if (probability == 1)
				return 0;
			if (probability < 0 || probability > 1)
				throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number,
					"Parameter 'probability' must be between 0.0 and 1.0.");

			int step = 0;

			return StudentsDistributionSearch(probability, n, step, 0, 100000);
		}

		/// <summary>
		/// The two-tailed probability decreases as val grows, so a result at or below the target
		/// puts the answer at or left of val, and the upper half is dropped. After 100 halvings the
		/// current midpoint is returned.
		/// </summary>
		public static double StudentsDistributionSearch(double probability, int n, int step,
			double start, double end)
		{
			step++;
			double val = (start + end) / 2;
			double result = StudentsDistribution(val, n, false);

			// To protect from infinite recusion
			if (step > 100)
				return val;

			if (result <= probability)
				return StudentsDistributionSearch(probability, n, step, start, val);
			else
				return StudentsDistributionSearch(probability, n, step, val, end);
		}

		/// <summary>
		/// Inverse standard normal CDF by rational approximation; inputs outside [0.00001, 0.99999]
		/// raise Number. Near the centre (|p−0.5| &lt; 0.42), p−0.5 times a ratio of polynomials in
		/// (p−0.5)² is used. In the tails the smaller of p and 1−p goes through ln(−ln r) into a
		/// polynomial, and the sign is restored from p−0.5. Example p=0.5: z=0, so 0 is returned.
		/// </summary>
		public static double StandardNormalDistributionInverse(double probability)
		{
			if (probability < 0.00001 || probability > 0.99999)
				throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number,
					"Parameter 'probability' must be between 0.00001 and 0.99999.");

			var a = new double[]
			{2.50662823884, -18.61500062529, 41.39119773534, -25.44106049637};

			var b = new double[]
			{-8.4735109309, 23.08336743743, -21.06224101826, 3.13082909833};

			var c = new double[]
			{
				0.3374754822726147, 0.9761690190917186, 0.1607979714918209, 0.0276438810333863,
				0.0038405729373609, 0.0003951896511919, 0.0000321767881768, 0.0000002888167364,
				0.0000003960315187
			};

			double r;
			double z = probability - 0.5;

			if (Math.Abs(z) < 0.42)
			{
				r = z * z;
				r = z * (((a[3] * r + a[2]) * r + a[1]) * r + a[0]) /
				    ((((b[3] * r + b[2]) * r + b[1]) * r + b[0]) * r + 1.0);
				return r;
			}

			r = probability;

			if (z > 0.0)
				r = 1.0 - probability;

			r = Math.Log(-Math.Log(r));
			r = c[0] + r * (c[1] + r * (c[2] + r * (c[3] + r *
			                                       (c[4] + r * (c[5] + r * (c[6] + r * (c[7] +
				                                       r *
				                                       c[8])))))));
			if (z < 0.0)
				r = -r;
			return (r);
		}

		/// <summary>
		/// Same pattern as the t inverse: FDistribution is bisected over [0, 10000], with 0 and 1
		/// handled first.
		/// </summary>
		public static double FDistributionInverse(double probability, int m, int n)
		{
			if (probability == 0)
				return double.PositiveInfinity;
			if (probability == 1)
				return 0;
			if (probability < 0 || probability > 1)
				throw new SpreadsheetCalculationException(SpreadsheetCalculationError.Number,
					"Parameter 'probability' must be between 0.0 and 1.0.");

			int step = 0;

			return FDistributionSearch(probability, m, n, step, 0, 10000);
		}

		/// <summary>
		/// The cap of 30 halvings leaves a bracket about 1e-5 wide (10000/2³⁰).
		/// </summary>
		public static double FDistributionSearch(double probability, int m, int n, int step,
			double start,
			double end)
		{
			step++;
			double val = (start + end) / 2;
			double result = FDistribution(val, m, n);

			// To protect from infinite recusion
			if (step > 30)
				return val;

			if (result <= probability)
				return FDistributionSearch(probability, m, n, step, start, val);
			else
				return FDistributionSearch(probability, m, n, step, val, end);
		}

		/// <summary>
		/// Least-squares slope Σ(x−x̄)(y−ȳ) / Σ(x−x̄)². yValues is indexed up to xValues' count, so
		/// it must be at least as long. Example x={1,2,3}, y={2,4,6}: numerator 4, denominator 2,
		/// slope 2. Identical x values give 0/0, which is NaN.
		/// </summary>
		public static double Slope(IList<double> yValues, IList<double> xValues)
		{
			double meanX = Mean(xValues);
			double meanY = Mean(yValues);
			double sum = 0;

			for (int i = 0; i < xValues.Count; i++)
				sum += ((xValues[i] - meanX) * (yValues[i] - meanY));

			double sum1 = 0;
			for (int i = 0; i < xValues.Count; i++)
				sum1 += Math.Pow((xValues[i] - meanX), 2);

			return sum / sum1;
		}

		/// <summary>
		/// ȳ − slope·x̄; for the same example, 4 − 2·2 = 0.
		/// </summary>
		public static double Intercept(IList<double> yValues, IList<double> xValues)
		{
			double meanX = Mean(xValues);
			double meanY = Mean(yValues);

			return (meanY - Slope(yValues, xValues) * meanX);
		}

		/// <summary>
		/// Recursive factorial returned as a double; it ends only for non-negative f, and
		/// ErrorFunctionTaylorSeries passes 0 through 14.
		/// </summary>
		private static double Factorial(int f)
		{
			if (f != 0)
				return f * Factorial(f - 1);
			else
				return 1;
		}

		/// <summary>
		/// erf(z) from the first 15 Maclaurin terms, Σ(−1)ⁿz^(2n+1) / (n!(2n+1)), times 2/√π. The
		/// cut-off series is close only for z near zero.
		/// </summary>
		public static double ErrorFunctionTaylorSeries(double z)
		{
			double sum = 0;

			for (int n = 0; n < 15; n++)
			{
				double numerator = Math.Pow((-1), n) * Math.Pow(z, 2 * n + 1);
				double denominator = Factorial(n) * (2 * n + 1);
				sum += (numerator / denominator);
			}

			return (2 / Math.Sqrt(Math.PI)) * sum;
		}

		/// <summary>
		/// Closed-form erf approximation. Math.Sign supplies the sign, so erf(0)=0 and negative
		/// inputs mirror positive ones.
		/// </summary>
		public static double ErrorFunctionBurmannSeries(double x)
		{
			return (2 / Math.Sqrt(Math.PI)) * Math.Sign(x) *
			       Math.Sqrt(1 - Math.Pow(Math.E, (-Math.Pow(x, 2)))) *
			       ((Math.Sqrt(Math.PI) / 2) + 0.155 * Math.Pow(Math.E, -Math.Pow(x, 2)) -
			        0.042625 * Math.Pow(Math.E, -2 * Math.Pow(x, 2)));
		}

		/// <summary>
		/// Normal CDF as 0.5·(1 + erf((x−mean)/(σ√2))), using the Burmann approximation.
		/// </summary>
		public static double CumulativeNormalDistribution(double x, double mean,
			double standardDeviation)
		{
			double parameter = (x - mean) / (standardDeviation * Math.Sqrt(2));
			return 0.5 * (1 + ErrorFunctionBurmannSeries(parameter));
		}

		/// <summary>
		/// Normal density (1/(σ√(2π)))·exp(−½((x−mean)/σ)²).
		/// </summary>
		public static double NormalDistribution(double x, double mean, double standardDeviation)
		{
			return (1.0 / (standardDeviation * Math.Sqrt(2 * Math.PI))) *
			       Math.Pow(Math.E, -0.5 * Math.Pow((x - mean) / standardDeviation, 2));
		}

		/// <summary>
		/// Two-sided z-values for common confidence levels. Keys must match exactly as doubles, so
		/// 0.95 hits the table while 0.951 falls through to the search.
		/// </summary>
		private static IDictionary<double, double> confidenceIntervalZValueTable =
			new Dictionary<double, double>()
			{
				{0.70, 1.036},
				{0.75, 1.150},
				{0.80, 1.282},
				{0.85, 1.440},
				{0.90, 1.645},
				{0.95, 1.960},
				{0.98, 2.326},
				{0.99, 2.576},
				{0.995, 2.807},
				{0.999, 3.291},
				{0.9999, 3.891},
				{0.99999, 4.417}
			};

		public static double ConfidenceIntervalZValue(double confidenceLevel)
		{
			// Handle most common values with look-up table.
			if (confidenceIntervalZValueTable.TryGetValue(confidenceLevel,
				    out double result))
				return result;

			// Maps x to the central mass 1 − 2(1 − Φ(x)) between −x and x, which rises with x; the
			// search solves it against the confidence level on [0, 8].
			Func<double, double> calculateProbability =
				x => (1 - (1 - StandardNormalDistribution((x))) * 2);

			// Bisection aproach. We cannot use Newton-Raphson approach because we do not have good derivative out of standardNormalDistribution function.
			// see http://www.dcode.fr/inverse-normal-distribution

			// Searching betwen some MIN and MAX values...
			result = SearchUsingBisectionMethod(0, 8, confidenceLevel, 0.00000001, 1000,
				calculateProbability);
			return result;
		}

		/// <summary>
		/// Bisection that first checks whether the function rises or falls from min to max and then
		/// narrows toward expectedResult in that direction. It returns the first midpoint within
		/// epsilon, or the last midpoint after maxIterations passes.
		/// </summary>
		private static double SearchUsingBisectionMethod(double min, double max,
			double expectedResult,
			double epsilon, int maxIterations, Func<double, double> function)
		{
			double rigthMin = min;
			double rightMax = max;
			bool rightUphill = function.Invoke(max) > function.Invoke(min);
			double middle = 0;
			double middleResult = 0;

			for (int i = 0; i < maxIterations; i++)
			{
				middle = (rigthMin + rightMax) / 2;
				middleResult = function.Invoke(middle);
				if (Math.Abs(expectedResult - middleResult) < epsilon)
				{
					return middle;
				}

				if (rightUphill ? expectedResult < middleResult : expectedResult > middleResult)
				{
					rightMax = middle;
				}
				else
				{
					rigthMin = middle;
				}
			}

			return middle;
		}

		/// <summary>
		/// Least-squares coefficients from the normal equations (XᵀX)⁻¹XᵀY, built with the
		/// Utilities matrix helpers; the entries of the result's first row are returned in reverse
		/// order.
		/// </summary>
		public static IEnumerable<double> Linest(double[][] y, double[][] x)
		{
			double[][] t = Utilities.TransposeMatrix(x);
			double[][] temp1 = Utilities.InvertMatrix(Utilities.MultiplyMatrix(t, x));
			double[][] temp2 = Utilities.MultiplyMatrix(t, y);

			double[][] result = Utilities.MultiplyMatrix(temp1, temp2);
			return result[0].Reverse();
		}
	}
}
