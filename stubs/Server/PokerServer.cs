// Part of the stand-in for the game's servers: one in-memory web application (Kestrel) on a
// loopback address, port 80 (config XML, feed XML, casino API /api/v1, /control) and ports 8080 /
// 8081 (game servers 1 and 2: /lobby/*, /{game}/*, WebSocket /sockets). Every route is served on
// all three ports; the client only asks each port for its own part.
using System.Net;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace Server;

public sealed class PokerServer : IDisposable
{
    readonly WebApplication app;
    int stopped;

    public ServerState State { get; }
    public string Host => State.Host;

    PokerServer(WebApplication app, ServerState state)
    {
        this.app = app;
        State = state;
    }

    /// <summary>Starts the stand-in on host:80, host:8080 and host:8081 (host must be a loopback
    /// address) and returns once it listens.</summary>
    public static PokerServer Start(string host = "127.0.0.1")
    {
        if (!IPAddress.TryParse(host, out var ip) || !IPAddress.IsLoopback(ip))
            throw new ArgumentException("the stand-in listens on loopback addresses only: " + host);

        var state = new ServerState(host);
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions
        {
            Args = Array.Empty<string>(),
            EnvironmentName = Environments.Production,
            ApplicationName = typeof(PokerServer).Assembly.GetName().Name,
            ContentRootPath = AppContext.BaseDirectory,
        });
        builder.Logging.ClearProviders();
        builder.Logging.AddSimpleConsole();
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        builder.WebHost.ConfigureKestrel(k =>
        {
            k.Listen(ip, 80);
            foreach (var s in state.GameServers) k.Listen(ip, s.Port);
        });
        builder.Services.Configure<HostOptions>(o => o.ShutdownTimeout = TimeSpan.FromSeconds(5));

        var app = builder.Build();
        ConfigRoutes.Map(app, state);
        CasinoRoutes.Map(app, state);
        GameRoutes.Map(app, state);
        ControlRoutes.Map(app, state);
        RoomRoutes.Map(app, state);
        SocialRoutes.Map(app, state);
        SettingsRoutes.Map(app, state);
        PaymentRoutes.Map(app, state);
        ClubRoutes.Map(app, state);

        app.StartAsync().GetAwaiter().GetResult();
        return new PokerServer(app, state);
    }

    /// <summary>Closes the sockets and stops listening.</summary>
    public void Stop()
    {
        if (Interlocked.Exchange(ref stopped, 1) != 0) return;
        State.CloseAllSockets();
        app.StopAsync().GetAwaiter().GetResult();
        app.DisposeAsync().AsTask().GetAwaiter().GetResult();
    }

    /// <summary>Blocks until the host is asked to stop (Ctrl+C, SIGTERM or Stop).</summary>
    public void WaitForShutdown() => app.Lifetime.ApplicationStopping.WaitHandle.WaitOne();

    public void Dispose() => Stop();
}
