/*
 * Loads one customer work row by id and exposes its columns as typed properties, along with its
 * web images fetched over SFTP and any local image files. The images are fetched after the row
 * because Idcustomerworks reads the loaded data.
 */
using BelteLor.Classes.FileServices;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BelteLor.Classes
{
    class CustomerWorks
    {
		private readonly Dictionary<string, object> _mysqlData;
		public readonly List<WebCustomerImage> images;
        public CustomerWorks(int customerWorkId)
        {
			this._mysqlData = new MySql().Get_Data("SELECT * FROM customerworks WHERE idcustomerworks = "+ customerWorkId);
			images =  new SftpHandler().GetFiles_Web_customer_Images(Idcustomerworks);


		}

		public int Idcustomerworks => Convert.ToInt32( _mysqlData["idcustomerworks"]);
		public string Url => _mysqlData["url"].ToString();
		public string Name => _mysqlData["name"].ToString();
		public string TextDe => _mysqlData["text_de"].ToString();
		public string TextEn => _mysqlData["text_en"].ToString();

		private string LocalImageDirectory => $@"Cache\customer\{Idcustomerworks.ToString()}\";
		/// <summary>
		/// The path is relative to the working directory, and Directory.GetFiles throws if the
		/// folder does not exist.
		/// </summary>
		public List<string> LocalImages => Directory.GetFiles(LocalImageDirectory).ToList();
	}

}
