/*
 * Runs a request's parse step: when it throws, the exception goes to onError; otherwise onSuccess
 * runs. The request is the one whose data is parsed.
 */
using System;
using Svelto.ServiceLayer;

internal static class ServiceTryCatch
{
    public static void TryCatch(IServiceRequest request, Action tryAction, Action onSuccess, Action<Exception> onError)
    {
        try
        {
            tryAction();
        }
        catch (Exception exception)
        {
            onError(exception);
            return;
        }
        onSuccess();
    }
}
