/*
 * Holds one cart session's details as filled by MySql.Get_OrderDetailsByOrderID. The customer and
 * payment properties deserialize their stored JSON on every read, so changes to a returned object
 * are not kept.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BelteLor.Classes;

internal class OrderDetails
{
    public int orderID { get; set; }

    public string session { get; set; }

    public string customerJSON { get; set; }

    public string paymentJSON { get; set; }

    public List<Position> cart { get; set; }

    public DateTime finished { get; set; }

    public DateTime processed { get; set; }

    public Customer customer
    {
        get { return JsonConvert.DeserializeObject<Customer>(customerJSON); }
    }

    public Payment payment
    {
        get { return JsonConvert.DeserializeObject<Payment>(paymentJSON); }
    }

    public OrderDetails()
    {
        cart = new List<Position>();
    }

    /// <summary>
    /// Appends the position, then loads its article data.
    /// </summary>
    public void AddPosition(Position p)
    {
        cart.Add(p);
        p.Get_ArticleData();
    }
}
