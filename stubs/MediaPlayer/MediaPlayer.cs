// Stands in for Windows Media Player's ActiveX control (WMPLib, AxWMPLib), a device: AxWindowsMediaPlayer is a plain
// control (not an AxHost, which needs the COM control) that shows the name of the file its URL was set to and whether
// it plays; Ctlcontrols (IWMPControls3) reports "stop" available while it plays and stop() stops it.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace WMPLib
{
	/// <summary>Stands in for the COM indexed property isAvailable[name]: whether a control command can be run now.</summary>
	public class WMPAvailableCommands
	{
		private readonly Func<string, bool> available;

		internal WMPAvailableCommands(Func<string, bool> available)
		{
			this.available = available;
		}

		public bool this[string name]
		{
			get { return available(name); }
		}
	}

	public interface IWMPControls
	{
	}

	public interface IWMPControls3 : IWMPControls
	{
		WMPAvailableCommands isAvailable { get; }
		void stop();
	}
}

namespace AxWMPLib
{
	public class AxWindowsMediaPlayer : Control
	{
		private readonly PlayerControls controls;
		private string url;
		private bool playing;

		public AxWindowsMediaPlayer()
		{
			controls = new PlayerControls(this);
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
			BackColor = Color.Black;
			ForeColor = Color.White;
		}

		/// <summary>The media file; setting one starts "playing" it.</summary>
		public string URL
		{
			get { return url ?? string.Empty; }
			set
			{
				url = value;
				playing = !string.IsNullOrEmpty(value);
				Invalidate();
			}
		}

		public WMPLib.IWMPControls Ctlcontrols { get { return controls; } }

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			string text = string.IsNullOrEmpty(url) ? "No media" : Path.GetFileName(url) + (playing ? "\nplaying" : "\nstopped");
			using (Brush brush = new SolidBrush(ForeColor))
			using (StringFormat format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
			{
				e.Graphics.DrawString(text, Font, brush, ClientRectangle, format);
			}
		}

		private class PlayerControls : WMPLib.IWMPControls3
		{
			private readonly AxWindowsMediaPlayer player;
			private readonly WMPLib.WMPAvailableCommands available;

			public PlayerControls(AxWindowsMediaPlayer player)
			{
				this.player = player;
				available = new WMPLib.WMPAvailableCommands(name => name == "stop" && player.playing);
			}

			public WMPLib.WMPAvailableCommands isAvailable { get { return available; } }

			public void stop()
			{
				player.playing = false;
				player.Invalidate();
			}
		}
	}
}
