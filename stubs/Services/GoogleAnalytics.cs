// Stand-in for the analytics client: it collects each hit with its custom dimensions and prints it
// when sent. Nothing leaves the machine.
using System;
using System.Collections.Generic;

namespace GoogleAnalytics
{
	public static class Client
	{
		static string hit;
		static readonly List<string> data = new List<string>();

		public static void SendEventHit(string category, string action, string label, int value, bool send)
		{
			hit = "event " + category + " / " + action + " / " + label + " = " + value;
			if (send) Send();
		}

		public static void SendScreenHit(string screen)
		{
			hit = "screen " + screen;
			Send();
		}

		public static void AppendData(string dimension, string value) { data.Add(dimension + "=" + value); }
		public static void EndSession() { hit = "session end"; }

		public static void Send()
		{
			if (hit == null) return;
			Console.WriteLine("Analytics: " + hit + (data.Count > 0 ? " [" + string.Join(", ", data) + "]" : string.Empty));
			hit = null;
			data.Clear();
		}
	}
}
