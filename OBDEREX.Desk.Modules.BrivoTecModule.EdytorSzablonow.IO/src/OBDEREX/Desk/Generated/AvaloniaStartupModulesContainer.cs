/*
 * Each call returns a new list holding this assembly's one startup module type.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Obderex.Desk.Generated;

[ExcludeFromCodeCoverage]
public static class AvaloniaStartupModulesContainer
{
    public static List<Type> ReturnModules()
    {
        return
        [
            typeof(OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.IO.AvaloniaStartupModule),
        ];

    }
}
