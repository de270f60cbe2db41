// Stand-in for Splat.Autofac (not served by the registry): Splat's dependency resolver backed by an
// Autofac container. Registrations made through Splat before the container is built go into the
// ContainerBuilder (and are answered from a plain Splat resolver until then); afterwards they go into a child lifetime scope. Only the members the program
// calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Autofac.Builder;
using Autofac.Core;

namespace Splat.Autofac;

public class AutofacDependencyResolver : IDependencyResolver
{
    private readonly ContainerBuilder _builder;
    private readonly object _lock = new();
    private ILifetimeScope _scope;

    // Until the container is built, what was registered through Splat is also answered from here.
    private readonly ModernDependencyResolver _beforeBuild = new();

    public AutofacDependencyResolver(ContainerBuilder builder) => _builder = builder;

    /// <summary>Hands the built container (or a scope of it) to the resolver.</summary>
    public void SetLifetimeScope(ILifetimeScope lifetimeScope)
    {
        lock (_lock) _scope = lifetimeScope;
    }

    public object GetService(Type serviceType, string contract = null)
    {
        var scope = _scope;
        if (serviceType == null) return null;
        if (scope == null) return _beforeBuild.GetService(serviceType, contract);
        return contract == null ? scope.ResolveOptional(serviceType) : scope.ResolveOptionalService(new KeyedService(contract, serviceType));
    }

    public IEnumerable<object> GetServices(Type serviceType, string contract = null)
    {
        var scope = _scope;
        if (serviceType == null) return [];
        if (scope == null) return _beforeBuild.GetServices(serviceType, contract);
        var enumerable = typeof(IEnumerable<>).MakeGenericType(serviceType);
        var all = contract == null ? scope.ResolveOptional(enumerable) : scope.ResolveOptionalService(new KeyedService(contract, enumerable));
        return (all as System.Collections.IEnumerable)?.Cast<object>().ToArray() ?? [];
    }

    public bool HasRegistration(Type serviceType, string contract = null)
    {
        var scope = _scope;
        if (scope == null) return _beforeBuild.HasRegistration(serviceType, contract);
        return (contract == null ? scope.IsRegistered(serviceType) : scope.IsRegisteredWithName(contract, serviceType));
    }

    public void Register(Func<object> factory, Type serviceType, string contract = null)
    {
        void Add(ContainerBuilder b)
        {
            var registration = RegistrationBuilder.ForDelegate(serviceType ?? typeof(object), (_, _) => factory());
            if (contract == null) registration.As(serviceType); else registration.Named(contract, serviceType);
            b.RegisterComponent(registration.CreateRegistration());
        }

        lock (_lock)
        {
            if (_scope == null)
            {
                Add(_builder);
                _beforeBuild.Register(factory, serviceType, contract);
            }
            else _scope = _scope.BeginLifetimeScope(Add);
        }
    }

    public void UnregisterCurrent(Type serviceType, string contract = null) =>
        throw new NotSupportedException("Autofac registrations cannot be removed.");

    public void UnregisterAll(Type serviceType, string contract = null) =>
        throw new NotSupportedException("Autofac registrations cannot be removed.");

    public IDisposable ServiceRegistrationCallback(Type serviceType, string contract, Action<IDisposable> callback) =>
        throw new NotSupportedException("Autofac registrations cannot be watched.");

    public void Dispose() => _scope?.Dispose();
}

public static class ContainerBuilderMixins
{
    /// <summary>Makes a Splat resolver that registers into <paramref name="builder"/>.</summary>
    public static AutofacDependencyResolver UseAutofacDependencyResolver(this ContainerBuilder builder)
    {
        var resolver = new AutofacDependencyResolver(builder);
        Locator.SetLocator(resolver);
        return resolver;
    }
}
