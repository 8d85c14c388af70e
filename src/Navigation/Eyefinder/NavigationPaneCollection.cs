/*
 * Replaces a NavigationBar's control collection so that only NavigationPane instances can be added
 * or removed, and keeps the bar's ShowPanes count and SelectedPane consistent on every change.
 * Each single add or remove suspends the bar's layout, changes the collection, adjusts the bar's
 * state and then resumes layout. The bar therefore lays out once, with the final values.
 */
namespace SOLNOZO.Eyefinder
{

	using System;
	using System.Windows.Forms;

	/// <summary>
	/// A collection that stores <see cref="NavigationPane"/> objects
	/// in a <see cref="NavigationBar"/>.
	/// </summary>
	internal class NavigationPaneCollection : Control.ControlCollection
	{
		private NavigationBar owningNavigationBar = null;				// The owning NavigationBar.

		/// <summary>
		/// Initializes a new instance of the 
		/// <see cref="NavigationPaneCollection"/> class.
		/// </summary>
		/// <param name="parent">The <see cref="NavigationBar"/> to contain the collection.</param>
		public NavigationPaneCollection(NavigationBar parent) : base(parent)
		{
			// Store the owning NavigationBar to provide easier access.
			owningNavigationBar = parent;
		}

		/// <summary>
		/// Adds the specified <see cref="NavigationPane"/> to the control collection.
		/// </summary>
		/// <param name="value">The <see cref="NavigationPane"/> to be added.</param>
		public override void Add(Control value)
		{
			if (!(value is NavigationPane))
			{
				// Only NavigationPanes can be added to a NavigationBar.
				throw new ArgumentException("value");
			}
			NavigationPane bp = (NavigationPane) value;
			// The flag is measured before base.Add because adding changes the count. With 3 listed
			// panes and ShowPanes 3 the flag is true, so ShowPanes becomes 4 afterwards. With
			// ShowPanes 2 the value stays 2, and an empty bar never sets the flag.
			bool increaseShownPaneCount = (owningNavigationBar.ShowPanes == owningNavigationBar.CountListedPanes() &&
				owningNavigationBar.CountListedPanes() > 0);
			owningNavigationBar.SuspendLayout();
			base.Add(value);
			if (increaseShownPaneCount)
			{
				// We were previously shown at our largest size, so show 
				// us at our larger size now.
				owningNavigationBar.ShowPanes = owningNavigationBar.CountListedPanes();
			}
			// When the bar has no selection, the pane just added becomes the selected pane.
			if (owningNavigationBar.SelectedPane == null)
			{
				// Select this new pane.
				owningNavigationBar.SelectedPane = bp;
			}
			owningNavigationBar.ResumeLayout();
		}

		/// <summary>
		/// Removes the specified <see cref="NavigationPane"/> from the control collection.
		/// </summary>
		/// <param name="value">The <see cref="NavigationPane"/> to be removed.</param>
		public override void Remove(Control value)
		{
			if (!(value is NavigationPane))
			{
				// Only NavigationPanes can be in a NavigationBar.
				throw new ArgumentException("value");
			}
			owningNavigationBar.SuspendLayout();
			base.Remove(value);
			// This runs after removal and only lowers ShowPanes, never raises it. For example,
			// ShowPanes 4 with 3 panes left becomes 3, while a smaller value is kept.
			if (owningNavigationBar.ShowPanes > owningNavigationBar.CountListedPanes())
			{
				// Adjust the number of items we are showing.
				owningNavigationBar.ShowPanes = owningNavigationBar.CountListedPanes();
			}
			// The new selection is taken from the panes that remain, because the check runs after
			// the removed pane has left the collection.
			if (owningNavigationBar.SelectedPane == value)
			{
				// We have to select a different page.
				owningNavigationBar.SelectedPane = owningNavigationBar.GetFirstPane();
			}
			owningNavigationBar.ResumeLayout();
		}

		/// <summary>
		/// Adds an array of <see cref="NavigationPane"/> objects to the control collection.
		/// </summary>
		/// <param name="controls">An array of <see cref="NavigationPane"/> objects to add.</param>
		public override void AddRange(Control[] controls)
		{
			// Every element is checked before base.AddRange is called, so an array containing any
			// non-pane control adds nothing at all.
			foreach (Control c in controls)
			{
				if (!(c is NavigationPane))
				{
					// Only NavigationPanes can be in a NavigationBar.
					throw new ArgumentException("value");
				}
			}
			base.AddRange(controls);
		}
	}

}
