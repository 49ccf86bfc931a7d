/*
 * Runs a given action on Dispose, for example at the end of a using block, and logs an exception
 * from it as a warning instead of throwing.
 */
using Peldera.Logging.Abstractions.Interfaces;

namespace Peldera.SourceResolver.Infrastructure.Utils;

internal sealed class Disposable : IDisposable
{
    private readonly Action _action;
    private readonly IExtendedLogger _logger;

    public Disposable(Action action, IExtendedLogger logger)
    {
        _action = action;
        _logger = logger;
    }

    public void Dispose()
    {
        try
        {
            // Each Dispose call runs the action again.
            _action();
        }
        catch (Exception e)
        {
            _logger.Warning($"Failed to dispose: {e.Message}");
        }
    }
}
