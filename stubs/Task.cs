// Stand-in for the community coroutine-wrapper script "Task" (global namespace), written for this project from
// what the game's scripts need, so they run without Unity. A Task runs a coroutine on a hidden manager
// MonoBehaviour (made on first use in the current scene, so a scene load ends its tasks) and tells whether it is
// still running; it can be paused, resumed and stopped from outside.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A coroutine that can be asked whether it is still running.
/// </summary>
public class Task
{
	/// <summary>
	/// Runs the tasks' coroutines; its GameObject goes with the scene it was made in.
	/// </summary>
	internal sealed class TaskRunner : MonoBehaviour
	{
		internal readonly List<Task> Tasks = new List<Task>();

		private void OnDestroy()
		{
			foreach (Task task in Tasks.ToArray())
			{
				task.Running = false;
			}
			Tasks.Clear();
		}
	}

	private static TaskRunner runner;

	private readonly IEnumerator coroutine;
	private IEnumerator wrapper;
	private TaskRunner owner;

	/// <summary>
	/// True from Start until the coroutine ends or Stop is called (also while paused).
	/// </summary>
	public bool Running { get; private set; }

	/// <summary>
	/// True between Pause and Unpause.
	/// </summary>
	public bool Paused { get; private set; }

	/// <summary>
	/// Wraps the coroutine, starting it at once unless autoStart is false.
	/// </summary>
	public Task(IEnumerator c, bool autoStart = true)
	{
		coroutine = c;
		if (autoStart)
		{
			Start();
		}
	}

	/// <summary>
	/// Starts running the coroutine; its first step runs now, as with StartCoroutine.
	/// </summary>
	public void Start()
	{
		if (!runner)
		{
			runner = new GameObject("TaskManager").AddComponent<TaskRunner>();
		}
		owner = runner;
		owner.Tasks.Add(this);
		Running = true;
		wrapper = Wrapper();
		owner.StartCoroutine(wrapper);
	}

	/// <summary>
	/// Ends the coroutine where it is.
	/// </summary>
	public void Stop()
	{
		Running = false;
		if (owner)
		{
			owner.StopCoroutine(wrapper);
			owner.Tasks.Remove(this);
		}
	}

	/// <summary>
	/// Holds the coroutine before its next step until Unpause.
	/// </summary>
	public void Pause()
	{
		Paused = true;
	}

	public void Unpause()
	{
		Paused = false;
	}

	/// <summary>
	/// Steps the coroutine, handing each of its yields to the runner, until it ends or the task is stopped.
	/// </summary>
	private IEnumerator Wrapper()
	{
		while (Running)
		{
			if (Paused)
			{
				yield return null;
			}
			else if (coroutine.MoveNext())
			{
				yield return coroutine.Current;
			}
			else
			{
				Running = false;
			}
		}
		owner.Tasks.Remove(this);
	}
}
