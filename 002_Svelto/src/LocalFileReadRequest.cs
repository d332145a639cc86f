/*
 * Reads a local file into a shared static byte buffer on the first execution, and answers each
 * request with a copy of that buffer.
 */
using System.Collections.Generic;
using System.IO;
using Svelto.ServiceLayer;

internal sealed class LocalFileReadRequest : IAnswerOnComplete<List<byte>>, GetHintsRequest, IServiceRequest
{
    IServiceAnswer<List<byte>> _answer;

    public IServiceRequest SetAnswer(IServiceAnswer<List<byte>> answer)
    {
        _answer = answer;
        return this;
    }

    public void Execute()
    {
        // The buffer is filled only once. A missing file caches an empty array, so the file is not
        // checked again later.
        if (SharedBuffers.sharedBytes == null)
        {
            string path = StringDecoder.GetString(-62466332);

            if (File.Exists(path))
            {
                using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    SharedBuffers.sharedBytes = new byte[(int)stream.Length];
                    stream.Read(SharedBuffers.sharedBytes, 0, (int)stream.Length);
                }
            }
            else
            {
                SharedBuffers.sharedBytes = new byte[0];
            }
        }

        if (_answer != null && _answer.succeed != null)
            _answer.succeed(new List<byte>(SharedBuffers.sharedBytes));
    }
}
