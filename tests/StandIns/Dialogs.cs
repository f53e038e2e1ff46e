/*
 * Polls the open forms every 100 ms on a background thread, looking for a visible message box. It
 * records the box's text, asks the callback which result to give, and sets that result on the
 * box's own thread. After each answer it pauses 300 ms before looking again, and Dispose stops the
 * loop.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace Tests.StandIns
{
	/// <summary>Answers the message boxes that the code under test shows, as a user would.</summary>
	public class DialogAnswerer : IDisposable
	{
		private readonly Func<string, DialogResult> answer;
		private readonly Thread thread;
		private volatile bool stop;
		public readonly System.Collections.Generic.List<string> Seen = new System.Collections.Generic.List<string>();

		/// <param name="answer">the button to press for a box with that text</param>
		public DialogAnswerer(Func<string, DialogResult> answer)
		{
			this.answer = answer;
			thread = new Thread(Run) { IsBackground = true };
			thread.Start();
		}

		private void Run()
		{
			while (!stop)
			{
				Thread.Sleep(100);
				Form box = UiThread.OpenForms().FirstOrDefault(f => f.GetType().Name.Contains("MessageBox") && f.Visible);
				if (box == null)
					continue;
				string text = string.Join(" ", box.Controls.Cast<Control>().Select(c => c.Text).Concat(new[] { box.Text }));
				// Uses the box's private msgbox_text field when that field exists; otherwise it
				// falls back to the joined texts of the box and its controls.
				string message = (string)box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)?.GetValue(box) ?? text;
				lock (Seen) Seen.Add(message);
				DialogResult r = answer(message);
				// Setting DialogResult on a modal form closes it. Invoke runs the assignment on
				// the thread that owns the box.
				box.Invoke((Action)delegate { box.DialogResult = r; });
				Thread.Sleep(300);
			}
		}

		public void Dispose()
		{
			stop = true;
			// Waits at most one second; the thread is a background thread either way.
			thread.Join(1000);
		}
	}
}
