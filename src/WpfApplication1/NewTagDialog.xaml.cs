/*
 * Code-behind for a window that only loads its empty XAML grid.
 */
using System.Windows;
using System.Windows.Controls;

namespace WpfApplication1
{
	/// <summary>
	/// Interaction logic for NewTagDialog.xaml
	/// </summary>
	public partial class NewTagDialog : Window
	{
		public NewTagDialog()
		{
			this.InitializeComponent();
		}
	}
}
