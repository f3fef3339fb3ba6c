/*
 * Code-behind for a window that hosts one media player control; its constructor only loads the
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;
using WpfApplication1.UserControls.MediaPlayer;

namespace WpfApplication1
{
	/// <summary>
	/// Interaction logic for Window1.xaml
	/// </summary>
	public partial class Window1 : Window
	{
		public Window1()
		{
			this.InitializeComponent();
		}
	}
}
