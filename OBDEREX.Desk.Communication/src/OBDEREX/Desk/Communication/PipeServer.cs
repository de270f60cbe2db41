/*
 * Listens on a named pipe whose name is "OBDEREX_Desk_" plus the user name, the same name
 * PipeClient connects to. It accepts one connection at a time, reads everything the client writes
 * until the client closes its end, and parses that text as JSON arguments. The argument string is
 * then handed to the IArgumentsService resolved from the Splat locator. Start creates the
 * cancellation source and launches the loop without awaiting it. Stop cancels the loop, waits
 * briefly, then disposes the task and the source; it throws if Start was never called.
 */
using OBDEREX.Desk.Abstraction.Interfaces;
using OBDEREX.Desk.Communication.CustomExceptions;
using OBDEREX.Desk.Communication.Dto;
using Newtonsoft.Json;
using Serilog;
using Splat;
using System.IO.Pipes;

namespace OBDEREX.Desk.Communication;

/// <summary>Implements Manual CallBack mechanism to pass data from an external requester to an ActiveForm.</summary>
public class PipeServer : IPipeServer
{
    private readonly ILogger _logger;
    /// <summary>
    /// Start sets these fields and Stop reads them. Each Start call replaces both, so Stop can only
    /// cancel the most recently started loop.
    /// </summary>
    public CancellationTokenSource cancellationTokenSource;
    public Task serverTask;

    /// <summary>Initializes a new instance of the <see cref="PipeServer"/> class.</summary>
    /// <param name="logger">The logger.</param>
    /// <exception cref="System.ArgumentNullException">logger.</exception>
    public PipeServer(ILogger logger)
    {
        _logger = logger ?? throw new ArgumentNullException(nameof(logger));
    }

    /// <summary>Starts the PipeServer using the specified user name.</summary>
    /// <param name="userName">Name of the user.</param>
    public void Start(string userName)
    {
        _logger.Information("Start PipeServer {UserName}", userName);
        cancellationTokenSource = new CancellationTokenSource();
        // An empty user name does not throw here, because the async method stores its exception in
        // the returned task. Stop then surfaces it when it waits on that task, and the exception
        // is logged there.
        serverTask = RunServer(cancellationTokenSource.Token, userName);
    }

    /// <summary>Stops this PiperServer.</summary>
    public void Stop()
    {
        _logger.Information("Stop PipeServer");
        if (serverTask == null)
        {
            throw new ServerTaskNullReferenceException(nameof(serverTask));
        }

        if (cancellationTokenSource == null)
        {
            throw new CancellationTokenSourceServerTaskNullReferenceException(nameof(cancellationTokenSource));
        }

        try
        {
            cancellationTokenSource?.Cancel();
        }
        catch (ObjectDisposedException ex)
        {
            _logger?.Error(ex, "cancellationTokenSource?.Cancel();");
        }

        try
        {
            if (serverTask != null)
            {
                // Returns after at most one second even if the loop is still running. After a
                // clean cancellation the loop ends normally, because the cancellation exception is
                // caught inside the loop and the while condition then fails.
                serverTask.Wait(1000);
            }
        }
        catch (Exception ex)
        {
            _logger?.Error(ex, "serverTask?.Wait();");
        }

        // The task is disposed only once it has completed, because Task.Dispose throws on a task
        // that has not finished.
        if (serverTask?.IsCompleted ?? false)
        {
            try
            {
                serverTask.Dispose();
            }
            catch (Exception ex)
            {
                _logger?.Error(ex, "serverTask?.Dispose();");
            }
        }

        try
        {
            cancellationTokenSource?.Dispose();
        }
        catch (ObjectDisposedException ex)
        {
            _logger?.Error(ex, "cancellationTokenSource?.Dispose();");
        }
    }

    /// <summary>Runs the server.</summary>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <param name="userName">Name of the user.</param>
    /// <exception cref="System.ArgumentException">Value cannot be null or empty. - userName.</exception>
    public async Task RunServer(CancellationToken cancellationToken, string userName)
    {
        _logger.Information("RunServer {UserName}", userName);
        if (string.IsNullOrEmpty(userName))
        {
            throw new ArgumentException("Value cannot be null or empty.", nameof(userName));
        }

        while (!cancellationToken.IsCancellationRequested)
        {
            // A fresh server stream is created for every connection, so each client gets its own
            // instance.
            await using var server = new NamedPipeServerStream("OBDEREX_Desk_" + userName);

            try
            {
                _logger.Information("WaitForConnectionAsync");

                // Cancelling the token makes this throw OperationCanceledException. The general
                // catch below logs it, and the while condition then ends the loop.
                await server.WaitForConnectionAsync(cancellationToken);
                _logger.Information("WaitForConnectionAsync OK");

                var reader = new StreamReader(server);

                // PipeClient writes one JSON line and closes its end, so this returns that line
                // with its trailing newline.
                var dtoString = await reader.ReadToEndAsync();
                if (string.IsNullOrEmpty(dtoString) || cancellationToken.IsCancellationRequested)
                {
                    _logger.Information("dtoString is null or cancellationToken.IsCancellationRequested");
                    // The continue still runs the finally block, so the stream is disconnected
                    // before the next iteration.
                    continue;
                }

                _logger.Information("dtoString {dtoString}", dtoString);

                var dto = DeserializeDto(dtoString);

                _logger.Information("dto {dto}", dto);

                // The service is resolved for every message; if none is registered, the message is
                // logged and dropped.
                var service = Locator.Current.GetService<IArgumentsService>();
                _logger.Information("service {service}", service);
                // A JSON literal null, or an object with no Arguments property, is passed on as an
                // empty string.
                service?.Args([dto?.Arguments ?? string.Empty]);
            }
            catch (IOException ex)
            {
                _logger.Error(ex, "IOException");
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Exception");
            }
            finally
            {
                server.Disconnect();
                server.Close();
            }
        }
    }

    /// <summary>Deserializes the dto json string into a dto.</summary>
    /// <param name="dtoString">The dto string.</param>
    /// <returns>Returns the deserialized dto from string.</returns>
    /// <exception cref="System.ArgumentException">Value cannot be null or empty. - dtoString.</exception>
    private HttpArgumentsDto? DeserializeDto(string dtoString)
    {
        if (string.IsNullOrEmpty(dtoString))
        {
            throw new ArgumentException("Value cannot be null or empty.", nameof(dtoString));
        }

        // Unknown JSON properties are ignored, and a missing Arguments property leaves Arguments
        // null.
        return JsonConvert.DeserializeObject<HttpArgumentsDto>(dtoString);
    }

    /// <summary>Processes the dto.</summary>
    /// <param name="dto">The dto.</param>
    /// <returns>Returns the dto's meassge response.</returns>
    /// <exception cref="System.ArgumentNullException">dto.</exception>
    private string ProcessDto(HttpArgumentsDto dto)
    {
        if (dto == null)
        {
            throw new ArgumentNullException(nameof(dto));
        }

        return JsonConvert.SerializeObject(dto);
    }
}
