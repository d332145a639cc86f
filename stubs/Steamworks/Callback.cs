/*
 * Stands in for Steamworks.NET's Callback<T>: registers a handler for a Steam callback. Steam is
 * not running, so no callback ever arrives and the handler is never called.
 */
namespace Steamworks
{
    public sealed class Callback<T>
    {
        public delegate void DispatchDelegate(T param);

        private DispatchDelegate func;

        public Callback(DispatchDelegate func, bool gameServer, bool keepAlive) { this.func = func; }

        public void Unregister() { func = null; }
    }
}
