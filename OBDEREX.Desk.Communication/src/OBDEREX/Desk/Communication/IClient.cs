using OBDEREX.Desk.Communication.Dto;

namespace OBDEREX.Desk.Communication;

/// <summary>Interface definition for any clients used to send arguments to an active running application.</summary>
public interface IClient
{
    /// <summary>Sends the dto.</summary>
    /// <param name="dto">The dto.</param>
    /// <param name="userName">Name of the user.</param>
    void SendDto(HttpArgumentsDto dto, string userName);
}
