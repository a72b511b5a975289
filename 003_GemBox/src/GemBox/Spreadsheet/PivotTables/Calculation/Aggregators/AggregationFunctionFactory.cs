/*
 * Maps a pivot field calculation type to a new aggregation function object on each Create call.
 * Two factories count as equal when they have the same type, and they then hash alike.
 */
using System;

namespace GemBox.Spreadsheet.PivotTables.Calculation.Aggregators;

internal class AggregationFunctionFactory : IAggregationFunctionFactory
{
    /// <summary>
    /// This is the factory's only state. It is set once in the constructor and drives both Create
    /// and equality.
    /// </summary>
    public PivotFieldCalculationType CalculationType { get; }

    public AggregationFunctionFactory(PivotFieldCalculationType calculationType)
    {
        CalculationType = calculationType;
    }

    /// <summary>
    /// Each call builds a new object, so callers never share one instance.
    /// </summary>
    public IAggregationFunction Create()
    {
        switch (CalculationType)
        {
            case PivotFieldCalculationType.Sum:
                return new SumAggregationFunction();
            case PivotFieldCalculationType.Count:
                return new CountAggregationFunction();
            case PivotFieldCalculationType.Average:
                return new AverageAggregationFunction();
            case PivotFieldCalculationType.Max:
                return new MaximumAggregationFunction();
            case PivotFieldCalculationType.Min:
                return new MinimumAggregationFunction();
            case PivotFieldCalculationType.Product:
                return new ProductAggregationFunction();
            case PivotFieldCalculationType.CountNums:
                return new CountNumsAggregationFunction();
            case PivotFieldCalculationType.StdDev:
                return new StdDevAggregationFunction();
            case PivotFieldCalculationType.StdDevp:
                return new StdDevPAggregationFunction();
            case PivotFieldCalculationType.Var:
                return new VarianceAggregationFunction();
            case PivotFieldCalculationType.Varp:
                return new VarPAggregationFunction();
            // Any value not listed, such as an undefined integer cast to the enum, throws instead
            // of returning null.
            default:
                throw new ArgumentOutOfRangeException("Unrecognized function type: " + CalculationType);
        }
    }

    protected bool Equals(AggregationFunctionFactory other)
    {
        return CalculationType == other.CalculationType;
    }

    public override bool Equals(object obj)
    {
        if (obj is null) return false;
        if (ReferenceEquals(this, obj)) return true;
        // The exact runtime type must match, so a subclass instance never equals a base instance.
        if (obj.GetType() != GetType()) return false;
        return Equals((AggregationFunctionFactory)obj);
    }

    public override int GetHashCode()
    {
        // The enum's integer serves as the hash, which fits Equals comparing only CalculationType.
        return (int)CalculationType;
    }
}
