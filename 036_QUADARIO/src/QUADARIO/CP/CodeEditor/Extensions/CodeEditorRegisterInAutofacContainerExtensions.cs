using Autofac;

namespace QUADARIO.CP.CodeEditor.Extensions;

public static class CodeEditorRegisterInAutofacContainerExtensions
{
    /// <summary>
    /// Registers nothing; calling it leaves the builder unchanged.
    /// </summary>
    public static void RegisterCodeEditorInAutofacContainer(this ContainerBuilder builder)
    {
    }
}
