/*
 * A mutable settings object that is its own provider: GetScanArguments returns this instance, so
 * later property changes reach every holder.
 */
namespace Peldera.SourceResolver.Infrastructure.ScanArgumentsConfiguration;

internal sealed class ScanArgumentsProvider : IScanArgumentsProvider, IScanArguments
{
    public string? PipDepTreeVersion { get; set; }
    public string? GraphvizVersion { get; set; }
    public bool ShouldResolvePartialResults { get; set; }
    public ProjectSettings ProjectSettings { get; } = new();

    public IScanArguments GetScanArguments() => this;
}
