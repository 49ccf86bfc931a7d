// Stand-in for the maker's logging package, which no registry serves: the members the resolver calls.
namespace Peldera.Logging.Abstractions.Interfaces;

public interface IExtendedLogger
{
    void Debug(string message);
    void Info(string message);
    void Warning(string message);
}
