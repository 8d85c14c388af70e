/*
 * Builds a demo window from the Eyefinder controls: a navigation bar with seven panes, each
 * holding a list box and round coloured icons drawn at run time, a header tied to the first pane
 * with a sub-heading inside it, and a strip of buttons that raise desktop alerts. Handlers on the
 * bar and the alert host only write to the console, so running it shows which events fire and with
 * what data. DrawImage supplies every icon, and the alert host is disposed when the form closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SOLNOZO.Eyefinder;
using SOLNOZO.Eyefinder.Alerts;

namespace Example
{
	/// <summary>
	/// A form that hosts a navigation bar, a header control and desktop alerts, and writes each
	/// event it handles to the console.
	/// </summary>
	class Program
	{
		/// <summary>
		/// The two arrays are read in step by index, so they must keep the same length; the
		/// ampersand marks each name's access-key letter.
		/// </summary>
		static readonly string[] paneNames = { "&Mail", "&Calendar", "C&ontacts", "&Tasks", "&Notes", "&Folders", "&Shortcuts" };
		static readonly Color[] paneColors = { Color.SteelBlue, Color.IndianRed, Color.SeaGreen, Color.Goldenrod, Color.Orchid, Color.Peru, Color.SlateGray };

		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Form form = new Form();
			form.Text = "Eyefinder example";
			form.Size = new Size(640, 480);

			NavigationBar bar = new NavigationBar();
			bar.Width = 120;
			NavigationPane mail = null;
			for (int i = 0; i < paneNames.Length; i++)
			{
				NavigationPane pane = new NavigationPane();
				pane.Text = paneNames[i];
				pane.LargeImage = DrawImage(paneColors[i], 24);
				pane.SmallImage = DrawImage(paneColors[i], 16);
				ListBox list = new ListBox();
				list.Dock = DockStyle.Fill;
				// Item captions drop the ampersand, so "&Mail" gives "Mail item 1".
				list.Items.AddRange(new object[] { pane.Text.Replace("&", "") + " item 1", pane.Text.Replace("&", "") + " item 2" });
				pane.Controls.Add(list);
				bar.Controls.Add(pane);
				// Keeps the first pane added, which the header below is tied to.
				if (mail == null)
					mail = pane;
			}
			bar.ShowPanes = 2;
			bar.SelectedPaneChanged += delegate { Console.WriteLine("SelectedPaneChanged: " + bar.SelectedPane.Text); };
			bar.ShowNavigationPaneOptions += delegate { Console.WriteLine("ShowNavigationPaneOptions"); };

			HeaderControl header = new HeaderControl();
			header.Dock = DockStyle.Fill;
			header.Text = "Mail";
			header.Image = DrawImage(paneColors[0], 24);
			// Ties the header to the Mail pane; the header tests show such a header is visible
			// only while its pane is selected.
			header.BuddyPane = mail;
			HeaderControl subHeading = new HeaderControl();
			subHeading.HeaderStyle = HeaderStyle.SubHeading;
			subHeading.Text = "Inbox";
			subHeading.Dock = DockStyle.Fill;
			header.Controls.Add(subHeading);

			DesktopAlert desktopAlert = new DesktopAlert();
			desktopAlert.OwnerForm = form;
			desktopAlert.AlertActivated += delegate(object sender, AlertActivateEventArgs e)
			{
				// Command is null when the alert text itself was clicked rather than one of its
				// commands.
				Console.WriteLine("AlertActivated: " + (e.Command != null ? e.Command.Text : "none"));
			};

			Button showAlert = new Button();
			showAlert.Text = "Show alert";
			showAlert.Click += delegate
			{
				Alert alert = new Alert("You have new mail. Click here to read it.", DrawImage(Color.SteelBlue, 32));
				alert.Header = "New mail";
				alert.AddCommand("Flag", DrawImage(Color.IndianRed, 16));
				alert.AddCommand("Delete", DrawImage(Color.SlateGray, 16));
				desktopAlert.ShowAlert(alert);
			};
			Button showThree = new Button();
			showThree.Text = "Show three alerts";
			showThree.Click += delegate
			{
				// Only the first call opens a window; the other two wait in the host's queue and
				// appear one after another as each closes.
				for (int i = 1; i <= 3; i++)
					desktopAlert.ShowAlert("Alert " + i + " of 3");
			};
			FlowLayoutPanel buttons = new FlowLayoutPanel();
			buttons.Dock = DockStyle.Top;
			buttons.Height = 34;
			showAlert.AutoSize = showThree.AutoSize = true;
			buttons.Controls.AddRange(new Control[] { showAlert, showThree });

			// The fill-docked header goes in at index zero so it takes only the space left after
			// the top-docked button strip.
			form.Controls.AddRange(new Control[] { header, buttons, bar });
			// The alert host is not in the form's control tree, so it is disposed here, which also
			// closes any alert window and empties its queue.
			form.FormClosed += delegate { desktopAlert.Dispose(); };
			Application.Run(form);
		}

		static Bitmap DrawImage(Color color, int size)
		{
			Bitmap image = new Bitmap(size, size);
			using (Graphics g = Graphics.FromImage(image))
			using (SolidBrush brush = new SolidBrush(color))
			{
				// The circle is inset by one pixel and sized size - 3 because DrawEllipse reaches
				// one pixel past its width, so for size 16 the outline spans pixels 1 to 14 and
				// stays inside the bitmap.
				g.FillEllipse(brush, 1, 1, size - 3, size - 3);
				g.DrawEllipse(Pens.Black, 1, 1, size - 3, size - 3);
			}
			return image;
		}
	}
}
