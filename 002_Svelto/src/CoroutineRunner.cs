/*
 * Runs enumerator tasks as Unity coroutines on a hidden GameObject whose MonoTaskBehaviour is
 * created on first use. Each task is wrapped either as a PausableTask, which is given this runner,
 * or as a SingleTask. The public paused and stopped flags are reset by every StartCoroutine call.
 */
using UnityEngine;

internal sealed class CoroutineRunner : Svelto.Tasks.IRunner {
    private MonoTaskBehaviour runnerBehaviour;
    private void CreateRunnerBehaviour() {
        GameObject go = new GameObject(StringDecoder.GetString(-62470619));
        go.hideFlags = HideFlags.HideInHierarchy;
        MonoTaskBehaviour component = go.GetComponent<MonoTaskBehaviour>();
        MonoTaskBehaviour currentMonoTaskBehaviour = component;
        runnerBehaviour = component;
        // A fresh GameObject carries no MonoTaskBehaviour, so the component is added here.
        if (currentMonoTaskBehaviour == null) {
            runnerBehaviour = go.AddComponent<MonoTaskBehaviour>();
        }
        paused = false;
        stopped = false;
    }
    public void StartCoroutine(System.Collections.IEnumerable task, bool pausable) {
        StartCoroutine(task.GetEnumerator(), pausable);
    }
    public void StartCoroutine(System.Collections.IEnumerator task, bool pausable) {
        stopped = false;
        paused = false;
        if (runnerBehaviour == null) {
            // While the application is quitting, no host is created and the task is dropped
            // without running.
            if (!MonoTaskBehaviour.isQuitting) {
                CreateRunnerBehaviour();
            } else {
                return;
            }
        }
        System.Collections.IEnumerator coroutine = ((!pausable) ? CreateSingleTask(task) : CreatePausableTask(task));
        // The host is reactivated before each start because Unity will not start a coroutine on an
        // inactive GameObject.
        runnerBehaviour.gameObject.SetActive(true);
        runnerBehaviour.enabled = true;
        runnerBehaviour.StartCoroutine(coroutine);
    }
    private Svelto.Tasks.PausableTask CreatePausableTask(System.Collections.IEnumerator task) {
        // A task that is already of the wrapper type is used as is, so it is not wrapped twice.
        if (task is Svelto.Tasks.PausableTask) {
            return task as Svelto.Tasks.PausableTask;
        }
        return new Svelto.Tasks.PausableTask(task, this);
    }
    private Svelto.Tasks.SingleTask CreateSingleTask(System.Collections.IEnumerator task) {
        if (task is Svelto.Tasks.SingleTask) {
            return task as Svelto.Tasks.SingleTask;
        }
        return new Svelto.Tasks.SingleTask(task);
    }
    public void StopAllCoroutines() {
        StopManagedCoroutines();
        runnerBehaviour.StopAllCoroutines();
    }
    public void StopManagedCoroutines() {
        // Only raises the flag; the next StartCoroutine clears it again.
        stopped = true;
    }
    public bool paused { get; set; }
    public bool stopped { get; private set; }
}
