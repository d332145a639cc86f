/*
 * Coroutine runner for IEnumerator or IEnumerable tasks, each flagged as managed or not. It can
 * pause, stop all coroutines, or stop only the managed ones.
 */
namespace Svelto.Tasks {
    using System.Collections;

    
    
    public interface IRunner {
        void StartCoroutine(IEnumerator task, bool managed);

        void StartCoroutine(IEnumerable task, bool managed);
        void StopAllCoroutines();

        void StopManagedCoroutines();

        bool paused { get; set; }

        bool stopped { get; }
    }
}
