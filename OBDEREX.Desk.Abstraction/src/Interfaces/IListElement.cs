/*
 * List item contract combining comparison, cloning, reactive change notification and logging, with
 * a settable string Id.
 */
using System.ComponentModel;
using ReactiveUI;
using Splat;

namespace OBDEREX.Desk.Abstraction.Interfaces;

public interface IListElement : IComparable, ICloneable, IReactiveObject, INotifyPropertyChanged, INotifyPropertyChanging, IEnableLogger
{
  string Id { get; set; }
}
