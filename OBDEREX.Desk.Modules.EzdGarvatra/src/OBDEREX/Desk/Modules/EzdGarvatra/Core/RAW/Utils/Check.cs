namespace OBDEREX.Desk.Modules.EzdGarvatra.Core.RAW.Utils;

/// <summary>
/// Session step checks: a false condition ends the step with a PostconditionException carrying the
/// user message.
/// </summary>
public static class Check
{
    public static void Ensure(bool condition, string message)
    {
        if (!condition)
        {
            throw new PostconditionException(message);
        }
    }

    public static void Require(bool condition, string message)
    {
        if (!condition)
        {
            throw new PreconditionException(message);
        }
    }
}

public class PostconditionException : Exception
{
    public PostconditionException(string message) : base(message) { }
}

public class PreconditionException : Exception
{
    public PreconditionException(string message) : base(message) { }
}
