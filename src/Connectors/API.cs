/*
 * Wraps a shop web API in static methods that build request URLs from a fixed base, send blocking
 * HTTP requests through three private helpers, and turn the JSON replies into orders, cart
 * details, special offers and plain property dictionaries. Each public read goes through Query,
 * which sends a GET, throws on a non-success status and deserializes the body into API_Response;
 * callers then read its data, color or waregroup member. Writes go through Query_POST or
 * Query_Delete, and the public methods discard the parsed reply. Besides the constant base address
 * no state is shared, and each request creates and disposes its own HttpClient.
 */
using BelteLor.Classes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;

namespace BelteLor.Connectors
{
    internal class API
    {

        /// <summary>
        /// Every URL is this base plus a relative path, so paths are appended with no leading
        /// slash.
        /// </summary>
        private static readonly string apiBase = "https://api.shop.example/";


        public static List<Order> Get_OrdersByStatus(int status)
        {
            // The status integer is concatenated as text, so status 2 requests orders/status/2.
            var url = apiBase + "orders/status/" + status;

            List<Order> orders = new List<Order>();

            var res = Query(url);
            foreach (var item in res.data)
            {
                Order order = new Order((int)item.id, status, (string)item.cart, (string)item.customer, (string)item.payment);
                // Orders with status 0 or below never read the queued field, so it is not cast for
                // them.
                if (status > 0)
                    order.Set_Queued((DateTime)item.queued);

                orders.Add(order);
            }

            return orders;
        }

        public static OrderDetails Get_OrderDetailsByCartID(int cartID)
        {
            OrderDetails cartDetails = new OrderDetails();

            var url = apiBase + "cart_session/" + cartID;

            var res = Query(url);
            // Only the first row of data is used; an empty data array makes this index fail.
            var obj = res.data[0];

            cartDetails.paymentJSON = (string)obj.payment;
            cartDetails.customerJSON = (string)obj.customer;
            cartDetails.session = (string)obj.session;
            cartDetails.finished = (DateTime)obj.finished;
            cartDetails.processed = (DateTime)obj.processed;
            cartDetails.orderID = cartID;

            // This second request depends on the session read from the first, so the two calls
            // must stay in this order.
            var items_res = Query(apiBase + "cart/get/" + cartDetails.session);
            var cartItems = items_res.data;

            foreach (var item in cartItems)
            {
                // Article number and amount are both kept as strings, without numeric conversion.
                cartDetails.AddPosition(new Position{ ArticleNumber = (string)item.article, Amount = (string)item.amount});
            }

            return cartDetails;
        }

        public static Dictionary<string, Dictionary<string, object>> Get_Articles()
        {
            var res_dict = new Dictionary<string, Dictionary<string, object>>();

            var url = apiBase + "articles";

            var res = Query(url);
            foreach (var item in res.data) {
                Dictionary<string, object> dict = new Dictionary<string,object>();

                JObject jObject = item;

                IEnumerable<JProperty> properties = jObject.Properties();

                foreach (var prop in properties) {
                    // Values are stored as the raw JToken from the reply, not converted to CLR
                    // types.
                    dict.Add(prop.Name, prop.Value);
                }

                // Rows are keyed by their articlenumber field: a row without it makes the lookup
                // throw, and two rows with the same number make Add throw.
                res_dict.Add(dict["articlenumber"].ToString(), dict);

            }

            return res_dict;
        }

        public static List<SpecialOffer> Get_SpecialOffers()
        {
            var offers = new List<SpecialOffer>();

            var url = apiBase + "specialoffers";

            var res = Query(url);
            foreach (var item in res.data)
            {
                Dictionary<string, object> dict = new Dictionary<string, object>();

                JObject jObject = item;

                IEnumerable<JProperty> properties = jObject.Properties();

                foreach (var prop in properties)
                {
                    dict.Add(prop.Name, prop.Value);
                }

                offers.Add(new SpecialOffer(dict));

            }

            return offers;
        }

        public static void Insert_SpecialOffer(SpecialOffer offer)
        {
            var url = apiBase + "specialoffers";

            // Insert posts to the collection path, while Update posts to the same path plus the
            // article number; both use POST.
            Query_POST(url, offer);
        }

        public static void Update_SpecialOffer(SpecialOffer offer)
        {
            var url = apiBase + "specialoffers/" + offer.ArticleNumber;

            Query_POST(url, offer);
        }

        public static void Delete_SpecialOffer(SpecialOffer specialOffer)
        {
            var url = apiBase + "specialoffers/" + specialOffer.ArticleNumber;

            Query_Delete(url);
        }

        public static void Order_Update_Status(int orderID, OrderStatus status)
        {
            var url = apiBase + "orders/" + orderID + "/";
            // The status picks the last path segment, e.g. order 42 with Sent posts to
            // orders/42/mailSend; any other status leaves the URL ending in a slash and still
            // posts.
            switch (status)
            {
                case OrderStatus.Queued:
                    url = url + "queued";
                    break;

                case OrderStatus.Sent:
                    url = url + "mailSend";
                    break;

                case OrderStatus.Labelprint:
                    url = url + "labelPrint";
                    break;
            }

            // With no body, postData is null and Newtonsoft serializes it as the JSON literal
            // null.
            Query_POST(url);
        }

        public static Dictionary<string, object> Get_Color(int colorID)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();

            var url = apiBase + "colors/" + colorID;

            var res = Query(url);
            var colors = res.color;

            // Properties of every object in the color array are merged into one dictionary, so a
            // name repeated across objects makes Add throw.
            foreach (var color in colors)
            {
                JObject jObject = color;

                IEnumerable<JProperty> properties = jObject.Properties();

                foreach (var prop in properties)
                {
                    dict.Add(prop.Name, prop.Value);
                }
            }

            return dict;
        }

        public static Dictionary<string, object> Get_Unit(int unitID)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();

            var url = apiBase + "units/" + unitID;

            var res = Query(url);
            var units = res.data;

            // Unlike Get_Color and Get_Waregroup, units are read from the data member of the
            // reply.
            foreach (var unit in units)
            {
                JObject jObject = unit;

                IEnumerable<JProperty> properties = jObject.Properties();

                foreach (var prop in properties)
                {
                    dict.Add(prop.Name, prop.Value);
                }
            }

            return dict;
        }

        public static Dictionary<string, object> Get_Waregroup(int wgID)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();

            var url = apiBase + "waregroups/" + wgID;

            var res = Query(url);
            var waregroups = res.waregroup;

            foreach (var waregroup in waregroups)
            {
                JObject jObject = waregroup;

                IEnumerable<JProperty> properties = jObject.Properties();

                foreach (var prop in properties)
                {
                    dict.Add(prop.Name, prop.Value);
                }
            }

            return dict;
        }




        //PRIVATE

        private static API_Response Query(string url)
        {
            using (HttpClient client = new HttpClient())
            {
                // GetAwaiter().GetResult() blocks the calling thread and rethrows the original
                // exception rather than an AggregateException.
                var response = client.GetAsync(url).GetAwaiter().GetResult();

                // A non-2xx status throws HttpRequestException here, so the body is only parsed
                // for successful replies.
                response.EnsureSuccessStatusCode();
                var jsonResponse = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();

                var res = JsonConvert.DeserializeObject<API_Response>(jsonResponse);

                return res;
            }

        }

        private static API_Response Query_Delete(string url)
        {
            using (HttpClient client = new HttpClient())
            {
                var response = client.DeleteAsync(url).GetAwaiter().GetResult();

                response.EnsureSuccessStatusCode();
                var jsonResponse = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();

                var res = JsonConvert.DeserializeObject<API_Response>(jsonResponse);

                return res;
            }
        }

        private static API_Response Query_POST(string url, object postData = null)
        {
            using (HttpClient client = new HttpClient())
            {
                var jsonData = JsonConvert.SerializeObject(postData);
                var content = new StringContent(jsonData, Encoding.UTF8, "application/json");

                // Like Query, this throws on a non-success status before reading and deserializing
                // the reply.
                var response = client.PostAsync(url, content).GetAwaiter().GetResult();
                response.EnsureSuccessStatusCode();
                var jsonResponse = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();

                var res = JsonConvert.DeserializeObject<API_Response>(jsonResponse);

                return res;
            }
        }
    }
}
