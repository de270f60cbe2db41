using System;

/// <summary>
/// Callback contract a secure-shell file server raises into the host; single-element array
/// parameters are out slots the handler writes back into.
/// </summary>
public interface ISftpServerEvents
{
    void FireError(int ErrorCode, string Description);
    /// <summary>
    /// Fires when an incoming authentication request arrives.
    /// </summary>
    /// <param name="ConnectionID">The ID of the connection on which the event has fired.</param>
    /// <param name="Username">Username of the user that requests logon.</param>
    /// <param name="AuthType">Authentication type the client tries to use.</param>
    /// <param name="Accept">Indicates whether the logon is allowed or not.</param>
    void FireAuthAttempt(long ConnectionID, string Username, int AuthType, bool[] Accept);
    /// <summary>
    /// This event fires when the user successfully passes authentication.
    /// </summary>
    /// <param name="ConnectionID">The ID of the connection on which the event has fired.</param>
    /// <param name="Username">The username of the user.</param>
    /// <param name="AuthType">The authentication type, successfully used by the user.</param>
    void FireAuthSucceeded(long ConnectionID, string Username, int AuthType);
    /// <summary>
    /// This event is fired when a user enters a wrong authentication data.
    /// </summary>
    /// <param name="ConnectionID">The ID of the connection on which the event has fired.</param>
    /// <param name="Username">The username of the user.</param>
    /// <param name="AuthType">The authentication type, used by the user.</param>
    void FireAuthFailed(long ConnectionID, string Username, int AuthType);
    /// <summary>
    /// Authenticates the user by password.
    /// </summary>
    /// <param name="ConnectionID">The ID of the connection on which the event has fired.</param>
    /// <param name="Username">The username of the user.</param>
    /// <param name="Password">The user's password.</param>
    /// <param name="Accept">Indicates whether the user authentication succeeds.</param>
    /// <param name="ForceChangePassword">If set to true, user must change password next time (unless it is forbidden).</param>
    void FireAuthPassword(long ConnectionID, string Username, string Password, bool[] Accept, bool[] ForceChangePassword);
    /// <summary>
    /// Authenticates the user by his public key.
    /// </summary>
    /// <param name="ConnectionID">The ID of the connection on which the event has fired.</param>
    /// <param name="Username">The username of the user.</param>
    /// <param name="Accept">Indicates whether the user authentication succeeds.</param>
    void FireAuthPublicKey(long ConnectionID, string Username, bool[] Accept);
    /// <summary>
    /// This event is fired when a new connection is being accepted.
    /// </summary>
    /// <param name="RemoteAddress">The remote host's IP address.</param>
    /// <param name="RemotePort">The remote host's port.</param>
    /// <param name="Accept">If set to false, the connection is immediately terminated.</param>
    void FireAccept(string RemoteAddress, int RemotePort, bool[] Accept);
    /// <summary>
    /// Reports a new connection.
    /// </summary>
    /// <param name="ConnectionID">The ID of the connection on which the event has fired.</param>
    /// <param name="RemoteAddress">The client's IP address.</param>
    /// <param name="RemotePort">The client's port.</param>
    void FireConnect(long ConnectionID, string RemoteAddress, int RemotePort);
    /// <summary>
    /// This event is fired when the connection handshake has completed.
    /// </summary>
    /// <param name="ConnectionID">The ID of the connection on which the event has fired.</param>
    void FireSessionEstablished(long ConnectionID);
    /// <summary>
    /// This event is fired when the connection session is closed.
    /// </summary>
    /// <param name="ConnectionID">The ID of the connection on which the event has fired.</param>
    void FireSessionClosed(long ConnectionID);
    /// <summary>
    /// Reports a client disconnection.
    /// </summary>
    /// <param name="ConnectionID">The ID of the connection on which the event has fired.</param>
    void FireDisconnect(long ConnectionID);
    /// <summary>
    /// The Before events take an int[1] Action the handler sets to choose how the operation
    /// proceeds; values are defined outside these declarations.
    /// </summary>
    void FireBeforeCreateDirectory(long ConnectionID, string Path, int[] Action);
    void FireBeforeUploadFile(long ConnectionID, string Path, int[] Action);
    void FireBeforeDownloadFile(long ConnectionID, string Path, int[] Action);
    void FireBeforeRemove(long ConnectionID, string Path, int[] Action);
    void FireBeforeRenameFile(long ConnectionID, string OldPath, string NewPath, int[] Action);
    void FireBeforeFind(long ConnectionID, string Path, int[] Action);
    void FireBeforeSetAttributes(long ConnectionID, string Path, int[] Action);
    void FireBeforeRequestAttributes(long ConnectionID, string Path, int[] Action);
    /// <summary>
    /// Operation events report their outcome through OperationStatus[0]; OpenFile and FindFirst
    /// also return a handle string in Handle[0].
    /// </summary>
    void FireCreateDirectory(long ConnectionID, string Path, int[] OperationStatus);
    /// <summary>
    /// The handle set here is what later WriteFile, ReadFile and CloseFile calls pass back, so it
    /// must stay unique per open file.
    /// </summary>
    void FireOpenFile(long ConnectionId, string Path, int Modes, int Access, int[] OperationStatus, string[] Handle);
    void FireWriteFile(long ConnectionId, string Handle, int Offset, int[] OperationStatus);
    void FireReadFile(long ConnectionId, string Handle, int Offset, int Size, int[] OperationStatus);
    void FireCloseFile(long ConnectionId, string Handle, int[] OperationStatus);
    void FireRemove(long ConnectionID, string Path, int[] OperationStatus);
    void FireRenameFile(long ConnectionID, string OldPath, string NewPath, int[] OperationStatus);
    /// <summary>
    /// Handle[0] from FindFirst identifies the listing for the FindNext and FindClose calls that
    /// follow.
    /// </summary>
    void FireFindFirst(long ConnectionId, string Path, int[] OperationStatus, string[] Handle);
    void FireFindNext(long ConnectionId, string Handle, int[] OperationStatus);
    void FireFindClose(long ConnectionId, string Handle, int[] OperationStatus);
    void FireSetAttributes(long ConnectionId, string Path, string Handle, int[] OperationStatus);
    void FireRequestAttributes(long ConnectionId, string Path, string Handle, int[] OperationStatus);
    /// <summary>
    /// After events see the final OperationStatus of the step and can still change it before it is
    /// reported.
    /// </summary>
    void FireAfterCreateDirectory(long ConnectionID, string Path, int[] OperationStatus);
    void FireAfterRemove(long ConnectionID, string Path, int[] OperationStatus);
    void FireAfterRenameFile(long ConnectionID, string OldPath, string NewPath, int[] OperationStatus);
    void FireAfterSetAttributes(long ConnectionID, string Path, int[] OperationStatus);
    void FireAfterRequestAttributes(long ConnectionID, string Path, int[] OperationStatus);
    /// <summary>
    /// Signing with an external key: the handler computes a signature over Data and returns it in
    /// SignedData[0]; ConnectionID here is a string.
    /// </summary>
    void FireExternalSign(string ConnectionID, string OperationId, string HashAlgorithm, string Pars, string Data, string[] SignedData);
    /// <summary>
    /// Provides feedback on events inside internal objects.
    /// </summary>
    /// <param name="EventID">The ID of the event.</param>
    /// <param name="EventParam">The details of the event.</param>
    void FireNotification(string EventID, string EventParam);
}
