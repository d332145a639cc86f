/*
 * Writes the injected bytes to a fixed cache file, keeps them in a shared buffer, and then passes
 * them to the answer's succeed callback.
 */
using System.IO;
using PlayerIOClient;
using Services.Web;
using Svelto.ServiceLayer;

internal sealed class CacheFileWriteRequest : IServiceRequest<byte[]>, IAnswerOnComplete<byte[]>, IByteArrayRequest, IServiceRequest
{
    private byte[] data;

    private IServiceAnswer<byte[]> answer;

    public CacheFileWriteRequest()
    {
        data = null;
    }

    public void Inject(byte[] bytes)
    {
        data = bytes;
    }

    public IServiceRequest SetAnswer(IServiceAnswer<byte[]> serviceAnswer)
    {
        answer = serviceAnswer;
        return this;
    }

    public void Execute()
    {
        // FileMode.Create replaces any existing file. Inject must run first because data.Length is
        // read directly. If the write throws, the shared buffer and the callback are not reached.
        using (FileStream fileStream = new FileStream(StringDecoder.GetString(-62466332), FileMode.Create, FileAccess.Write))
        {
            fileStream.Write(data, 0, data.Length);
        }

        SharedBuffers.sharedBytes = data;
        if (answer != null && answer.succeed != null)
        {
            answer.succeed(data);
        }
    }
}
