/*
 * Code-behind for the main window: it keeps start-page order counts current, loads orders for
 * label printing, adds up article weights, manages index images over SFTP and special offers in
 * the database, and looks up single orders. A 15-second timer and the constructor both refresh the
 * start counts. The label and index-image loaders open a MahApps progress dialog, run their
 * loading on a BackgroundWorker, and close the dialog when it completes. Controls touched from
 * worker or timer threads go through ThreadManager; click handlers set control properties directly
 * on the UI thread.
 */
using AutoUpdaterDotNET;
using BelteLor.Classes;
using BelteLor.Classes.FileServices;
using BelteLor.Connectors;
using BelteLor.Forms;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;

namespace BelteLor
{
    using MySql = Classes.MySql;

    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : MetroWindow
    {

        #region VARIABLES

        /// <summary>
        /// Running list of article/amount pairs for the weight tab. Add appends to it, Clear
        /// empties it, and the summary table and total are rebuilt from it each time.
        /// </summary>
        private readonly List<ArticleAmount> _weightCalculationDataBase;
        /// <summary>
        /// Fires every 15 seconds on a thread-pool thread, not the UI thread, so the start counts
        /// it refreshes are written through ThreadManager.
        /// </summary>
        private readonly System.Timers.Timer _timerUpdateStartUi = new System.Timers.Timer();
        private readonly BackgroundWorker _bgwLoadLabelData = new BackgroundWorker();
        private readonly BackgroundWorker _bgwLoadIndexImages = new BackgroundWorker();
        private readonly BackgroundWorker _bgwLoadSpecialOffers = new BackgroundWorker();
        /// <summary>
        /// Shared by the label and index-image loaders: each click stores the dialog it opens here,
        /// and the completion handler closes whichever dialog was stored last.
        /// </summary>
        private ProgressDialogController _currentProgressDialogController;
        private readonly ErrorHandler _errorHandler = new ErrorHandler();

        #endregion

        #region INIT

        public MainWindow()
        {
            // The XAML controls must exist before the timer, the workers or UpdateStartUi touch
            // them.
            this.InitializeComponent();
            // Exceptions reaching this handler are only logged; logging does not stop the process
            // from ending.
            AppDomain.CurrentDomain.UnhandledException += ExceptionHandler;

            // TIMERS

            Init_Timers();

            // BACKGROUND WORKERS

            Init_BackGroundWorkers();

            // WEIGHT CALCULATION

            _weightCalculationDataBase = new List<ArticleAmount>();

            // DATASET OF TABS

            UpdateStartUi();
            // The result of this call is not kept.
            Gitlab gitlab = new Gitlab();
            gitlab.Get_Image("assets/images/articles/_specials/noImage.png");
        }


        private void ExceptionHandler(object sender, UnhandledExceptionEventArgs e)
        {
            _errorHandler.Log((Exception)e.ExceptionObject);
        }

        private void Init_Timers()
        {
            // 15000 ms is 15 seconds between refreshes of the start counts.
            this._timerUpdateStartUi.Interval = 15000; // in ms
            this._timerUpdateStartUi.Elapsed += this.Timer_updateStartUI_Elapsed;
            // Starts before the constructor's direct UpdateStartUi call, so the counts appear at
            // once and then repeat on the timer.
            this._timerUpdateStartUi.Start();
        }

        private void Init_BackGroundWorkers()
        {
            this._bgwLoadLabelData.DoWork += this.Bgw_loadLabelData_DoWork;
            this._bgwLoadLabelData.RunWorkerCompleted += this.Bgw_loadLabelData_RunWorkerCompleted;

            this._bgwLoadIndexImages.DoWork += this.Bgw_loadIndexImages_DoWork;
            this._bgwLoadIndexImages.RunWorkerCompleted += this.Bgw_loadIndexImages_RunWorkerCompleted;

            this._bgwLoadSpecialOffers.DoWork += _bgwLoadSpecialOffers_DoWork;
            this._bgwLoadSpecialOffers.RunWorkerCompleted += _bgwLoadSpecialOffers_RunWorkerCompleted;
        }

        private void _bgwLoadSpecialOffers_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            _currentProgressDialogController.CloseAsync();
        }

        private void _bgwLoadSpecialOffers_DoWork(object sender, DoWorkEventArgs e)
        {
            MySql sql = new MySql();
            List<SpecialOffer> datasource = sql.Get_SpecialOffers();
            ThreadManager.Set_Datagrid_ItemSource(this.DgWebSpecialOffers, datasource);
        }

        #endregion


        #region UPDATE UI TIMERS

        private void Timer_updateStartUI_Elapsed(object sender, ElapsedEventArgs e)
        {
            UpdateStartUi();
        }

        #endregion


        #region METRO WINDOW

        private void MetroWindow_Loaded(object sender, RoutedEventArgs e)
        {
            string version;

            // With no version file the installed version is reported as 0.0.0; otherwise the first
            // line of the file is taken and must parse as a System.Version, for example "1.4.2".
            if (!File.Exists("version.log"))
            {
                version = "0.0.0";
            }
            else
            {
                version = File.ReadAllLines("version.log")[0];
            }

            // AutoUpdater compares this installed version with the version returned by the update
            // feed.
            AutoUpdater.InstalledVersion = new System.Version(version);
            AutoUpdater.ParseUpdateInfoEvent += AutoUpdater_ParseUpdateInfoEvent;
            AutoUpdater.Start("https://cdn.example/Software/SELSALIO/BelteLor_Info.json");

            // The label shows the raw text that was read, or 0.0.0.
            this.lbl_version.Content = version;
        }

        private void AutoUpdater_ParseUpdateInfoEvent(ParseUpdateInfoEventArgs args)
        {
            // The feed is plain JSON with the fields version, changelog and url, which this
            // handler copies into the update info that AutoUpdater expects.
            dynamic json = JsonConvert.DeserializeObject(args.RemoteData);
            args.UpdateInfo = new UpdateInfoEventArgs
            {
                CurrentVersion = json.version,
                ChangelogURL = json.changelog,
                DownloadURL = json.url
            };
        }


        private void MetroWindow_Closing(object sender, CancelEventArgs e)
        {
        }

        #endregion


        private void UpdateStartUi()
        {
            UpdateStart_PendingOrders();
        }


        #region UPDATE START
        private void UpdateStart_PendingOrders()
        {
            // Three separate queries, each on its own MySql instance: all orders whose status is
            // not 3, then those with status 0, then those with status 1. Each count arrives in the
            // numCount column and is converted to an int before being shown.
            ThreadManager.Set_Label_Text(this.LblStartPendingOrdersCount, Convert.ToInt32(new MySql().Get_Data("select count(*) numCount from orders where status <> 3")["numCount"]).ToString());
            ThreadManager.Set_Label_Text(this.LblStartOrdersStatus_0, Convert.ToInt32(new MySql().Get_Data("select count(*) numCount from orders where status = 0")["numCount"]).ToString());
            ThreadManager.Set_Label_Text(this.LblStartOrdersStatus_1, Convert.ToInt32(new MySql().Get_Data("select count(*) numCount from orders where status = 1")["numCount"]).ToString());
        }

        #endregion



        #region ETIKET Print

        private async void Btn_etiket_load_Click(object sender, RoutedEventArgs e)
        {
            // Awaiting the dialog means the controller is stored before the worker starts, so the
            // completion handler has a dialog to close.
            _currentProgressDialogController = await this.ShowProgressAsync("Bitte warten ...", "Die angeforderten Daten werden geladen ...");
            _currentProgressDialogController.SetIndeterminate();
            // RunWorkerAsync throws InvalidOperationException if this worker is still busy from an
            // earlier load.
            this._bgwLoadLabelData.RunWorkerAsync();

        }

        private void Bgw_loadLabelData_DoWork(object sender, DoWorkEventArgs e)
        {
            // The article cache is loaded before the orders are read on this worker thread.
            Cache.LoadArticles();

            MySql mysqlDs = new MySql();
            // Only orders with status 2 are listed for label printing.
            List<Order> datasource = mysqlDs.GetOrdersByStatus(2);
            ThreadManager.Set_Datagrid_ItemSource(this.DgEtiketOrders, datasource);
        }

        private void Bgw_loadLabelData_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The dialog is closed even when loading failed; the error is then shown in a message
            // box.
            _currentProgressDialogController.CloseAsync();
            if (e.Error != null)
                MessageBox.Show(e.Error.Message, "Fehler");
        }

        private void Dg_etiket_orders_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selection becomes null when the grid is reloaded, so the positions grid keeps
            // its previous content until a new order is picked.
            if (this.DgEtiketOrders.SelectedItem != null)
            {
                Order order = (Order)this.DgEtiketOrders.SelectedItem;
                this.DgEtiketPositions.ItemsSource = order.positions;
            }
        }

        private void Btn_etiket_generate_Click(object sender, RoutedEventArgs e)
        {
            Order order = (Order)this.DgEtiketOrders.SelectedItem;
            if (order == null)
                return;
            // The dialog asks which label slot to start from; WordPrinter receives the chosen
            // Offset plus one.
            LabelEmptySlotSelection window = new LabelEmptySlotSelection();
            if (window.ShowDialog() == true)
            {
                bool isEnglish = true;
                // The labels are German only for customers whose language is "de"; every other
                // language gets the English names.
                if (order.customer.Language == "de") isEnglish = false;
                new WordPrinter(order, window.Offset + 1, isEnglish).ExportLabels();

                // MARK ROW AS DONE
                order.UpdateStatus(OrderStatus.Labelprint); 
                this.Btn_etiket_load_Click(sender, e);
            }
        }

        private void Btn_etiket_markAsDone_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With nothing selected the cast gives null and UpdateStatus throws; the catch
                // below logs that and no reload happens.
                Order order = (Order)this.DgEtiketOrders.SelectedItem;

                order.UpdateStatus(OrderStatus.Labelprint);

                this.Btn_etiket_load_Click(sender, e);
            }
            catch(Exception ex)
            {
                _errorHandler.Log(ex);
            }
        }

        private void Btn_etiket_manuel_Click(object sender, RoutedEventArgs e)
        {
            LabelPrinterManuell form = new LabelPrinterManuell();
            form.ShowDialog();
        }

        #endregion


		private void BtnFixErrors_Click(object sender, RoutedEventArgs e)
		{
            MySql mySql = new MySql();
            mySql.Fix_QueueTimeNotSet();
		}




		#region WEIGHT

		private void Tbx_weight_articleNumber_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The check is on the article-number box even when another control raised the event,
            // so nothing updates until that box holds at least five characters.
            if(this.TbxWeightArticleNumber.Text.Length >= 5)
            {
                try
                {
					Article article;

					// Typing in the article-number box looks the article up again; a change raised
					// by any other control reuses the article already held in the add button's
					// Tag.
					if (sender == this.TbxWeightArticleNumber)
					{
						// The article cache is filled the same way as in the label loader.
						Cache.LoadArticles();
						article = new Article(this.TbxWeightArticleNumber.Text);
					}
					else
					{
						// If no article was found earlier the Tag is null, the property reads
						// below throw, and the outer catch shows the not-found state.
						article = (Article) this.BtnWeightAddToTotal.Tag;
					}

					this.BtnWeightAddToTotal.Tag = article;
                    this.LblWeightUnit.Content = article.Unit.UnitName;
                    this.LblWeightColor.Content = article.Color.ColorName;
                    this.LblWeightSize.Content = article.Size + " mm";
                    this.LblWeightWgName.Content = article.Waregroup.WgName;
                    this.LblWeightPerUnit.Content = article.Weight.ToString(System.Globalization.CultureInfo.InvariantCulture);

					try
					{
						// Weight per unit times the amount; a non-numeric amount throws here and
						// is swallowed, leaving the previous value on the label. Example: 0.012 ×
						// 20 gives 0.24.
						this.LblWeightPerArticle.Content = (article.Weight * Convert.ToInt32(this.TbxWeightAmount.Text)).ToString(System.Globalization.CultureInfo.InvariantCulture);

					}
					catch {}
				}
                catch 
				{
                    // The button's Tag is cleared too, so Add doesn't take the previous article.
                    this.BtnWeightAddToTotal.Tag = null;
                    this.LblWeightWgName.Content = "Kein Artikel gefunden";
                    this.LblWeightSize.Content = "";
                    this.LblWeightColor.Content = "";
                    this.LblWeightUnit.Content = "";
                    this.LblWeightPerUnit.Content = "";
                }
            }
        }

        private void Btn_weight_addToTotal_Click(object sender, RoutedEventArgs e)
        {
			// Despite its name, this holds grams once the sum is multiplied by 1000 below.
			double currentWeightInKgs = 0;

			Article article = (Article) this.BtnWeightAddToTotal.Tag;



			// Clear calls this method with the clear button as sender, so only the table and the
			// total are rebuilt and nothing is added; nothing is added either without a found article
			// or a numeric amount.
			if (sender != this.BtnWeightClear && article != null && int.TryParse(this.TbxWeightAmount.Text, out int amount))
			{
				this._weightCalculationDataBase.Add(new ArticleAmount { article = article, amount = amount });
			}

			// The table is rebuilt from the whole list on every call rather than appending one
			// row, so Clear and Add share this code.
			DataTable table = new DataTable();
            table.Columns.Add("Artikelnummer");
            table.Columns.Add("Menge");
            table.Columns.Add("Gewicht");

			foreach (ArticleAmount articleAmount in this._weightCalculationDataBase)
			{
				table.Rows.Add(new object[]
				{
					articleAmount.article.Articlenumber,
					articleAmount.amount,
					articleAmount.article.Weight * articleAmount.amount
				});

                // Sums weight × amount over all entries; an empty list gives 0.
                currentWeightInKgs = currentWeightInKgs + (articleAmount.article.Weight * articleAmount.amount);
			}

            // Example: entries 0.012 × 20 and 0.05 × 5 sum to 0.49, which becomes 490 and is shown
            // as "490g"; a sum of 1.2 becomes 1200, which is 500 or more, so it is divided back
            // and shown as "1.2kg".
            currentWeightInKgs = currentWeightInKgs * 1000;

            if (currentWeightInKgs < 500)
            {
                // ToString uses the current culture here, unlike the labels above, which use the
                // invariant culture.
                this.LblWeightTotal.Content = currentWeightInKgs.ToString() + "g";
            }
            else
            {
                this.LblWeightTotal.Content = (currentWeightInKgs / 1000).ToString() + "kg";
            }

			this.DgWeightSummary.ItemsSource = table.DefaultView;
		}

        private void Btn_weight_clear_Click(object sender, RoutedEventArgs e)
        {
            this._weightCalculationDataBase.Clear();
            // The list is emptied first, and the Clear button as sender stops the add step, so the
            // grid ends up empty and the total shows "0g".
            Btn_weight_addToTotal_Click(sender, e);
        }


        #endregion

        #region WEB - Index images

        private void Bgw_loadIndexImages_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread, so the grid and both buttons are set through
            // ThreadManager; the buttons stay disabled until a load has finished.
            SftpHandler sftpHandler = new SftpHandler();
            List<WebIndexPreviewImage> datasource = sftpHandler.GetFiles_Web_Index_Images();
            ThreadManager.Set_Datagrid_ItemSource(this.DgWebIndexImages, datasource);
            ThreadManager.Set_Button_Enabled(this.BtnWebIndexImagesAdd, true);
            ThreadManager.Set_Button_Enabled(this.BtnWebIndexImagesDelete, true);
        }

        private void Bgw_loadIndexImages_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Any exception from closing the dialog is discarded so the error check below
                // still runs.
                _currentProgressDialogController.CloseAsync();
            }
            catch { }
            if (e.Error != null)
                MessageBox.Show(e.Error.Message, "Fehler");
        }

        private async void Btn_web_indexImages_load_Click(object sender, RoutedEventArgs e)
        {
            _currentProgressDialogController = await this.ShowProgressAsync("Bitte warten ...", "Die angeforderten Daten werden geladen ...");
            _currentProgressDialogController.SetIndeterminate();
            this._bgwLoadIndexImages.RunWorkerAsync();
        }

        private void Btn_web_indexImages_add_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            if (openFileDialog.ShowDialog() == true)
            {
                // The local path is split on backslashes and only its last part, the file name, is
                // appended to the remote index-image folder.
                string[] fileName = openFileDialog.FileName.Split('\\');
                SftpHandler sftpHandler = new SftpHandler();
                // The grid is not reloaded after the upload; the new image shows after the next
                // load.
                sftpHandler.UploadFile(openFileDialog.FileName, SftpHandler.Get_FilePath(SftpFileType.ImageIndex, true) + fileName[fileName.Length - 1]);
            }
        }

        private void Btn_web_indexImages_delete_Click(object sender, RoutedEventArgs e)
        {
            if (this.DgWebIndexImages.SelectedItems.Count > 0)
            {
                // Only the first selected row is deleted, even when several are selected.
                string file = ((WebIndexPreviewImage)this.DgWebIndexImages.SelectedItems[0]).SftpFile.FullName;
                SftpHandler sftpHandler = new SftpHandler();
                sftpHandler.DeleteFile(file);
            }
        }

        #endregion WEB - Index images

        #region WEB - Special Offers

        /// <summary>
        /// Runs the query synchronously on the UI thread; the New, Edit and Delete buttons are
        /// enabled once it has finished.
        /// </summary>
        private void BtnWebSpecialOffersLoad_Click(object sender, RoutedEventArgs e)
        {
            MySql sql = new MySql();
            List<SpecialOffer> datasource = sql.Get_SpecialOffers();
            ThreadManager.Set_Datagrid_ItemSource(this.DgWebSpecialOffers, datasource);
            ThreadManager.Set_Button_Enabled(this.BtnWebSpecialOffersNew, true);
            ThreadManager.Set_Button_Enabled(this.BtnWebSpecialOffersEdit, true);
            ThreadManager.Set_Button_Enabled(this.BtnWebSpecialOffersDelete, true);
        }

        private void BtnWebSpecialOffersNew_Click(object sender, RoutedEventArgs e)
        {
            website_specialOffer window = new website_specialOffer();
            if (window.ShowDialog() == true)
            {
                MySql sql = new MySql();
                // The offer built in the dialog is inserted and the grid reloaded, but only when
                // the dialog returns true.
                sql.Insert_SpecialOffer(window.specialOffer);
                this.BtnWebSpecialOffersLoad_Click(this.BtnWebSpecialOffersLoad, e);
            }
        }

        private void BtnWebSpecialOffersEdit_Click(object sender, RoutedEventArgs e)
        {
            if (this.DgWebSpecialOffers.SelectedIndex != -1)
            {
                // The selected offer is handed to the dialog, and the offer the dialog returns is
                // what gets written back.
                website_specialOffer window = new website_specialOffer((SpecialOffer)this.DgWebSpecialOffers.SelectedItem);
                if (window.ShowDialog() == true)
                {
                    MySql sql = new MySql();
                    sql.Update_SpecialOffer(window.specialOffer);
                    this.BtnWebSpecialOffersLoad_Click(this.BtnWebSpecialOffersLoad, e);
                }
            }
        }

        private void BtnWebSpecialOffersDelete_Click(object sender, RoutedEventArgs e)
        {
            if (this.DgWebSpecialOffers.SelectedIndex != -1)
            {
                MySql sql = new MySql();
                // Deletes right away, with no confirmation, and then reloads the grid.
                sql.Delete_SpecialOffer((SpecialOffer)this.DgWebSpecialOffers.SelectedItem);
                this.BtnWebSpecialOffersLoad_Click(this.BtnWebSpecialOffersLoad, e);
            }
        }

        #endregion WEB - Special Offers

        #region Order Finder

        private void btn_searchOrderID_Click(object sender, RoutedEventArgs e)
        {
            int orderID = 0;

            // The article cache is loaded before the id is parsed, so it happens even when the
            // input is not a number.
            Cache.LoadArticles();

            try
            {
                // Empty or non-numeric input throws here and the search ends without changing any
                // label.
                orderID = Convert.ToInt32(tbx_orderID.Text);
            }
            catch (Exception)
            {
                return;
            }

            MySql sql = new MySql();
            OrderDetails orderDetails = sql.Get_OrderDetailsByOrderID(orderID);
            // An id with no order, and so no customer, ends the search the same way.
            if (orderDetails.customerJSON == null)
                return;

            // The lbl_le labels take the customer's Deliver fields, and the lbl_re labels below
            // take the plain fields.
            this.lbl_le_city.Content = orderDetails.customer.DeliverCity;
            this.lbl_le_company.Content = orderDetails.customer.DeliverCompany;
            this.lbl_le_country.Content = orderDetails.customer.DeliverCountry;
            this.lbl_le_mail.Content = orderDetails.customer.DeliverMail;
            this.lbl_le_name.Content = orderDetails.customer.DeliverForename + " " + orderDetails.customer.DeliverSurname;
            this.lbl_le_phone.Content = orderDetails.customer.DeliverTelephone;
            this.lbl_le_salutation.Content = orderDetails.customer.DeliverSalution;
            this.lbl_le_street.Content = orderDetails.customer.DeliverStreet;

            this.lbl_re_city.Content = orderDetails.customer.City;
            this.lbl_re_company.Content = orderDetails.customer.Company;
            this.lbl_re_country.Content = orderDetails.customer.Country;
            this.lbl_re_mail.Content = orderDetails.customer.Mail;
            this.lbl_re_name.Content = orderDetails.customer.Forename + " " + orderDetails.customer.Surname;
            this.lbl_re_phone.Content = orderDetails.customer.Telephone;
            this.lbl_re_salutation.Content = orderDetails.customer.Salution;
            this.lbl_re_street.Content = orderDetails.customer.Street;

            // Each date is shown as the short date followed by the long time in the current
            // culture.
            this.lbl_orderFinder_finished.Content = orderDetails.finished.ToShortDateString() + " " + orderDetails.finished.ToLongTimeString();
            this.lbl_orderFinder_processed.Content = orderDetails.processed.ToShortDateString() + " " + orderDetails.processed.ToLongTimeString();

            ThreadManager.Set_Datagrid_ItemSource(this.DgOrderFinderCart, orderDetails.cart);
        }

        #endregion Order Finder

    }
}
