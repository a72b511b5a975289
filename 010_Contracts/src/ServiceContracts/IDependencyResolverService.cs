/*
 * Contract for scoped dependency resolution: begin and end a scope, or pass one to a callback. A
 * scope is disposable and resolves types generically.
 */
using System;

namespace Contracts.ServiceContracts
{
    public interface IDependencyResolverService
    {
        void ConsumeDependencyScope(Action<IDependencyScope> func);
        IDependencyScope BeginScope();
        void EndScope(IDependencyScope container);
    }

    public interface IDependencyScope : IDisposable
    {
        T Resolve<T>();
    }
}
