/*
 * Contract for a view model that exposes a settable DeskMenuItem position.
 */
namespace QUADARIO.Module.Common.Models;

public interface IMessagesViewModel
{
    DeskMenuItem DeskMenuPosition { get; set; }
}
