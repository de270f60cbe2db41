/*
 * Collection items must support cloning, comparison and a settable string Id.
 */
using System;

namespace OBDEREX.Desk.ViewModels.Controls;

public interface ICollectionObject : ICloneable, IComparable
{
    string Id { get; set; }
}
