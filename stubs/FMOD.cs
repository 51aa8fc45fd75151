// Stand-in for the FMOD Studio C# wrapper (namespaces FMOD and FMOD.Studio: RESULT, EventInstance, Bus, STOP_MODE,
// PLAYBACK_STATE), written for this project so the game's scripts run without FMOD. No sound is made. The studio
// state is kept instead: which event instances exist, which are playing, their parameter values, and a history of
// every action. Starts, stops, parameter changes, one-shots and bus actions are also written to the game's log
// through UnityEngine.Debug.Log (e.g. "FMOD start event:/Music/Battle"). FMODUnity.RuntimeManager exposes the
// history and the playing instances to the host and tests.
//
// As in FMOD, an EventInstance is a handle: the default value is invalid, copies share the same instance,
// clearHandle() only forgets the handle, and a released instance is destroyed once it is stopped (at once if it is
// not playing), after which every handle to it is invalid. Calls on an invalid handle do nothing and return
// RESULT.ERR_INVALID_HANDLE. Without sound data an event never ends by itself: it plays until stopped.
// Buses: no mixer routing is loaded, so the master bus "bus:/" carries every event and a bus "bus:/A/B" carries the
// events whose path starts with "event:/A/B/".
using System;
using System.Collections.Generic;
using System.Globalization;

namespace FMOD
{
	/// <summary>
	/// Result of an FMOD call.
	/// </summary>
	public enum RESULT
	{
		OK = 0,
		ERR_INVALID_HANDLE,
	}
}

namespace FMOD.Studio
{
	/// <summary>
	/// How an event stops: with its fade-out, or at once.
	/// </summary>
	public enum STOP_MODE
	{
		ALLOWFADEOUT,
		IMMEDIATE,
	}

	/// <summary>
	/// Playback state of an event instance.
	/// </summary>
	public enum PLAYBACK_STATE
	{
		PLAYING,
		SUSTAINING,
		STOPPED,
		STARTING,
		STOPPING,
	}

	/// <summary>
	/// One action on the studio system, as kept in FMODUnity.RuntimeManager.History (the stand-in's own record,
	/// not FMOD API). Action is "create", "start", "stop", "set", "release", "oneshot" or "stopAllEvents"; Path is
	/// the event's (or the bus's) path; Parameter is the parameter name for "set" and the STOP_MODE for stops.
	/// </summary>
	public sealed record StudioAction(string Action, string Path, string Parameter, float Value);

	/// <summary>
	/// The state of the studio system: live event instances by handle, and the history.
	/// </summary>
	internal static class StudioState
	{
		internal sealed class EventState
		{
			public string Path;
			public bool Playing;
			public bool Released;
			public Dictionary<string, float> Parameters = new Dictionary<string, float>();
		}

		internal static readonly Dictionary<int, EventState> Instances = new Dictionary<int, EventState>();
		internal static readonly List<StudioAction> History = new List<StudioAction>();
		private static int lastHandle;

		internal static EventInstance Create(string path)
		{
			lastHandle++;
			Instances.Add(lastHandle, new EventState { Path = path });
			Record("create", path, null, 0f, false);
			return new EventInstance(lastHandle);
		}

		/// <summary>
		/// Adds the action to the history and, when log is set, writes it to the game's log.
		/// </summary>
		internal static void Record(string action, string path, string parameter, float value, bool log)
		{
			History.Add(new StudioAction(action, path, parameter, value));
			if (!log)
			{
				return;
			}
			switch (action)
			{
				case "set":
					UnityEngine.Debug.Log("FMOD set " + path + " " + parameter + " = " + value.ToString(CultureInfo.InvariantCulture));
					break;
				case "stop":
				case "stopAllEvents":
					UnityEngine.Debug.Log("FMOD " + action + " " + path + " (" + parameter + ")");
					break;
				default:
					UnityEngine.Debug.Log("FMOD " + action + " " + path);
					break;
			}
		}

		/// <summary>
		/// Forgets every instance and the history.
		/// </summary>
		internal static void Reset()
		{
			Instances.Clear();
			History.Clear();
		}
	}

	/// <summary>
	/// A handle to an event instance, made by FMODUnity.RuntimeManager.CreateInstance.
	/// </summary>
	public struct EventInstance
	{
		private int handle;

		internal EventInstance(int handle)
		{
			this.handle = handle;
		}

		private StudioState.EventState State
		{
			get
			{
				StudioState.EventState state;
				StudioState.Instances.TryGetValue(handle, out state);
				return state;
			}
		}

		/// <summary>
		/// True while the handle refers to an instance that exists.
		/// </summary>
		public bool isValid()
		{
			return State != null;
		}

		/// <summary>
		/// Starts (or restarts) the event.
		/// </summary>
		public RESULT start()
		{
			StudioState.EventState state = State;
			if (state == null)
			{
				return RESULT.ERR_INVALID_HANDLE;
			}
			state.Playing = true;
			StudioState.Record("start", state.Path, null, 0f, true);
			return RESULT.OK;
		}

		/// <summary>
		/// Stops the event; a released instance is destroyed.
		/// </summary>
		public RESULT stop(STOP_MODE mode)
		{
			StudioState.EventState state = State;
			if (state == null)
			{
				return RESULT.ERR_INVALID_HANDLE;
			}
			state.Playing = false;
			StudioState.Record("stop", state.Path, mode.ToString(), 0f, true);
			if (state.Released)
			{
				StudioState.Instances.Remove(handle);
			}
			return RESULT.OK;
		}

		/// <summary>
		/// Marks the instance for destruction: at once if it is not playing, else when it stops.
		/// </summary>
		public RESULT release()
		{
			StudioState.EventState state = State;
			if (state == null)
			{
				return RESULT.ERR_INVALID_HANDLE;
			}
			state.Released = true;
			StudioState.Record("release", state.Path, null, 0f, false);
			if (!state.Playing)
			{
				StudioState.Instances.Remove(handle);
			}
			return RESULT.OK;
		}

		/// <summary>
		/// Forgets the handle (this copy becomes invalid); the instance itself goes on.
		/// </summary>
		public void clearHandle()
		{
			handle = 0;
		}

		/// <summary>
		/// Sets a parameter of the event.
		/// </summary>
		public RESULT setParameterValue(string name, float value)
		{
			StudioState.EventState state = State;
			if (state == null)
			{
				return RESULT.ERR_INVALID_HANDLE;
			}
			state.Parameters[name] = value;
			StudioState.Record("set", state.Path, name, value, true);
			return RESULT.OK;
		}

		/// <summary>
		/// The event's path, or null for an invalid handle (the stand-in's own, for the host and tests).
		/// </summary>
		public string Path
		{
			get
			{
				StudioState.EventState state = State;
				return state == null ? null : state.Path;
			}
		}

		/// <summary>
		/// True between start() and stop() (the stand-in's own, for the host and tests).
		/// </summary>
		public bool IsPlaying
		{
			get
			{
				StudioState.EventState state = State;
				return state != null && state.Playing;
			}
		}

		/// <summary>
		/// The parameter values set so far; empty for an invalid handle (the stand-in's own, for the host and tests).
		/// </summary>
		public IReadOnlyDictionary<string, float> Parameters
		{
			get
			{
				StudioState.EventState state = State;
				return state == null ? new Dictionary<string, float>() : new Dictionary<string, float>(state.Parameters);
			}
		}
	}

	/// <summary>
	/// A mixer bus, got by FMODUnity.RuntimeManager.GetBus.
	/// </summary>
	public struct Bus
	{
		private string path;

		internal Bus(string path)
		{
			this.path = path;
		}

		/// <summary>
		/// Stops every playing event routed to this bus (see the file's header for the routing).
		/// </summary>
		public RESULT stopAllEvents(STOP_MODE mode)
		{
			if (path == null)
			{
				return RESULT.ERR_INVALID_HANDLE;
			}
			StudioState.Record("stopAllEvents", path, mode.ToString(), 0f, true);
			string folder = "event:/" + path.Substring("bus:/".Length);
			if (!folder.EndsWith("/"))
			{
				folder += "/";
			}
			List<int> routed = new List<int>();
			foreach (KeyValuePair<int, StudioState.EventState> pair in StudioState.Instances)
			{
				if (pair.Value.Playing && pair.Value.Path.StartsWith(folder, StringComparison.OrdinalIgnoreCase))
				{
					routed.Add(pair.Key);
				}
			}
			foreach (int handle in routed)
			{
				new EventInstance(handle).stop(mode);
			}
			return RESULT.OK;
		}
	}
}
