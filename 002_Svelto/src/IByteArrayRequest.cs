/*
 * Service request given a byte[], answered with byte[]. Served by CacheFileWriteRequest
 * (RelationRegistry).
 */
using Svelto.ServiceLayer;

internal interface IByteArrayRequest : IServiceRequest<byte[]>, IAnswerOnComplete<byte[]>
{
}
