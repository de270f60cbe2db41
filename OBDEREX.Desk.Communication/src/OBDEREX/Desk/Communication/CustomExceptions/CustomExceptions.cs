namespace OBDEREX.Desk.Communication.CustomExceptions;

/// <summary>Exception containing a null argument supplyed as serverTaskName.</summary>
/// <param name="serverTaskName">Name of the server task.</param>
public class ServerTaskNullReferenceException(string serverTaskName) : NullReferenceException("ServerTask is null: " + serverTaskName)
{
}

/// <summary>Exception containing a null argument supplyed as serverTaskName for the CancellationToken.</summary>
/// <param name="serverTaskName">Name of the server task.</param>
public class CancellationTokenSourceServerTaskNullReferenceException(string serverTaskName) : NullReferenceException("ServerTask CancellationToken is null: " + serverTaskName)
{
}
