/*
 * Modal dialog for a customer work's name, URL and German and English texts, which the
 * four-argument constructor can prefill. Save and cancel set DialogResult, and the caller then
 * reads the text boxes through the properties.
 */
using MahApps.Metro.Controls;
using System.Windows;


namespace BelteLor.Forms
{
    /// <summary>
    /// Interaktionslogik für CustomerWorksAddCustomer.xaml
    /// </summary>
    public partial class CustomerWorksAddCustomer : MetroWindow
    {
		public CustomerWorksAddCustomer()
		{
			InitializeComponent();
		}
		public CustomerWorksAddCustomer(
			string name,
			string url,
			string textDe,
			string textEn
		)
		{
			InitializeComponent();
			TbxName.Text = name;
			TbxUrl.Text = url;
			TbxTextDe.Text = textDe;
			TbxTextEn.Text = textEn;


		}

		private void btn_cancel_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
			Close();
		}

		private void btn_save_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = true;
			Close();
		}

		/// <summary>
		/// Hides the element Name when the window is accessed through this type.
		/// </summary>
		public string Name => TbxName.Text;
		public string Url => TbxUrl.Text;
		public string TextDe => TbxTextDe.Text;
		public string TextEn => TbxTextEn.Text;
	}
}
