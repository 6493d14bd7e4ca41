/*
 * Lets the user type article numbers and amounts into rows of text boxes, shows the valid rows in
 * a grid, and prints them as labels. Rows live in two grids with one text box per row in each,
 * named by row index, and filling the last row adds a new one. DataCollection is rebuilt from the
 * boxes on every text change and again on print, checking numbers against Cache.articles, which
 * the constructor loads first. Printing turns each row into an order position and, after a slot
 * choice, hands the order to WordPrinter.
 */
using BelteLor.Classes;
using MahApps.Metro.Controls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace BelteLor.Forms
{
	/// <summary>
	/// Interaktionslogik für LabelPrinterManuell.xaml
	/// </summary>
	/// 
	public partial class LabelPrinterManuell : MetroWindow
	{
		/// <summary>
		/// Maps an article number to the first ArticleAmount built for it, so later rows and later
		/// rebuilds reuse that Article.
		/// </summary>
		private readonly Dictionary<string, ArticleAmount> articleAmountCache;
		/// <summary>
		/// Holds the next tab index; each created text box takes one, so in row i the article box
		/// gets 2i and the amount box gets 2i+1.
		/// </summary>
		private int _tabCount;
		private List<ArticleAmount> DataCollection
		{
			get
			{
				try
				{
					List<ArticleAmount> data = new List<ArticleAmount>();

					List<Control> textBoxes = new List<Control>();
					Dictionary<string, string> matchingFieldValue = new Dictionary<string, string>();

					foreach (Control control in GridInputArticle.Children)
					{
						if (control.GetType() == typeof(TextBox))
						{
							textBoxes.Add(control);
						}
					}
					foreach (Control control in GridInputAmount.Children)
					{
						if (control.GetType() == typeof(TextBox))
						{
							textBoxes.Add(control);
						}
					}
					// The row count is the article grid's child count; both grids get one box per
					// row, so indices 0 to count-1 exist in each.
					for (int i = 0; i < this.GridInputArticle.Children.Count; i++)
					{
						foreach (TextBox textBox in textBoxes)
						{
							if (textBox.Name == "tbx_input_article_" + i || textBox.Name == "tbx_input_amount_" + i)
							{
								matchingFieldValue.Add(textBox.Name, textBox.Text);
							}
						}
					}
					for (int i = 0; i < this.GridInputArticle.Children.Count; i++)
					{

						string articleNumber = matchingFieldValue["tbx_input_article_" + i];
						// Only rows with a known five-character article number and a positive amount
						// are kept; other rows are left out and the rest of the list stays.
						if (articleNumber.Length >= 5 && Cache.articles.ContainsKey(articleNumber) && int.TryParse(matchingFieldValue["tbx_input_amount_" + i], out int amount) && amount > 0)
						{
							ArticleAmount articleAmount = new ArticleAmount();
							// Reuses the cached Article so it is built only once per number, while each
							// row keeps its own amount.
							if (articleAmountCache.ContainsKey(articleNumber))
							{
								articleAmount.article = articleAmountCache[articleNumber].article;
								articleAmount.amount = amount;
							}
							else
							{
								articleAmount.article = new Article(articleNumber);
								articleAmount.amount = amount;
								articleAmountCache.Add(articleNumber, articleAmount);
							}
							data.Add(articleAmount);
						}
					}
					return data;
				}
				catch (System.Exception)
				{
					// Any exception, such as Cache.articles being null or a name missing from the
					// map, gives an empty list rather than partial data.
					return new List<ArticleAmount>();
				}
			}
		}

		public LabelPrinterManuell()
		{
			this.InitializeComponent();
			this.GridInputAmount.Children.Clear();
			this.GridInputArticle.Children.Clear();
			this.articleAmountCache = new Dictionary<string, ArticleAmount>();
			// The article cache is filled the same way as in the label loader.
			Cache.LoadArticles();

			this.AddTextBoxRow();
		}

		private void AddTextBoxRow()
		{
			int yOffset = this.GridInputArticle.Children.Count;

			this.GridInputArticle.Children.Add(this.CreateTextBox(yOffset, this.GridInputArticle));
			this.GridInputAmount.Children.Add(this.CreateTextBox(yOffset, this.GridInputAmount));
		}

		private TextBox CreateTextBox(int yOffset, Grid parent)
		{
			TextBox textBox = new TextBox();
			if (parent == this.GridInputArticle)
			{
				textBox.Name = "tbx_input_article_" + yOffset;
				textBox.MaxLength = 5;
			}
			if (parent == this.GridInputAmount)
			{
				textBox.Name = "tbx_input_amount_" + yOffset;
			}
			textBox.Height = 20;
			textBox.VerticalAlignment = VerticalAlignment.Top;
			// Stacks rows 31 units apart, so row 2 starts at 5 + 2*31 = 67.
			textBox.Margin = new Thickness(5, 5 + yOffset * 31, 5, 0);
			textBox.TextChanged += this.Tbx_TextChanged;
			textBox.TabIndex = this._tabCount;
			_tabCount += 1;
			return textBox;
		}

		private void Tbx_TextChanged(object sender, TextChangedEventArgs e)
		{
			bool articleFilled = false;
			bool amountFilled = false;
			int numTbx_inputs = this.GridInputArticle.Children.Count;
			foreach (Control child in this.GridInputArticle.Children)
			{
				// Only the last row is checked, so typing into earlier rows never adds a row.
				if (child.Name == "tbx_input_article_" + (numTbx_inputs - 1) && ((TextBox)child).Text.Length > 0)
				{
					articleFilled = true;
				}
			}
			foreach (Control child in this.GridInputAmount.Children)
			{
				if (child.Name == "tbx_input_amount_" + (numTbx_inputs - 1) && ((TextBox)child).Text.Length > 0)
				{
					amountFilled = true;
				}
			}
			if (articleFilled && amountFilled)
			{
				this.AddTextBoxRow();
			}
			// Refreshes the preview on every keystroke in any box.
			this.DgOutput.ItemsSource = DataCollection;
		}

		private void Btn_print_Click(object sender, RoutedEventArgs e)
		{
			Order order = new Order()
			{
				positions = new List<Position>(),
				customer = new Customer()

			};
			order.customer.Language = "de";
			// German is the default; if both boxes are checked, the later English check wins.
			if (CbxLanguageDe.IsChecked == true)
			{

				order.customer.Language = "de";
			}
			if (CbxLanguageEn.IsChecked == true)
			{

				order.customer.Language = "en";
			}
			foreach (ArticleAmount data in DataCollection)
			{
				order.positions.Add(data.ConvertToPosition());
			}
			var window = new LabelEmptySlotSelection();
			// Labels are exported only if the slot dialog is confirmed, and the chosen Offset is
			// passed plus one.
			if (window.ShowDialog() == true)
			{
				bool isEnglish = true;
				if (order.customer.Language == "de")
				{
					isEnglish = false;
				}
				new WordPrinter(order, window.Offset + 1, isEnglish).ExportLabels();
			}
		}

	}
}
