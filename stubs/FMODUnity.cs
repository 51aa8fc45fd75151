// Stand-in for FMOD for Unity's runtime part (namespace FMODUnity: RuntimeManager, EventRefAttribute), written for
// this project so the game's scripts run without FMOD. The studio state lives in FMOD.cs; RuntimeManager creates
// instances and buses, plays one-shots, and lets the host and tests read what happened (History, Active) and clear
// it (Reset). Every non-empty event path is taken as an existing event; an empty one is not found, as in FMOD.
using System;
using System.Collections.Generic;
using FMOD.Studio;
using UnityEngine;

namespace FMODUnity
{
	/// <summary>
	/// Marks a string field as holding an FMOD event path ("event:/..."); inspector only.
	/// </summary>
	public class EventRefAttribute : PropertyAttribute
	{
	}

	/// <summary>
	/// Thrown when an event path names no event.
	/// </summary>
	public class EventNotFoundException : Exception
	{
		public EventNotFoundException(string path)
			: base("[FMOD] Event not found: " + path)
		{
		}
	}

	/// <summary>
	/// Thrown when a bus path names no bus.
	/// </summary>
	public class BusNotFoundException : Exception
	{
		public BusNotFoundException(string path)
			: base("[FMOD] Bus not found: " + path)
		{
		}
	}

	/// <summary>
	/// The game's entry to FMOD.
	/// </summary>
	public static class RuntimeManager
	{
		/// <summary>
		/// A new, stopped instance of the event.
		/// </summary>
		public static EventInstance CreateInstance(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				throw new EventNotFoundException(path);
			}
			return StudioState.Create(path);
		}

		/// <summary>
		/// Plays the event once, fire and forget; an unknown event is a warning, as in FMOD for Unity.
		/// </summary>
		public static void PlayOneShot(string path, Vector3 position = default(Vector3))
		{
			if (string.IsNullOrEmpty(path))
			{
				Debug.LogWarning("[FMOD] Event not found: " + path);
				return;
			}
			StudioState.Record("oneshot", path, null, 0f, true);
		}

		/// <summary>
		/// The bus with that path ("bus:/" is the master bus).
		/// </summary>
		public static Bus GetBus(string path)
		{
			if (path == null || !path.StartsWith("bus:/", StringComparison.Ordinal))
			{
				throw new BusNotFoundException(path);
			}
			return new Bus(path);
		}

		/// <summary>
		/// Every action so far, oldest first (the stand-in's own, for the host and tests).
		/// </summary>
		public static IReadOnlyList<StudioAction> History
		{
			get { return StudioState.History; }
		}

		/// <summary>
		/// The instances playing now, oldest first (the stand-in's own, for the host and tests).
		/// </summary>
		public static List<EventInstance> Active
		{
			get
			{
				List<int> handles = new List<int>();
				foreach (KeyValuePair<int, StudioState.EventState> pair in StudioState.Instances)
				{
					if (pair.Value.Playing)
					{
						handles.Add(pair.Key);
					}
				}
				handles.Sort();
				return handles.ConvertAll(handle => new EventInstance(handle));
			}
		}

		/// <summary>
		/// Forgets every instance and the history, as a fresh start of the game does (the stand-in's own).
		/// </summary>
		public static void Reset()
		{
			StudioState.Reset();
		}
	}
}
