/*
 * Code-behind for a user control whose constructor only loads its empty XAML grid.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace WpfApplication1
{
	/// <summary>
	/// Interaction logic for MediaGridControl.xaml
	/// </summary>
	public partial class MediaGridControl : UserControl
	{
		public MediaGridControl()
		{
			this.InitializeComponent();
		}
	}
}
