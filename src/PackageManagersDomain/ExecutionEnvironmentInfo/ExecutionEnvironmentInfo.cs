/*
 * An immutable record of the package manager and language versions found for an environment.
 * Outside the record, the With methods are the only way to fill it: each returns a copy with its
 * group of properties replaced, so info is built by chaining from Empty.
 */
namespace Peldera.SourceResolver.PackageManagersDomain.ExecutionEnvironmentInfo;

internal sealed record ExecutionEnvironmentInfo
{
    public static readonly ExecutionEnvironmentInfo Empty = new();

    public string? PackageManager { get; private init; }
    public string? PackageManagerVersion { get; private init; }
    public string? Language { get; private init; }
    public string? LanguageVersion { get; private init; }
    public string? DefaultLanguageVersion { get; private init; }
    public string? RequestedLanguageVersion { get; private init; }
    public string? ConfiguredLanguageVersion { get; private init; }

    public ExecutionEnvironmentInfo WithPackageManagerInfo(string name, string version) =>
        this with { PackageManager = name, PackageManagerVersion = version };

    /// <summary>
    /// Only the requested version may be null.
    /// </summary>
    public ExecutionEnvironmentInfo WithLanguageInfo(string language, string version, string defaultVersion, string? requestedVersion, string configuredVersion) =>
        this with
        {
            Language = language, LanguageVersion = version, DefaultLanguageVersion = defaultVersion,
            RequestedLanguageVersion = requestedVersion, ConfiguredLanguageVersion = configuredVersion
        };
}
