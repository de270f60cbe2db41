/*
 * Lists the startup module types to load for this assembly: a fresh list with one entry, the
 * EzdGarvatra AvaloniaStartupModule.
 */
namespace Obderex.Desk.Generated
{
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public static class AvaloniaStartupModulesContainer
    {
        public static System.Collections.Generic.List<System.Type> ReturnModules()
        {
            var moduleList = new System.Collections.Generic.List<System.Type>();
            moduleList.Add(typeof(OBDEREX.Desk.Modules.EzdGarvatra.Core.AvaloniaStartupModule));
            return moduleList;
        }
     }
}
