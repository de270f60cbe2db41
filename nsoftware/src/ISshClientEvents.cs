using System;

/// <summary>
/// Secure-shell client callbacks; single-element arrays return the host's decision.
/// </summary>
public interface ISshClientEvents
{
    void FireError(int ErrorCode, string Description);
    /// <summary>
    /// Fired when the server key matches a known one; no decision is needed.
    /// </summary>
    void FireKnownKeyReceived(int Algorithm, int Bits, string FingerprintSHA256);
    /// <summary>
    /// For an unrecognised server key the handler sets Action[0] to decide whether to continue, so
    /// leaving it unset keeps the default.
    /// </summary>
    void FireUnknownKeyReceived(int Algorithm, int Bits, string FingerprintSHA256, int[] Action);
    /// <summary>
    /// AuthenticationType identifies the method that was rejected; further methods may still be
    /// tried.
    /// </summary>
    void FireAuthFailed(int AuthenticationType);
    void FireAuthSucceeded();
    /// <summary>
    /// Fires when an outgoing authentication attempt is being started.
    /// </summary>
    /// <param name="AuthType">Authentication type tried.</param>
    void FireAuthAttempt(int AuthType);
    /// <summary>
    /// Reports the SSH banner.
    /// </summary>
    /// <param name="Text">Banner's text represented as a binary string in the specified Language encoding.</param>
    /// <param name="Language">The banner's language encoding.</param>
    void FireBanner(byte[] Text, byte[] Language);
    /// <summary>
    /// Reports that the SSH server has requested a password change.
    /// </summary>
    /// <param name="Prompt">A password change prompt returned by the server.</param>
    /// <param name="NewPassword">An application is expected to set this parameter to a new password that will replace the existing one.</param>
    /// <param name="Cancel">Set this parameter to true to cancel the password change attempt.</param>
    void FirePasswordChangeRequest(string Prompt, string[] NewPassword, bool[] Cancel);
    /// <summary>
    /// Setting Skip[0] to true skips key-based authentication when no private key can be provided.
    /// </summary>
    void FirePrivateKeyNeeded(bool[] Skip);
    void FireConnect();
    /// <summary>
    /// CloseReason tells why the session ended.
    /// </summary>
    void FireDisconnect(int CloseReason);
    /// <summary>
    /// Fires upon receiving exit status from the remote command, or any other event that is meant to signal end of the remote command execution.
    /// </summary>
    /// <param name="Command">Remote command that has completed.</param>
    /// <param name="ExitStatus">Exit status reported by the server.</param>
    /// <param name="ExitMessage">Exit message, if provided with the exit information. If no exit message is provided, this field may be empty.</param>
    /// <param name="ExitSignal">Exit signal received from the server. If the server does not report a signal this value is empty.</param>
    void FireCommandCompleted(string Command, int ExitStatus, string ExitMessage, string ExitSignal);
    /// <summary>
    /// Appears when a new shell command starts, after the command has been submitted.
    /// </summary>
    /// <param name="Command">Command that has just started.</param>
    void FireCommandStart(string Command);
    /// <summary>
    /// Fires when data is received from remote system.
    /// </summary>
    /// <param name="Channel">Number of the channel where the data has been received.</param>
    /// <param name="BytesReceived">Number of bytes that has been received.</param>
    /// <param name="TotalBytesPending">Total number of bytes pending for this channel.</param>
    void FireDataReceived(int Channel, int BytesReceived, int TotalBytesPending);
    /// <param name="BytesSent">Number of bytes that has been sent.</param>
    /// <param name="BytesPending">Number of bytes pending.</param>
    void FireDataSent(int BytesSent, int BytesPending);
    /// <summary>
    /// Handler signs Data with an external key and returns the result in SignedData[0].
    /// </summary>
    void FireExternalSign(string OperationId, string HashAlgorithm, string Pars, string Data, string[] SignedData);
    /// <summary>
    /// Provides feedback on events inside internal objects.
    /// </summary>
    /// <param name="EventID">Identifies the event that is being notified about.</param>
    /// <param name="EventParam">Details of the event.</param>
    void FireNotification(string EventID, string EventParam);
}
