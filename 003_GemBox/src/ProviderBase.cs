/// <summary>
/// Base for providers; shares a default function and an array statistic function as static
/// instances.
/// </summary>
internal abstract class ProviderBase : blf {

    protected ProviderBase() : base(true, true) {
    }

    public static readonly CalcFunctionBase DefaultFunction = new bnx();

    public static readonly CalcFunctionBase StatisticFunction = new ArrayStatistic();
}
