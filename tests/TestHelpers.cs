using System;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SOLNOZO.Eyefinder;

// Forms and the static EyefinderLanguage strings are shared: the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Eyefinder.Tests
{
	/// <summary>
	/// Reaches the controls as Windows Forms and a user would: the mouse handlers, private state
	/// that has no public reader, and the actions menu while it is open.
	/// </summary>
	static class TestHelpers
	{
		const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

		public static object Get(object target, string field)
		{
			for (Type type = target.GetType(); type != null; type = type.BaseType)
			{
				FieldInfo info = type.GetField(field, Any);
				if (info != null)
					return info.GetValue(target);
			}
			throw new MissingFieldException(field);
		}

		public static object Call(object target, string method, params object[] args)
		{
			for (Type type = target.GetType(); type != null; type = type.BaseType)
			{
				MethodInfo info = type.GetMethod(method, Any | BindingFlags.DeclaredOnly);
				if (info != null)
					return info.Invoke(target, args);
			}
			throw new MissingMethodException(method);
		}

		/// <summary>Raises OnMouseMove, OnMouseDown or OnMouseUp ("Move", "Down", "Up") at a client point.</summary>
		public static void Mouse(Control control, string what, Point at)
		{
			Call(control, "OnMouse" + what, new MouseEventArgs(MouseButtons.Left, 1, at.X, at.Y, 0));
		}

		public static void Click(Control control, Point at)
		{
			Mouse(control, "Move", at);
			Mouse(control, "Down", at);
			Mouse(control, "Up", at);
		}

		public static Point Center(Rectangle bounds)
		{
			return new Point(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);
		}

		/// <summary>Pumps messages until the condition holds or the time is up.</summary>
		public static bool WaitFor(Func<bool> condition, int milliseconds)
		{
			DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
			while (!condition() && DateTime.Now < end)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
			return condition();
		}

		/// <summary>Rests the pointer on a client point and waits for the control's tooltip.</summary>
		public static string TipAt(Control control, object tooltipHost, Point at)
		{
			Cursor.Position = control.PointToScreen(at);
			Mouse(control, "Move", at);
			Form tip = (Form)Get(tooltipHost, "_toolTip");
			WaitFor(delegate { return tip.Visible; }, 3000);
			return tip.Visible ? tip.Text : null;
		}

		/// <summary>
		/// Clicks the bar's actions button; while the (modal) menu is open, hands it to the action,
		/// then closes it.
		/// </summary>
		public static void WithMenu(NavigationBar bar, Action<Menu> whileOpen)
		{
			Exception failure = null;
			ThreadPool.QueueUserWorkItem(delegate
			{
				Thread.Sleep(200);
				bar.BeginInvoke((MethodInvoker)delegate
				{
					ContextMenu menu = (ContextMenu)Get(bar, "contextMenu");
					try { whileOpen(menu); }
					catch (Exception e) { failure = e; }
					Call(menu, "Hide");
				});
			});
			Click(bar, Center(bar.ActionsButtonBounds()));
			if (failure != null)
				throw new Exception("While the menu was open", failure);
		}

		public static Rectangle ActionsButtonBounds(this NavigationBar bar)
		{
			return (Rectangle)Get(bar, "actionsButtonRect");
		}

		public static Rectangle PaneBounds(this NavigationPane pane)
		{
			return (Rectangle)Get(pane, "paneBounds");
		}

		public static MenuItem Item(Menu menu, string text)
		{
			foreach (MenuItem item in menu.MenuItems)
				if (item.Text == text)
					return item;
			return null;
		}

		/// <summary>A shown form with a 120x400 bar of panes named P0, P1, ...; every pane holds a control.</summary>
		public static NavigationBar ShowBar(int panes, int showPanes)
		{
			Form form = new Form();
			form.ClientSize = new Size(400, 400);
			NavigationBar bar = new NavigationBar();
			bar.Width = 120;
			for (int i = 0; i < panes; i++)
			{
				NavigationPane pane = new NavigationPane();
				pane.Text = "P" + i;
				pane.SmallImage = new Bitmap(16, 16);
				pane.Controls.Add(new TextBox());
				bar.Controls.Add(pane);
			}
			bar.ShowPanes = showPanes;
			form.Controls.Add(bar);
			form.Show();
			Application.DoEvents();
			return bar;
		}

		public static NavigationPane Pane(this NavigationBar bar, string text)
		{
			foreach (NavigationPane pane in bar.Controls)
				if (pane.Text == text)
					return pane;
			return null;
		}
	}
}
