// Written from its user (PrintComponentBase): marks the views of the template's print components.
namespace EdytorSzablonow.Views.PrintComponents.Base;

public interface IPrintComponent
{
}
