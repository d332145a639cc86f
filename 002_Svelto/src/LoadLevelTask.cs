/*
 * Wraps Unity's asynchronous scene load as a task. Execute starts loading the scene named at
 * construction. Before that, isDone reads false and progress reads zero, and afterwards both
 * mirror the AsyncOperation.
 */
using System;
using Svelto.Tasks;
using UnityEngine;

public sealed class LoadLevelTask : ITask
{
    private AsyncOperation m_asyncOperation;
    private string m_scene;

    public LoadLevelTask(string name)
    {
        m_scene = name;
    }

    public IAbstractTask OnComplete(Action<bool> action)
    {
        throw new Exception("No needed");
    }

    public bool isDone
    {
        get
        {
            return m_asyncOperation != null && m_asyncOperation.isDone;
        }
    }

    public float progress
    {
        get
        {
            if (m_asyncOperation == null)
                return 0;

            return m_asyncOperation.progress;
        }
    }

    public void Execute()
    {
        m_asyncOperation = Application.LoadLevelAsync(m_scene);
    }
}
