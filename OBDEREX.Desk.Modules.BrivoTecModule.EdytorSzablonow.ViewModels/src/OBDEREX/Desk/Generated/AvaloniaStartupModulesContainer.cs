/*
 * Returns a new list holding one type, AvaloniaStartupModule, each time it is called. The class is
 * excluded from code coverage measurement.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.ViewModels;

namespace Obderex.Desk.Generated
{
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public static class AvaloniaStartupModulesContainer
    {
        public static global::System.Collections.Generic.List<global::System.Type> ReturnModules()
        {
            return new global::System.Collections.Generic.List<global::System.Type>
            {
                typeof(AvaloniaStartupModule)
            };
        }
    }
}
