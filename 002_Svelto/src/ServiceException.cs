/*
 * Exception that takes no arguments and whose message is a fixed decoded string.
 */
using System;

internal sealed class ServiceException : Exception
{
    public ServiceException() : base(StringDecoder.GetString(-62466288))
    {
    }
}
