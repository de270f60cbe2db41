using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Net.Http.Json;
using System.Net.NetworkInformation;
using OBDEREX.Desk.Communication.CustomExceptions;
using OBDEREX.Desk.Communication.Dto;

namespace OBDEREX.Desk.Communication;

/// <summary>Represents an asynchronous HTTP client.</summary>
[ExcludeFromCodeCoverage(Justification = "Not used")]
public class HttpAsyncClient : IDisposable
{
    /// <summary>Creates a new instance of the HttpAsyncClient based on a Flutter Application configuration path.</summary>
    /// <param name="appConfigurationPath">The Flutter Application root path (AppData).</param>
    public HttpAsyncClient(string appConfigurationPath)
    {
        // Port is an instance property and always starts at zero, so every new client resolves the
        // port from the per-user file.
        if (Port == 0)
        {
            Port = GetPort(appConfigurationPath);
        }

        Client = new HttpClient
        {
            BaseAddress = new Uri($"http://localhost:{Port}/"),
            Timeout = TimeSpan.FromSeconds(10),
        };
    }

    /// <summary>Gets or sets the port port.</summary>
    /// <value>The port port.</value>
    private int Port { get; set; }

    /// <summary>Gets or sets the client.</summary>
    /// <value>The client.</value>
    private HttpClient Client { get; set; }

    /// <summary>Gets the port number an http service will be running on for the host defined in the Flutter Application configuration.</summary>
    /// <param name="path">The flutter application pre-configured assets path.</param>
    /// <returns>Returns the port number for the users currently running the app.</returns>
    public static int GetPort(string path)
    {
        var dir = Path.Combine(path, "Ports");
        // One file per user name holds that user's port as plain text, so two users on one machine
        // get different ports.
        var userConfig = Path.Combine(dir, $"{Environment.UserName}.ppp");

        if (!Directory.Exists(dir))
        {
            Directory.CreateDirectory(dir);
        }

        var port = string.Empty;

        if (File.Exists(userConfig))
        {
            port = File.ReadAllText(userConfig);
        }

        var res = 0;
        // A readable stored port is reused as is, without checking whether it is still free.
        if (!string.IsNullOrEmpty(port) && int.TryParse(port, out res))
        {
            return res;
        }

        // Seeding with 5690 makes the search start at 5691 or above, even when no port file exists
        // yet.
        var ports = new List<int> { 5690 };
        foreach (var item in Directory.GetFiles(dir, "*.ppp"))
        {
            var content = File.ReadAllText(item);
            var storedPort = 0;
            if (int.TryParse(content, out storedPort))
            {
                ports.Add(storedPort);
            }
        }

        // Starting one past the highest stored port keeps users apart; for example, stored ports
        // 5690 and 5693 start the search at 5694.
        res = GetAvailablePort(ports.Max() + 1);
        // Writing the file also covers a file that was empty or unparsable, which is overwritten.
        File.WriteAllText(userConfig, res.ToString());

        return res;
    }

    /// <summary>Gets the available port.</summary>
    /// <param name="startingPort">The starting port.</param>
    /// <returns>Returns the availale port.</returns>
    public static int GetAvailablePort(int startingPort = 5690)
    {
        var portsInUse = new List<int>();
        var ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
        var tcpConnInfoArray = ipGlobalProperties.GetActiveTcpConnections();
        // Only ports at or above the starting port can affect the search, so lower ones are not
        // collected.
        portsInUse.AddRange(tcpConnInfoArray.Where(n => n.LocalEndPoint.Port >= startingPort).Select(n => n.LocalEndPoint.Port));

        var ipEndPoints = ipGlobalProperties.GetActiveTcpListeners();
        portsInUse.AddRange(ipEndPoints.Where(n => n.Port >= startingPort).Select(n => n.Port));

        ipEndPoints = ipGlobalProperties.GetActiveUdpListeners();
        portsInUse.AddRange(ipEndPoints.Where(n => n.Port >= startingPort).Select(n => n.Port));

        portsInUse.Sort();

        // Port 65535 itself is never tried; zero is returned when every port from the start up to
        // 65534 is taken.
        for (var i = startingPort; i < UInt16.MaxValue; i++)
        {
            if (!portsInUse.Contains(i))
            {
                return i;
            }
        }

        return 0;
    }

    /// <summary>Gets the pin asynchronous.</summary>
    /// <returns>Returns the pin string.</returns>
    public async Task<string> GetPin()
    {
        var pin = await Client.GetFromJsonAsync<HttpPinDto>("get/pin");
        // A null body or null pin comes back as an empty string, not null.
        return pin?.Pin ?? string.Empty;
    }

    /// <summary>Requests the arguments asynchronous.</summary>
    /// <returns>Returns a string of arguments from the service.</returns>
    public async Task<string> RequestArguments()
    {
        var args = await Client.GetFromJsonAsync<HttpArgumentsDto>("get/arguments");
        return args != null ? args.Arguments : string.Empty;
    }

    /// <summary>Sends the arguments.</summary>
    /// <param name="ezdParam">The ezd parameter.</param>
    /// <exception cref="SendArgumentsException">Failed to send Arguments.</exception>
    public async Task SendArguments(string ezdParam)
    {
        var response = await Client.PostAsJsonAsync("send/arguments", new HttpArgumentsDto() { Arguments = ezdParam });
        if (!response.IsSuccessStatusCode)
        {
            var content = await response.Content.ReadAsStringAsync();
            // Both the status and the response body go into the message, so the caller sees why
            // the service rejected the arguments.
            throw new SendArgumentsException($"{response?.StatusCode}{content} {response?.StatusCode ?? HttpStatusCode.NoContent}");
        }
    }

    /// <summary>Disposes the instance.</summary>
    public void Dispose()
    {
        Client?.Dispose();
    }
}
