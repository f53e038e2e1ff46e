using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace Tests.StandIns
{
	/// <summary>Runs a program's windows on a thread of their own, as a user's session would.</summary>
	public static class UiThread
	{
		public static Thread Start(ThreadStart main)
		{
			Thread t = new Thread(main) { IsBackground = true };
			t.SetApartmentState(ApartmentState.STA);
			t.Start();
			return t;
		}

		/// <summary>The first visible open form of the type, within 30 seconds.</summary>
		public static T WaitFor<T>() where T : Form
		{
			for (int i = 0; i < 300; i++)
			{
				T f = Application.OpenForms.Cast<Form>().OfType<T>().FirstOrDefault(x => x.Visible);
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
}
