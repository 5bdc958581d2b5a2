using System;
using NortaTec.Core.Services;
using NortaTec.Core.Threading;
using NortaTec.Core.Threading.Interfaces;
using UnityEngine;

/// <summary>
/// The scene's task manager: Core's TaskManager, pumped once per frame in Update, so main-thread
/// work queued from any thread runs in the next frame. Registers itself as ITaskManager in Awake.
/// StartCoroutine (MonoBehaviour's) may be called from any thread.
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
