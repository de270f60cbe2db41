using Autofac;

namespace OBDEREX.Desk.Abstraction.Interfaces
{
	/// <summary>
	/// AvaloniaStartupModuleImplBase leaves ConfigureAutofac abstract, so every concrete module
	/// must implement it.
	/// </summary>
	public interface IAvaloniaStartupModule
	{
		/// <summary>
		/// Omogućuje module da registriraju svoje servise u Autofac container.
		/// </summary>
		/// <param name="builder">Autofac ContainerBuilder za registraciju servisa.</param>
		void ConfigureAutofac(ContainerBuilder builder);
	}
}
