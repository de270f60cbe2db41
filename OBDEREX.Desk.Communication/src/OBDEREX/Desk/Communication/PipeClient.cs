using Newtonsoft.Json;
using System.IO.Pipes;
using OBDEREX.Desk.Communication.Dto;

namespace OBDEREX.Desk.Communication;

/// <summary>Represents a client used to push a one-way message pipe to a OBDEREX.Desk host.</summary>
/// <seealso cref="OBDEREX.Desk.Communication.IClient" />
public class PipeClient : IClient
{
    /// <summary>Sends the dto.</summary>
    /// <param name="dto">The dto.</param>
    /// <param name="userName">Name of the user.</param>
    /// <exception cref="System.ArgumentNullException">dto.</exception>
    /// <exception cref="System.ArgumentException">No username for pipe client.</exception>
    public void SendDto(HttpArgumentsDto dto, string userName)
    {
        ArgumentNullException.ThrowIfNull(dto);
        if (string.IsNullOrEmpty(userName))
        {
            throw new ArgumentException("No username for pipe client", nameof(userName));
        }

        // The pipe name must match the one PipeServer builds from the same user name, or Connect
        // finds no server.
        using (var pipeClient = new NamedPipeClientStream(".", "OBDEREX_Desk_" + userName, PipeDirection.Out))
        {
            // Connect has no timeout, so this blocks until a server for this user is listening.
            pipeClient.Connect();
            var writer = new StreamWriter(pipeClient) { AutoFlush = true };
            string dtoString = SerializeDto(dto);
            // Closing the writer ends the stream, and that end is what lets the server's
            // ReadToEndAsync finish.
            writer.WriteLine(dtoString);

            writer.Close();
            pipeClient.Close();
        }
    }

    /// <summary>Serializes the dto.</summary>
    /// <param name="dto">The dto.</param>
    /// <returns>Returns the json representaiton of the dto.</returns>
    private string SerializeDto(HttpArgumentsDto dto)
    {
        return JsonConvert.SerializeObject(dto);
    }
}
