/*
 * A build grid of one machine's own, apart from the one the context shares.
 */
internal sealed class LocalChunkStorage : DefaultChunkStorage
{
}
