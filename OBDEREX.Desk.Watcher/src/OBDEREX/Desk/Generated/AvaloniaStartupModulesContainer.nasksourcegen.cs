namespace Obderex.Desk.Generated
{
    /// <summary>
    /// The Avalonia Startup Modules container.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public static class AvaloniaStartupModulesContainer
    {
        /// <summary>
        /// List with types from Startup Modules.
        /// </summary>
        /// <returns>List with types from Startup Modules.</returns>
        public static global::System.Collections.Generic.List<global::System.Type> ReturnModules()
        {
            // Always empty, so callers iterating the result see no startup modules and must handle
            // a zero-length list.
            var resultList = new global::System.Collections.Generic.List<global::System.Type>();
            return resultList;
        }
    }
}
