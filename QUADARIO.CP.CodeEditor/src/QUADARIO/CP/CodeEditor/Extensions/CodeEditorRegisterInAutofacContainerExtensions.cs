using Autofac;

namespace QUADARIO.CP.CodeEditor.Extensions;

public static class CodeEditorRegisterInAutofacContainerExtensions
{
    /// <summary>
    /// Registers the code editor's view model; its IZplEplParser comes from the preview part
    /// (037 ZplEplParser), registered by the module that hosts both.
    /// </summary>
    public static void RegisterCodeEditorInAutofacContainer(this ContainerBuilder builder)
    {
        builder.RegisterType<CodeEditorViewModel>().AsSelf();
    }
}
