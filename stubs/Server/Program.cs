// Part of the stand-in for the game's servers: the start command. Listens on the loopback address
// given as the first argument, or env POKER_HOST, or 127.0.0.1, until the process is ended.
namespace Server;

public static class Program
{
    public static void Main(string[] args)
    {
        string host = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("POKER_HOST");
        if (string.IsNullOrEmpty(host)) host = "127.0.0.1";

        using var server = PokerServer.Start(host);

        Console.WriteLine($"Poker server stand-in: config and casino API on http://{host}/ (config http://{host}/files/configs/poker.xml), game servers on http://{host}:"
            + string.Join(" and :", server.State.GameServers.Select(s => s.Port)) + ". Ctrl+C to stop.");
        server.WaitForShutdown();
    }
}
