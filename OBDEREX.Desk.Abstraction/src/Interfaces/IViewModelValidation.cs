/*
 * Contract exposing a settable flag for whether a view model is valid.
 */
namespace OBDEREX.Desk.Abstraction.Interfaces;

public interface IViewModelValidation
{
  bool IsValid { get; set; }
}
