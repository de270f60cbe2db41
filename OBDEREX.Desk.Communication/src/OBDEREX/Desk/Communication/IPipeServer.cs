namespace OBDEREX.Desk.Communication;

/// <summary>Interface definition passing data from argument calling applications to an active running application (desk).</summary>
public interface IPipeServer
{
    /// <summary>Starts the PipeServer using the specified username.</summary>
    /// <param name="userName">Name of the user.</param>
    void Start(string userName);

    /// <summary>Stops the PipeServer listening on its thread.</summary>
    void Stop();
}
