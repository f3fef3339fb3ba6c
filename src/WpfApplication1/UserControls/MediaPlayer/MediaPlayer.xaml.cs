/*
 * Code-behind for the user control that holds the main window's MediaElement. The window sets its
 * Source and Position and plays it directly; Stop and Pause hand on to it.
 */
using System.Windows;
using System.Windows.Controls;

namespace WpfApplication1.UserControls.MediaPlayer
{
	/// <summary>
	/// Interaction logic for MediaPlayer.xaml
	/// </summary>
	public partial class MediaPlayer : UserControl
	{
		public MediaPlayer()
		{
			this.InitializeComponent();
		}

		public void Stop()
		{
			mediaPlayerMain.Stop();
		}

		public void Pause()
		{
			mediaPlayerMain.Pause();
		}
	}
}
