/*
 * Lists this assembly's startup module types: each call to ReturnModules builds a new list holding
 * only AvaloniaStartupModule.
 */
using OBDEREX.Desk.Modules.BrivoTecModule.EdytorSzablonow.Components;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;


namespace Obderex.Desk.Generated
{
        [ExcludeFromCodeCoverage]
        public static class AvaloniaStartupModulesContainer
        {
        public static List<Type> ReturnModules()
        {
            return new List<Type>
            {
               typeof(AvaloniaStartupModule), 
            };
        }
        }
}
