/*
 * Hook a type implements to run its own step after materialization.
 */
namespace Contracts.Data
{
    public interface IMaterialized
    {
        void AfterMaterialized();
    }
}
