/*
 * A read-only view of scan settings. ScanArgumentsProvider creates its ProjectSettings and
 * ProjectSettings creates its LanguageVersions, so reaching the settable requested Python version
 * needs no null checks.
 */
namespace Peldera.SourceResolver.Infrastructure.ScanArgumentsConfiguration;

internal interface IScanArgumentsProvider
{
    IScanArguments GetScanArguments();
}

internal interface IScanArguments
{
    string? PipDepTreeVersion { get; }
    string? GraphvizVersion { get; }
    bool ShouldResolvePartialResults { get; }
    ProjectSettings ProjectSettings { get; }
}

internal sealed class ProjectSettings
{
    public LanguageVersions LanguageVersions { get; } = new();
}

internal sealed class LanguageVersions
{
    public string? PythonLanguageVersion { get; set; }
}
