/*
 * Applies an assembly-level version attribute to the compiled assembly.
 */
using System.Reflection;

[ assembly: AssemblyVersion ( "20.0.7542.1002" ) ]
