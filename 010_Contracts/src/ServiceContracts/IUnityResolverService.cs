/*
 * Has the same shape as IDependencyResolverService, but its scopes are Unity IUnityContainer
 * instances.
 */
using System;
using Unity;

namespace Contracts.ServiceContracts
{
    public interface IUnityResolverService
    {
        void ConsumeUnityContainer(Action<IUnityContainer> func);
        IUnityContainer BeginScope();
        void EndScope(IUnityContainer container);
    }
}
