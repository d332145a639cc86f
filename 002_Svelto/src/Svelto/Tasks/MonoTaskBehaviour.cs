/*
 * The hidden behaviour whose coroutines CoroutineRunner runs; isQuitting tells that the
 * application is quitting, when no new runner is made.
 */
using UnityEngine;

public sealed class MonoTaskBehaviour : MonoBehaviour {
    public static bool isQuitting { get; private set; }

    void OnApplicationQuit() {
        isQuitting = true;
    }
}
