// Stand-in for the engine's UI components (UnityEngine.UI): they keep their values; a Toggle calls
// what listens to it when it is flipped, as a tap does. Nothing is drawn.
using System;

namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Color color = Color.white;
	}

	public class Text : Behaviour
	{
		public Color color = Color.white;
		public string text = string.Empty;
	}

	public class Toggle : Behaviour
	{
		bool on;
		/// <summary>What the scene binds to the toggle; called when isOn changes.</summary>
		public Action<bool> onValueChanged;

		public bool isOn {
			get { return on; }
			set {
				if (on == value) return;
				on = value;
				if (onValueChanged != null) onValueChanged(value);
			}
		}
	}
}
