/*
 * Puts the runtime's Windows check behind an interface so another implementation can answer
 * differently.
 */
namespace Peldera.SourceResolver.Infrastructure.OperatingSystem;

internal interface IOperatingSystemProvider
{
    bool IsWindows();
}

internal sealed class OperatingSystemProvider : IOperatingSystemProvider
{
    public bool IsWindows() => System.OperatingSystem.IsWindows();
}
