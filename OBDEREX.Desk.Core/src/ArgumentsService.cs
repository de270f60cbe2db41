using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OBDEREX.Desk.Abstraction.Interfaces;
using Serilog;

namespace OBDEREX.Desk.Core;

/// <summary>
/// Hands each argument line (from the start or from a later launch through the pipe) to every
/// registered <see cref="IArgumentConsumer"/>; each keeps only its own links.
/// </summary>
public class ArgumentsService(IEnumerable<IArgumentConsumer> consumers, ILogger logger) : IArgumentsService
{
    public Task Args(params string[] args)
    {
        var arguments = args.Where(x => !string.IsNullOrWhiteSpace(x)).ToArray();
        if (arguments.Length == 0)
        {
            return Task.CompletedTask;
        }

        foreach (var consumer in consumers)
        {
            logger.Information("Arguments to {Consumer}: {Args}", consumer.GetType().FullName, arguments);
            consumer.Args(arguments);
        }

        return Task.CompletedTask;
    }
}
