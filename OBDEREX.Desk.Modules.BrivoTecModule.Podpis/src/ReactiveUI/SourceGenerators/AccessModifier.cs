namespace ReactiveUI.SourceGenerators;

/// <summary>
/// Init is listed alongside access levels because C# 9 treats it as a modifier.
/// </summary>
internal enum AccessModifier
{
    Public,
    Protected,
    Internal,
    Private,
    InternalProtected,
    PrivateProtected,

    // As of C#9.0, init-accessor is considered as modifier.
    // https://devblogs.microsoft.com/dotnet/welcoming-c-9-0/#initonly-setters
    Init,
}
