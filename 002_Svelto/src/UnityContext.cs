/*
 * Creates a T context in Awake and feeds it every MonoBehaviour under this transform, inactive
 * ones too; Start signals initialization at the end of the first frame, and OnDestroy signals
 * teardown.
 */
using System.Collections;
using Svelto.Context;
using UnityEngine;

public class UnityContext : MonoBehaviour
{
}

public class UnityContext<T> : UnityContext where T:class, IUnityContext, new()
{
	T context;

	public UnityContext() : base ()
	{
    }

    /// <summary>
    /// Subclasses overriding this must call it, or the context stays null and the later calls fail.
    /// </summary>
    protected virtual void  Awake()
	{
		InitializeContext();
    }

    void InitializeContext()
    {
		context = new T();

		//load all existent monobehaviours in the scene
		MonoBehaviour[] loadedMonos = this.transform.GetComponentsInChildren<MonoBehaviour>(true);
		for (int i = 0; i < loadedMonos.Length; i++)
			context.OnMonobehaviourAdded(loadedMonos[i]);
	}

	void OnDestroy()
	{
		DisposeFramework();
	}


	void Start()
	{
		if (Application.isPlaying)
            StartCoroutine(StartFrameworkInitialization());
    }

    IEnumerator StartFrameworkInitialization()
	{
		while (true)
		{
			yield return new WaitForEndOfFrame();
            context.OnFrameworkInitialized();
            yield break;
		}
	}

	void DisposeFramework()
	{
		context.OnFrameworkDestroyed();
	}
}
