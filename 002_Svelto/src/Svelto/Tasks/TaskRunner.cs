/*
 * Runs IEnumerators (a task collection too) over the engine's frames, as coroutines of the
 * CoroutineRunner's hidden behaviour. Run starts one at once; CreateTask gives a TaskRoutine to
 * Start and Stop.
 */
using System.Collections;
using Svelto.Tasks;

public sealed class TaskRunner {
    public static TaskRunner Instance {
        get {
            if (_instance == null) _instance = new TaskRunner();
            return _instance;
        }
    }

    public void Run(IEnumerator task) {
        _runner.StartCoroutine(task, true);
    }

    public void Run(IEnumerable task) {
        _runner.StartCoroutine(task, true);
    }

    public TaskRoutine CreateTask(IEnumerator task) {
        return new TaskRoutine(task, _runner);
    }

    static TaskRunner _instance;

    readonly IRunner _runner = new CoroutineRunner();
}
