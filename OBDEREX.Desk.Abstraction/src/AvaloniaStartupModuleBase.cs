/*
 * Autofac startup module that registers its subclass's assembly alongside any extra scanned
 * assemblies.
 */
using System.Reflection;
using Autofac;

namespace OBDEREX.Desk.Abstraction;

public abstract class AvaloniaStartupModuleBase<TType> : AvaloniaStartupModuleImplBase
{
  List<Assembly> Assemblies { get; set; } = new List<Assembly>();

  public override void PreConfigure(ContainerBuilder builder)
  {
    Assemblies.AddRange(SetAssemblyScan());
    Assemblies.Add(typeof(TType).Assembly);
    // Distinct prevents scanning and registering an assembly twice when SetAssemblyScan already
    // returns TType's assembly.
    Assemblies = Assemblies.Distinct().ToList();

    PreConfigure(builder, Assemblies.ToArray());
  }
}
