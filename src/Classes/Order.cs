/*
 * Models one order built from JSON stored in the orders table. The constructor deserializes the
 * customer, payment and cart JSON and calls Get_ArticleData on each cart position. UpdateStatus
 * changes the in-memory status and stamps the matching timestamp column through MySql.
 * CalculateTotalPrice sums the positions. Statuses are held as plain ints that match OrderStatus
 * positions.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BelteLor.Classes;

/// <summary>
/// Declaration order gives New 0, Queued 1, Sent 2 and Labelprint 3, the ints that UpdateStatus
/// stores.
/// </summary>
internal enum OrderStatus
{
    New,
    Queued,
    Sent,
    Labelprint
}

internal class Order
{
    private readonly int _id;
    private int _status;
    private DateTime _queued;
    private readonly string _rawCart;
    private readonly string _rawCustomer;
    private readonly string _rawPayment;

    public Customer customer;

    public Payment payment;

    public List<Position> positions;
    public string CustomerName => customer.Forename + " " + customer.Surname;

    public int PositionCount => positions.Count;

    /// <summary>
    /// Formats the queued time in the current culture; it shows DateTime.MinValue when the queued
    /// time was never set.
    /// </summary>
    public string DateOfOrder => Get_Queued().ToShortDateString() + " " + Get_Queued().ToShortTimeString();

    public int Get_ID()
    {
        return _id;
    }

    public int Get_Status()
    {
        return _status;
    }

    public DateTime Get_Queued()
    {
        return _queued;
    }

    public void Set_Queued(DateTime dt)
    {
        _queued = dt;
    }

    public Order()
    {
    }

    public Order(int id, int status, string cart, string customer, string payment)
    {
        _id = id;
        _status = status;
        _rawCart = cart;
        _rawCustomer = customer;
        _rawPayment = payment;

        this.customer = JsonConvert.DeserializeObject<Customer>(_rawCustomer);
        this.payment = JsonConvert.DeserializeObject<Payment>(_rawPayment);

        positions = JsonConvert.DeserializeObject<List<Position>>(_rawCart);
        foreach (var p in positions)
        {
            p.Get_ArticleData();
        }
    }

    public void UpdateStatus(OrderStatus status)
    {
        var mysql = new MySql();
        // New only resets the field; the other cases also set queued, mailSend or labelPrint to
        // now() on this order's row.
        switch (status)
        {
            case OrderStatus.New:
                _status = 0;
                break;
            case OrderStatus.Queued:
                _status = 1;
                mysql.Update_Status("orders", _id, "queued");
                break;
            case OrderStatus.Sent:
                _status = 2;
                mysql.Update_Status("orders", _id, "mailSend");
                break;
            case OrderStatus.Labelprint:
                _status = 3;
                mysql.Update_Status("orders", _id, "labelPrint");
                break;
        }
    }

    /// <summary>
    /// Adds amount times article price for each position: amounts 2 and 3 at prices 10 and 4 give
    /// 20 + 12 = 32.
    /// </summary>
    public double CalculateTotalPrice()
    {
        var totalPrice = 0.0;

        foreach (var position in positions)
        {
            var amount = System.Convert.ToDouble(position.Amount);
            var price = position.Get_Article().Price;
            totalPrice += (amount * price);
        }

        return totalPrice;
    }
}
