/*
 * Base for startup modules that scan assemblies with reflection and register them in Autofac.
 * PreConfigure(builder, assemblies) first fills Templates through CollectTemplates, then registers
 * public concrete types by role: ReactiveObject types, UserControls and Windows as themselves and
 * their interfaces, and validators only as their interfaces. Windows are registered as single
 * instances, while the other groups keep Autofac's default of one instance per resolve. The
 * parameterless PreConfigure does nothing here, so a subclass must override it to pick the
 * assemblies, and ConfigureAutofac stays for its own registrations.
 */
using System.Reflection;
using Autofac;
using FluentValidation;
using OBDEREX.Desk.Abstraction.Interfaces;
using ReactiveUI;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;

namespace OBDEREX.Desk.Abstraction
{
	public abstract class AvaloniaStartupModuleImplBase : IAvaloniaStartupModule
	{
		/// <summary>
		/// Entries are appended and never cleared, so each CollectTemplates call adds to the list,
		/// repeats included.
		/// </summary>
		public List<string> Templates { get; set; } = new List<string>();

		protected AvaloniaStartupModuleImplBase()
		{

		}

		public abstract void ConfigureAutofac(ContainerBuilder builder);

		/// <summary>
		/// The default of no assemblies means only what a subclass supplies gets scanned.
		/// </summary>
		public virtual Assembly[] SetAssemblyScan()
		{
			return Array.Empty<Assembly>();
		}

		public virtual void CollectTemplates(params Assembly[] assemblies)
		{
			foreach (var assembly in assemblies)
			{
				// Takes templated or content controls but drops UserControl and Window types,
				// since those are registered as controls and views instead.
				assembly.GetTypes().Where(x => (x.IsAssignableTo(typeof(TemplatedControl)) || x.IsAssignableTo(typeof(ContentControl))) && !x.IsAssignableTo<UserControl>() && !x.IsAssignableTo<Window>())
													 .ToList()
													 .ForEach(x =>
													 {
														 // Type.FullName can be null for some types, such as
														 // generic parameters, and those are skipped.
														 if (x.FullName != null)
														 {
															 Templates.Add(x.FullName);
														 }
													 });
			}

		}

		/// <summary>
		/// Templates are collected before registration, so they cover the same assemblies; each
		/// block ends with its own Where filter, which keeps only public, non-abstract types.
		/// </summary>
		protected virtual void PreConfigure(ContainerBuilder builder, params Assembly[] assemblies)
		{
			CollectTemplates(assemblies);

			// Models and ViewModels
			builder
				.RegisterAssemblyTypes(assemblies)
				.AssignableTo<ReactiveObject>()
				.Where(x => x != null && !x.IsAbstract && x.IsPublic)
				.AsSelf()
				.AsImplementedInterfaces();

			// Controls
			builder
				.RegisterAssemblyTypes(assemblies)
				.AssignableTo<UserControl>()
				.Where(x => x != null && !x.IsInterface && !x.IsAbstract && x.IsPublic)
				.AsSelf()
				.AsImplementedInterfaces();

			// Views
			builder
				.RegisterAssemblyTypes(assemblies)
				.AssignableTo<Window>()
				.Where(x => x != null && !x.IsInterface && !x.IsAbstract && x.IsPublic)
				.AsSelf()
				.AsImplementedInterfaces()
				.SingleInstance();

			// Validators
			builder
				.RegisterAssemblyTypes(assemblies)
				.AssignableTo<IValidator>()
				.Where(x => x != null && !x.IsInterface && !x.IsAbstract && x.IsPublic)
				.AsImplementedInterfaces();
		}

		/// <summary>
		/// The empty default means no scanning happens unless a subclass overrides this to call the
		/// protected overload.
		/// </summary>
		public virtual void PreConfigure(ContainerBuilder builder)
		{

		}
	}
}
