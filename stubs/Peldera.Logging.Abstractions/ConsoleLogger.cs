// Stand-in for the maker's logging package: writes each line with its level to standard error.
namespace Peldera.Logging.Abstractions.Interfaces;

public sealed class ConsoleLogger : IExtendedLogger
{
    public void Debug(string message) => Write("DEBUG", message);
    public void Info(string message) => Write("INFO", message);
    public void Warning(string message) => Write("WARNING", message);

    private static void Write(string level, string message) => System.Console.Error.WriteLine($"{level}: {message}");
}
