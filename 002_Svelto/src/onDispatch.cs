/*
 * Delegate type for handlers that receive a dispatched INotification.
 */
using Framework.Communication.Dispatcher;

public delegate void onDispatch(INotification notification);
