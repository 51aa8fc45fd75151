// Stand-in for Unity's UnityEngine.Events (UnityEvent, UnityEvent<T0>, UnityAction), written for this project so
// the game's scripts run without Unity. Only runtime listeners exist (AddListener); they are not serialised, so a
// copy made by Instantiate starts with none, as in Unity. Invoke calls the listeners in the order they were added.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	/// <summary>
	/// A callback without arguments.
	/// </summary>
	public delegate void UnityAction();

	/// <summary>
	/// A callback with one argument.
	/// </summary>
	public delegate void UnityAction<T0>(T0 arg0);

	/// <summary>
	/// An event without arguments (Button.onClick).
	/// </summary>
	[System.Serializable]
	public class UnityEvent
	{
		[System.NonSerialized]
		private List<UnityAction> calls = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			calls.Add(call);
		}

		/// <summary>
		/// Removes every registration of the callback.
		/// </summary>
		public void RemoveListener(UnityAction call)
		{
			calls.RemoveAll(c => c == call);
		}

		public void RemoveAllListeners()
		{
			calls.Clear();
		}

		/// <summary>
		/// Calls the listeners registered when the call starts; a listener added or removed meanwhile takes effect
		/// from the next call.
		/// </summary>
		public void Invoke()
		{
			foreach (UnityAction call in calls.ToArray())
			{
				call();
			}
		}
	}

	/// <summary>
	/// An event with one argument (Toggle.onValueChanged, Slider.onValueChanged, Scrollbar.onValueChanged).
	/// </summary>
	[System.Serializable]
	public class UnityEvent<T0>
	{
		[System.NonSerialized]
		private List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call)
		{
			calls.Add(call);
		}

		/// <summary>
		/// Removes every registration of the callback.
		/// </summary>
		public void RemoveListener(UnityAction<T0> call)
		{
			calls.RemoveAll(c => c == call);
		}

		public void RemoveAllListeners()
		{
			calls.Clear();
		}

		/// <summary>
		/// Calls the listeners registered when the call starts with the argument.
		/// </summary>
		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in calls.ToArray())
			{
				call(arg0);
			}
		}
	}
}
