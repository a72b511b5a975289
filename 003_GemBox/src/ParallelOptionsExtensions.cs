internal static class ParallelOptionsExtensions
{
    /// <summary>
    /// Gets a <see cref="System.Threading.Tasks.ParallelOptions"/> instance configured to use the number of threads.
    /// </summary>
    public static System.Threading.Tasks.ParallelOptions ToParallelOptions(this Configuration a)
    {
        // The thread limit comes straight from the configuration, so any value it returns is
        // passed to the parallel loops as is.
        return new System.Threading.Tasks.ParallelOptions
        {
            MaxDegreeOfParallelism = a.ariw()
        };
    }
}
