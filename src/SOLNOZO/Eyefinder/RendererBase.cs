/*
 * Base for renderers that follow system colours: unless CustomColors is set, it calls
 * OnSystemColorsChanged when the user changes colour preferences, and also when CustomColors is
 * turned off.
 */
using System;
using Microsoft.Win32;

namespace SOLNOZO.Eyefinder
{
	public abstract class RendererBase : IDisposable
	{
		bool fCustomColors = false;

		public RendererBase()
		{
			SystemEvents.UserPreferenceChanged += new UserPreferenceChangedEventHandler(OnUserPreferenceChanged);
		}

		/// <summary>
		/// SystemEvents is static and holds the handler, and this renderer with it, until Dispose
		/// removes it.
		/// </summary>
		public void Dispose()
		{
			SystemEvents.UserPreferenceChanged -= new UserPreferenceChangedEventHandler(OnUserPreferenceChanged);
		}

		void OnUserPreferenceChanged(object sender, UserPreferenceChangedEventArgs e)
		{
			if (e.Category == UserPreferenceCategory.Color && !fCustomColors)
				OnSystemColorsChanged();
		}

		public bool CustomColors
		{
			get { return fCustomColors; }
			set
			{
				fCustomColors = value;
				if (!fCustomColors)
					OnSystemColorsChanged();
			}
		}

		protected virtual void OnSystemColorsChanged()
		{
		}
	}
}
