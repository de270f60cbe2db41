/*
 * Assembly-only attribute that holds one Type, which the constructor sets and the Type property
 * then exposes read-only.
 */
namespace ReactiveMarbles.ObservableEvents;

using System;

[AttributeUsage(AttributeTargets.Assembly)]
internal class GenerateStaticEventObservablesAttribute : Attribute
{
    public GenerateStaticEventObservablesAttribute(Type type)
    {
        Type = type;
    }

    public Type Type { get; }
}
