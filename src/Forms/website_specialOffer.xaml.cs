/*
 * Dialog for creating or editing a special offer whose image is picked from the GitLab article
 * image folders. Choosing a group loads that folder's file names, and choosing a file loads a
 * base64 preview; in edit mode the stored image path "group/file" is used to reselect both. The
 * article number box is read-only when editing, and when creating, save is disabled for numbers
 * already in the article table. The caller reads specialOffer after a true DialogResult.
 */
using BelteLor.Classes;
using BelteLor.Connectors;
using BelteLor.Utility;
using MahApps.Metro.Controls;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace BelteLor.Forms
{
	/// <summary>
	/// Interaktionslogik für website_specialOffer.xaml
	/// </summary>
	public partial class website_specialOffer : MetroWindow
	{
		private SftpHandler sftp;
		public SpecialOffer specialOffer
		{
			get
			{
				// Throws if the price is not a number or if either combo box has no selection; save
				// checks both first.
				return new SpecialOffer(new Dictionary<string, Object>()
				{

				{"articlenumber", tbx_articleNumber.Text},
				{"name_de",tbx_name_de.Text },
				{"name_en",tbx_name_en.Text },
				{"price",Convert.ToDouble(tbx_price.Text) },
				{"image",cbx_articleGroup.SelectedItem.ToString()+"/"+cbx_articleGroupImage.SelectedItem.ToString() },

			});
			}
		}
		public website_specialOffer()
		{
			this.InitializeComponent();
			_isEdit = false;
			Initialize();
		}
		public website_specialOffer(SpecialOffer article)
		{
			this.InitializeComponent();
			_isEdit = true;
			tbx_articleNumber.IsReadOnly = true;
			_inputArticle = article;
			Initialize();

			tbx_articleNumber.Text = article.ArticleNumber;
			tbx_name_de.Text = article.name_de;
			tbx_name_en.Text = article.name_en;
			tbx_price.Text = article.price.ToString();
			// This runs while Initialize is still awaiting the group list, so Initialize selects
			// the group again once the items exist.
			cbx_articleGroup.SelectedItem = article.imagePath.Split('/')[0];

		}
		private async void Initialize()
		{
			Gitlab gitlab = new Gitlab();
			// Reloads the article table on each open, unlike Cache.LoadArticles, and does so
			// before the first await so the article number check has data.
			Classes.Cache.articles = new Classes.MySql().Get_Articles();

			List<string> groups = await gitlab.Get_Groups();
			groups.Sort();
			foreach (string art in groups)
			{
				this.cbx_articleGroup.Items.Add(art);
			}
			if (_isEdit)
			{
				cbx_articleGroup.SelectedItem = _inputArticle.imagePath.Split('/')[0];
			}
		}

		private async void cbx_articleGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			string selection = e.AddedItems[0].ToString();
			Gitlab gitlab = new Gitlab();



			List<string> allpaths = await gitlab.Get_SpecialArticleImagePaths("assets/images/articles/" + selection);
			allpaths.Sort();
			cbx_articleGroupImage.Items.Clear();
			foreach (string art in allpaths)
			{
				// Keeps only the file name, so a path ending in shirts/red.png adds red.png.
				string[] splitpath = art.Split(new string[] { "/" }, StringSplitOptions.None);
				this.cbx_articleGroupImage.Items.Add(splitpath[splitpath.Length - 1]);
			}
			// Selects the stored image only when the chosen group is the offer's own group; for
			// example, a stored path of shirts/red.png selects red.png.
			if (_isEdit && e.AddedItems[0].ToString().Equals(_inputArticle.imagePath.Split('/')[0]))
			{
				cbx_articleGroupImage.SelectedItem = _inputArticle.imagePath.Split('/')[1];
			}
		}

		private async void cbx_articleGroupImage_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				Gitlab gitlab = new Gitlab();

				string base64 = await gitlab.Get_Image("assets/images/articles/" + cbx_articleGroup.SelectedItem?.ToString() + "/" + cbx_articleGroupImage.SelectedItem?.ToString());

				// If fetching or decoding fails, the empty catch leaves the previous preview in
				// place.
				img_preview.Source = Converter.Base64ToImage(base64);
			}
			catch
			{

			}
		}

		private void btn_close_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = false;
			this.Close();
		}

		/// <summary>
		/// Setting DialogResult closes the modal window; the caller then reads specialOffer, so that
		/// waits for a numeric price and a chosen group and image.
		/// </summary>
		private void btn_save_Click(object sender, RoutedEventArgs e)
		{
			if (!double.TryParse(tbx_price.Text, out _) || cbx_articleGroup.SelectedItem == null || cbx_articleGroupImage.SelectedItem == null)
			{
				MessageBox.Show("Bitte einen Preis als Zahl, eine Warengruppe und ein Bild angeben.", "Fehler");
				return;
			}
			this.DialogResult = true;
		}



		private void tbx_articleNumber_TextChanged(object sender, TextChangedEventArgs e)
		{
			if (_isEdit)
			{
				return;
			}
			if (Cache.articles.ContainsKey(this.tbx_articleNumber.Text))
			{
				this.btn_save.IsEnabled = false;
			}
			else
			{
				this.btn_save.IsEnabled = true;
			}
		}

		/// <summary>
		/// Set only by the constructors; true means the window edits _inputArticle, which stays
		/// null when creating.
		/// </summary>
		private bool _isEdit;
		private SpecialOffer _inputArticle;
	}
}
