using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace SOLNOZO.Eyefinder
{
	[DesignerAttribute("SOLNOZO.Eyefinder.Design.NavigationPaneDesigner, Eyefinder.Design, Version=1.0.0.0, Culture=neutral, PublicKeyToken=75b7ec17dd7c14c3"),
	ToolboxItem(false)]
	public class NavigationPane : ContainerControl
	{
		#region Fields

		/// <summary>
		/// The <see cref="Rectangle"/> that the <see cref="NavigationPane"/> currently occupies.
		/// </summary>
		internal Rectangle paneBounds;
		/// <summary>
		/// Indicates whether the <see cref="NavigationPane"/> is drawn as a small button in the footer.
		/// </summary>
		internal bool isFooter;

		private EventHandler stateChanged;

		#endregion

		internal void AddStateChangedHandler(EventHandler handler)
		{
			stateChanged += handler;
		}

		internal void RemoveStateChangedHandler(EventHandler handler)
		{
			stateChanged -= handler;
		}

		public NavigationPane()
		{
			largeImage = null;
			smallImage = null;
			listed = true;

			this.Text = "Navigation Pane";

		}
		private Image largeImage;
		private Image smallImage;
		private bool listed;
		/// <summary>
		/// Raises the state changed notification.
		/// </summary>
		internal virtual void RaiseStateChanged(EventArgs e)
		{
			// fire event off
			if (this.stateChanged != null) this.stateChanged(this, e);
		}
		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged (e);

			if(this.Nav != null)
			{
				Nav.Invalidate(paneBounds);
			}
		}
		private NavigationBar Nav
		{
			get
			{
				if(this.Parent is NavigationBar) 
				{
					return (NavigationBar)Parent;
				}
				return null;
			}
		}
		
		/// <summary>
		/// Determine whether the <see cref="NavigationPane"/> is listed in the 'visual' part of the <see cref='NavigationBar'/>.
		/// </summary>
		[Category("Appearance"), DescriptionAttribute("Indicates whether the Navigation Pane is listed in the visual part of the Navigation Bar."), DefaultValue(true)]
		public bool Listed
		{
			get{return listed;}
			set
			{
				listed = value;
			
				if(!listed && Nav != null && Nav.ShowPanes > Nav.CountListedPanes())
				{
					Nav.ShowPanes = Nav.CountListedPanes();
				}
				
				RedoLayout();
			}
		}
		/// <summary>
		/// Gets or sets the large image that represents the Navigation pane.
		/// This is the image that will be displayed whilst the pane is in full size.
		/// </summary>
		/// <remarks>The <b>LargeImage</b> should be 24x24 pixels.</remarks>
		/// <value>
		/// An image representation for the <see cref='NavigationPane'/>.  The default value is <b>NULL</b>
		/// </value>
		[DescriptionAttribute("A 24x24 pixel image representing the navigation pane."),
		 DefaultValueAttribute(typeof(Image), null),
		 AmbientValue(typeof(Image), null),
		 Category("Appearance")]
		public Image LargeImage
		{
			get{return largeImage;}
			set
			{
				largeImage = value;
				RedoLayout();
			}
		}
		
		/// <summary>
		/// Gets or set the image that represents the Pane when it has been shrunk out of
		/// the visible part of the <see cref='NavigationBar'/>.
		/// </summary>
		/// <remarks>The <b>SmallImage</b> should be 16x16 pixels.</remarks>
		/// <value>
		/// An image representation for the <see cref='NavigationPane'/>.  The default value is <b>NULL</b>
		/// </value>
		[DefaultValue(typeof(Image), null),
		Category("Appearance"),
		Description("A 16x16 pixel image representing the navigation pane.")]
		public Image SmallImage
		{
			get{return smallImage;}
			set
			{
				smallImage = value;
				RedoLayout();
			}
		}

		/// <override/>
		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
		public override string Text
		{
			get{return base.Text;}
			set
			{
				base.Text=value;

				if(Nav != null)
				{
					if(Nav.SelectedPane == this)
					{
						Nav.Invalidate();
					}
					else
					{
						Nav.InvalidatePane(this);
					}

				}
			}
		}

		protected override void OnForeColorChanged(EventArgs e)
		{
			base.OnForeColorChanged (e);
			
			if(Nav != null)
			{
				Nav.Invalidate(paneBounds);
			}
		}
		
		private void RedoLayout()
		{
			if(Nav != null) Nav.RefreshLayout();
		}

		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged (e);
			this.RaiseStateChanged(EventArgs.Empty);
		}
	}
}
