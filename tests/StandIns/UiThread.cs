using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace Tests.StandIns
{
	/// <summary>Runs a program's windows on a thread of their own, as a user's session would.</summary>
	public static class UiThread
	{
		private static readonly List<Thread> started = new List<Thread>();

		public static Thread Start(ThreadStart main)
		{
			Thread t = new Thread(main) { IsBackground = true };
			t.SetApartmentState(ApartmentState.STA);
			t.Start();
			lock (started) started.Add(t);
			return t;
		}

		/// <summary>The open forms, read again when a UI thread opens or closes one meanwhile.</summary>
		public static Form[] OpenForms()
		{
			while (true)
			{
				try
				{
					return Application.OpenForms.Cast<Form>().ToArray();
				}
				catch (InvalidOperationException)
				{
					Thread.Sleep(10);
				}
			}
		}

		/// <summary>
		/// Closes what a test left open, passed or failed: a message loop left running on a program's
		/// thread takes the X events that a later test's window waits for (the run hangs), and a form
		/// left visible is what a later WaitFor finds.
		/// </summary>
		public static void CloseAll()
		{
			Thread[] threads;
			lock (started)
			{
				threads = started.ToArray();
				started.Clear();
			}
			for (int i = 0; i < 50 && threads.Any(t => t.IsAlive); i++)
			{
				foreach (Form f in OpenForms().Reverse().Where(x => x.IsHandleCreated && x.InvokeRequired))
					f.BeginInvoke((Action)f.Close);
				Thread.Sleep(200);
			}
			foreach (Form f in OpenForms().Reverse())
				f.Dispose();
		}

		/// <summary>The first visible open form of the type, within 30 seconds.</summary>
		public static T WaitFor<T>() where T : Form
		{
			for (int i = 0; i < 300; i++)
			{
				T f = OpenForms().OfType<T>().FirstOrDefault(x => x.Visible);
				if (f != null)
					return f;
				Thread.Sleep(100);
			}
			throw new TimeoutException(typeof(T).Name + " did not open");
		}

		/// <summary>Runs the action on the form's thread.</summary>
		public static void On(Control c, Action action)
		{
			c.Invoke(action);
		}

		public static T Field<T>(object o, string name)
		{
			return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);
		}

		public static void Call(object o, string method, params object[] args)
		{
			o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(o, args);
		}
	}

	/// <summary>A test class whose tests open windows: each test ends with them closed.</summary>
	public abstract class UiTests : IDisposable
	{
		public void Dispose()
		{
			UiThread.CloseAll();
		}
	}
}
