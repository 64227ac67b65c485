/*
 * Code-behind for a user control that only loads its XAML content and holds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using MessageBox = System.Windows.MessageBox;

namespace Shotcrete_Acquisition.Views
{
	/// <summary>
	///     Interaction logic for ParameterView.xaml
	/// </summary>
	public partial class ParameterView : UserControl
	{
		public ParameterView()
		{
			InitializeComponent();
		}
	}
}
