/*
 * Holds a token fixed at construction; left unset it is the default token, which never cancels.
 */
namespace Peldera.SourceResolver.Infrastructure.ScanConfiguration;

internal interface ICancellationTokenProvider
{
    CancellationToken CancellationToken { get; }
}

internal sealed class CancellationTokenProvider : ICancellationTokenProvider
{
    public CancellationToken CancellationToken { get; init; }
}
