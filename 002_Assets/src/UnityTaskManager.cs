using System;
using System.Collections;
using NortaTec.Core.Services;
using NortaTec.Core.Threading;
using NortaTec.Core.Threading.Interfaces;
using UnityEngine;

/// <summary>
/// The scene's task manager: Core's TaskManager, pumped once per frame in Update, so main-thread
/// work queued from any thread runs in the next frame. Registers itself as ITaskManager in Awake.
/// </summary>
public class UnityTaskManager : MonoBehaviour, ITaskManager
{
	// Built when the component is added, so the thread that adds it counts as the main thread.
	private readonly TaskManager m_taskManager = new TaskManager();

	private void Awake()
	{
		Provider.Register<ITaskManager>(this);
	}

	private void Update()
	{
		m_taskManager.Pump();
	}

	/// <summary>
	/// May be called from any thread: off the main thread the coroutine starts in the next frame
	/// and null is returned.
	/// </summary>
	public new Coroutine StartCoroutine(IEnumerator routine)
	{
		Coroutine coroutine = null;
		m_taskManager.StartOnMain(() => coroutine = base.StartCoroutine(routine));
		return coroutine;
	}

	public int NextTaskId
	{
		get { return m_taskManager.NextTaskId; }
	}

	public void StartOnMain(Action action)
	{
		m_taskManager.StartOnMain(action);
	}

	public void QueueDelayOnMain(Action action, int delayMs)
	{
		m_taskManager.QueueDelayOnMain(action, delayMs);
	}

	public void QueueDelayOnMain(Action action, int taskId, int delayMs)
	{
		m_taskManager.QueueDelayOnMain(action, taskId, delayMs);
	}

	public void QueueDelay(Action action, int taskId, int delayMs)
	{
		m_taskManager.QueueDelay(action, taskId, delayMs);
	}
}
