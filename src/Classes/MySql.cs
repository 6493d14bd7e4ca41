/*
 * Performs the MySQL reads and writes behind orders, articles, customer works and special offers.
 * Each public method builds a fresh connection string, opens its own connection, runs one or two
 * commands and disposes everything through nested using blocks, so no connection outlives a call.
 * Most methods bind row values as parameters, while the table and column names of the generic
 * updates pass through QuoteIdentifier. Readers either build domain objects directly or return
 * column-name dictionaries that Article, Color, Unit and SpecialOffer wrap.
 */
using System;
using System.Collections.Generic;
using MySql.Data.MySqlClient;

namespace BelteLor.Classes;

internal class MySql
{
    /// <summary>
    /// Reused builder: ConnectionString clears and refills it on every read, so each string
    /// reflects only the current fields.
    /// </summary>
    private readonly MySqlConnectionStringBuilder _sb;

    private string ConnectionString
    {
        get
        {
            _sb.Clear();
            _sb.Server = _host;
            _sb.Port = _port;
            _sb.UserID = _user;
            _sb.Password = _passwd;
            _sb.Database = _database;
            return _sb.ToString();
        }
    }

    /// <summary>
    /// DB_HOST, DB_USER and DB_PASSWORD from the environment override the built-in values; the port
    /// and the database name are fixed.
    /// </summary>
    private readonly string _host = Environment.GetEnvironmentVariable("DB_HOST") ?? "database.shop.example";
    private readonly uint _port = 3306;
    private readonly string _user = Environment.GetEnvironmentVariable("DB_USER") ?? "<DB_USER>";
    private readonly string _passwd = Environment.GetEnvironmentVariable("DB_PASSWORD") ?? "<DB_PASSWORD>";
    private readonly string _database = "lg";

    public MySql()
    {
        _sb = new MySqlConnectionStringBuilder();
    }

    /// <summary>
    /// Wraps a name in backticks and doubles any backtick inside, so the name stays one identifier:
    /// orders becomes `orders` and a`b becomes `a``b`. A null name turns into the empty identifier
    /// ``.
    /// </summary>
    private static string QuoteIdentifier(string name)
    {
        return "`" + (name ?? string.Empty).Replace("`", "``") + "`";
    }

    /// <summary>
    /// Returns the orders with the given status, earliest queued first. Columns are read by
    /// position (0 id, 1 customer, 2 cart, 3 payment, 4 queued), and the Order constructor takes
    /// cart before customer, hence 2 then 1. The status argument is passed on to each Order rather
    /// than read back from the row.
    /// </summary>
    public List<Order> GetOrdersByStatus(int status)
    {
        var orders = new List<Order>();
        using (var conn = new MySqlConnection())
        {
            conn.ConnectionString = ConnectionString;
            conn.Open();
            using (var command = new MySqlCommand())
            {
                command.Connection = conn;
                command.CommandText = "select id, customer, cart, payment, queued from orders where status = @status order by queued asc";
                command.Parameters.Add(new MySqlParameter("@status", status));
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var mailOrder = new Order(
                            reader.GetInt32(0),
                            status,
                            reader.GetString(2),
                            reader.GetString(1),
                            reader.GetString(3));

                        // Only statuses 1 and 2 get their queued time; orders with any other
                        // status keep DateTime.MinValue.
                        if (status is 1 or 2)
                        {
                            mailOrder.Set_Queued(reader.GetDateTime(4));
                        }

                        orders.Add(mailOrder);
                    }
                }
            }
        }

        return orders;
    }

    /// <summary>
    /// Returns the order with this id. When no row matches, it returns an Order from the
    /// parameterless constructor, with id 0 and no customer or positions. If several rows came
    /// back, the last one read wins.
    /// </summary>
    public Order GetOrder(int orderId)
    {
        var order = new Order();
        using (var conn = new MySqlConnection())
        {
            conn.ConnectionString = ConnectionString;
            conn.Open();
            using (var command = new MySqlCommand())
            {
                command.Connection = conn;
                command.CommandText = "select id, customer, cart, payment, queued, status from orders where id = @id order by queued asc";
                command.Parameters.Add(new MySqlParameter("@id", orderId));
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var mailOrder = new Order(
                            reader.GetInt32(0),
                            reader.GetInt32(5),
                            reader.GetString(2),
                            reader.GetString(1),
                            reader.GetString(3));

                        // An order not queued yet keeps DateTime.MinValue as its queued time.
                        if (!reader.IsDBNull(4))
                            mailOrder.Set_Queued(reader.GetDateTime(4));
                        order = mailOrder;
                    }
                }
            }
        }

        return order;
    }

    public void Update_Status(string tableName, int id, string columnName)
    {
        using (var conn = new MySqlConnection())
        {
            conn.ConnectionString = ConnectionString;
            conn.Open();
            using (var command = new MySqlCommand())
            {
                command.Connection = conn;
                command.CommandText = "update " + QuoteIdentifier(tableName) + " set " + QuoteIdentifier(columnName) + " = now() where id = @orderID";
                command.Parameters.Add(new MySqlParameter("@orderID", id));
                command.ExecuteNonQuery();
            }
        }
    }

    /// <summary>
    /// Clears both queued and mailSend on one row, so it reads as never queued or mailed; the
    /// status column is left as it is.
    /// </summary>
    public void ResetMailTimes(string tableName, int id)
    {
        using (var conn = new MySqlConnection())
        {
            conn.ConnectionString = ConnectionString;
            conn.Open();
            using (var command = new MySqlCommand())
            {
                command.Connection = conn;
                command.CommandText = "update " + QuoteIdentifier(tableName) + " set queued = null, mailSend = null where id = @id";
                command.Parameters.Add(new MySqlParameter("@id", id));
                command.ExecuteNonQuery();
            }
        }
    }

    /// <summary>
    /// Lists every idcustomerworks value; the table is named with its lg schema, which matches the
    /// default database in the connection string.
    /// </summary>
    public List<int> Get_CustomerWorkIDs()
    {
        var ids = new List<int>();
        using (var conn = new MySqlConnection())
        {
            conn.ConnectionString = ConnectionString;
            conn.Open();
            using (var command = new MySqlCommand())
            {
                command.Connection = conn;
                command.CommandText = "SELECT idcustomerworks FROM lg.customerworks;";
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        ids.Add(reader.GetInt32(0));
                    }
                }
            }
        }

        return ids;
    }

    /// <summary>
    /// Loads the whole article table into a map from articlenumber text to that row's column-name
    /// dictionary. A NULL column is stored as DBNull.Value. Two rows with the same articlenumber
    /// make Dictionary.Add throw ArgumentException, which ends the load.
    /// </summary>
    public Dictionary<string, Dictionary<string, object>> Get_Articles()
    {
        var articles = new Dictionary<string, Dictionary<string, object>>();
        using (var conn = new MySqlConnection())
        {
            conn.ConnectionString = ConnectionString;
            conn.Open();
            using (var command = new MySqlCommand())
            {
                command.Connection = conn;
                command.CommandText = "select * from article";
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var data = new Dictionary<string, object>();
                        for (int i = 0; i < reader.FieldCount; ++i)
                        {
                            data.Add(reader.GetName(i), reader.GetValue(i));
                        }

                        articles.Add(data["articlenumber"].ToString(), data);
                    }
                }
            }
        }

        return articles;
    }

    /// <summary>
    /// Runs the SQL as given with the parameters that the caller binds, so values in the text itself
    /// must be safe. Collects columns into one
    /// dictionary, so a second result row throws on the duplicate key.
    /// </summary>
    public Dictionary<string, object> Get_Data(string query, params MySqlParameter[] parameters)
    {
        // When no row matches, the dictionary stays empty, and callers that index a column such as
        // name then get KeyNotFoundException. A query that returns two columns with the same name
        // also throws on its first row.
        var data = new Dictionary<string, object>();
        using (var conn = new MySqlConnection())
        {
            conn.ConnectionString = ConnectionString;
            conn.Open();
            using (var command = new MySqlCommand())
            {
                command.Connection = conn;
                command.CommandText = query;
                // With no parameters passed, the params array is empty and nothing is bound.
                command.Parameters.AddRange(parameters);
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        for (int i = 0; i < reader.FieldCount; ++i)
                        {
                            data.Add(reader.GetName(i), reader.GetValue(i));
                        }
                    }
                }
            }
        }

        return data;
    }

    /// <summary>
    /// Inserts one customer work and returns its auto-increment id through LastInsertedId, read
    /// from the same command that ran the insert. Parameters are bound by name, so the
    /// name-then-url argument order need not match the column list.
    /// </summary>
    public long Insert_CustomerWork(string name, string url, string textDe, string textEn)
    {
        using (var conn = new MySqlConnection())
        {
            conn.ConnectionString = ConnectionString;
            conn.Open();
            using (var command = new MySqlCommand())
            {
                command.Connection = conn;
                command.CommandText = "insert into customerworks (url, name, text_de, text_en) VALUES (@url, @name, @text_de, @text_en)";
                command.Parameters.Add(new MySqlParameter("@url", url));
                command.Parameters.Add(new MySqlParameter("@name", name));
                command.Parameters.Add(new MySqlParameter("@text_de", textDe));
                command.Parameters.Add(new MySqlParameter("@text_en", textEn));
                command.ExecuteNonQuery();
                return command.LastInsertedId;
            }
        }
    }

    /// <summary>
    /// Overwrites all four text columns of the row with this id; an id with no row changes nothing
    /// and raises no error.
    /// </summary>
    public void Update_CustomerWork(int idcustomerworks, string name, string url, string textDe, string textEn)
    {
        using (var conn = new MySqlConnection())
        {
            conn.ConnectionString = ConnectionString;
            conn.Open();
            using (var command = new MySqlCommand())
            {
                command.Connection = conn;
                command.CommandText = "update customerworks set url = @url, name = @name, text_de = @text_de, text_en = @text_en where idcustomerworks = @idcustomerworks";
                command.Parameters.Add(new MySqlParameter("@idcustomerworks", idcustomerworks));
                command.Parameters.Add(new MySqlParameter("@url", url));
                command.Parameters.Add(new MySqlParameter("@name", name));
                command.Parameters.Add(new MySqlParameter("@text_de", textDe));
                command.Parameters.Add(new MySqlParameter("@text_en", textEn));
                command.ExecuteNonQuery();
            }
        }
    }

    /// <summary>
    /// Deletes the row with this id; a missing id is not an error.
    /// </summary>
    public void Delete_CustomerWork(int idcustomerworks)
    {
        using (var conn = new MySqlConnection())
        {
            conn.ConnectionString = ConnectionString;
            conn.Open();
            using (var command = new MySqlCommand())
            {
                command.Connection = conn;
                command.CommandText = "delete from customerworks where idcustomerworks = @idcustomerworks";
                command.Parameters.Add(new MySqlParameter("@idcustomerworks", idcustomerworks));
                command.ExecuteNonQuery();
            }
        }
    }

    /// <summary>
    /// Wraps each article_specialOffers row in a SpecialOffer holding its own column-name
    /// dictionary. The query has no ORDER BY, so the list keeps whatever order the server returns.
    /// </summary>
    public List<SpecialOffer> Get_SpecialOffers()
    {
        var specialOffers = new List<SpecialOffer>();
        using (var conn = new MySqlConnection())
        {
            conn.ConnectionString = ConnectionString;
            conn.Open();
            using (var command = new MySqlCommand())
            {
                command.Connection = conn;
                command.CommandText = "select * from article_specialOffers";
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var data = new Dictionary<string, object>();
                        for (int i = 0; i < reader.FieldCount; ++i)
                        {
                            data.Add(reader.GetName(i), reader.GetValue(i));
                        }

                        specialOffers.Add(new SpecialOffer(data));
                    }
                }
            }
        }

        return specialOffers;
    }

    /// <summary>
    /// Inserts the offer's current property values and returns the new row's auto-increment id.
    /// Each property is read from the offer's dictionary, so that dictionary needs the
    /// articlenumber, name_de, name_en, price and image keys.
    /// </summary>
    public long Insert_SpecialOffer(SpecialOffer specialOffer)
    {
        using (var conn = new MySqlConnection())
        {
            conn.ConnectionString = ConnectionString;
            conn.Open();
            using (var command = new MySqlCommand())
            {
                command.Connection = conn;
                command.CommandText = "insert into article_specialOffers (articlenumber, name_de, name_en, price, image) VALUES (@articlenumber, @name_de, @name_en, @price, @image)";
                command.Parameters.Add(new MySqlParameter("@articlenumber", specialOffer.ArticleNumber));
                command.Parameters.Add(new MySqlParameter("@name_de", specialOffer.name_de));
                command.Parameters.Add(new MySqlParameter("@name_en", specialOffer.name_en));
                command.Parameters.Add(new MySqlParameter("@price", specialOffer.price));
                command.Parameters.Add(new MySqlParameter("@image", specialOffer.imagePath));
                command.ExecuteNonQuery();
                return command.LastInsertedId;
            }
        }
    }

    /// <summary>
    /// Rewrites the names, price and image of rows that match the offer's article number. Because
    /// articlenumber is the match key, it cannot itself be changed here.
    /// </summary>
    public long Update_SpecialOffer(SpecialOffer specialOffer)
    {
        using (var conn = new MySqlConnection())
        {
            conn.ConnectionString = ConnectionString;
            conn.Open();
            using (var command = new MySqlCommand())
            {
                command.Connection = conn;
                command.CommandText = "update article_specialOffers set name_de = @name_de, name_en = @name_en, price = @price, image = @image where articlenumber = @articlenumber";
                command.Parameters.Add(new MySqlParameter("@articlenumber", specialOffer.ArticleNumber));
                command.Parameters.Add(new MySqlParameter("@name_de", specialOffer.name_de));
                command.Parameters.Add(new MySqlParameter("@name_en", specialOffer.name_en));
                command.Parameters.Add(new MySqlParameter("@price", specialOffer.price));
                command.Parameters.Add(new MySqlParameter("@image", specialOffer.imagePath));
                command.ExecuteNonQuery();
                return command.LastInsertedId;
            }
        }
    }

    /// <summary>
    /// Removes every offer row with that article number, not just one.
    /// </summary>
    public void Delete_SpecialOffer(SpecialOffer specialOffer)
    {
        using (var conn = new MySqlConnection())
        {
            conn.ConnectionString = ConnectionString;
            conn.Open();
            using (var command = new MySqlCommand())
            {
                command.Connection = conn;
                command.CommandText = "delete from article_specialOffers where articlenumber = @articlenumber";
                command.Parameters.Add(new MySqlParameter("@articlenumber", specialOffer.ArticleNumber));
                command.ExecuteNonQuery();
            }
        }
    }

    /// <summary>
    /// Builds the details in two steps on separate connections. First, the cart_sessions row for
    /// this id supplies the session key, the customer and payment JSON, and the processed and
    /// finished times. Then the session key selects the cart lines. With no matching session row,
    /// session stays null, the second query's session = NULL comparison matches nothing, and the
    /// cart stays empty.
    /// </summary>
    public OrderDetails Get_OrderDetailsByOrderID(int orderID)
    {
        var orderDetails = new OrderDetails();
        orderDetails.orderID = orderID;
        using (var conn = new MySqlConnection())
        {
            conn.ConnectionString = ConnectionString;
            conn.Open();
            using (var command = new MySqlCommand())
            {
                command.Connection = conn;
                command.CommandText = "select session, customer, payment, processed, finished from cart_sessions where idcartsession = @orderID";
                command.Parameters.Add(new MySqlParameter("@orderID", orderID));
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Each field is read in its own try, so a NULL or missing value leaves
                        // only that field at its default (a null string or DateTime.MinValue)
                        // instead of stopping the rest.
                        try { orderDetails.paymentJSON = reader.GetString("payment"); } catch{}
                        try { orderDetails.customerJSON = reader.GetString("customer"); } catch{}
                        try { orderDetails.session = reader.GetString("session"); } catch{}
                        // Stored times are taken as UTC and shifted to the machine's local time
                        // zone.
                        try { orderDetails.finished = DateTime.SpecifyKind(reader.GetDateTime("finished"), DateTimeKind.Utc).ToLocalTime(); } catch{}
                        try { orderDetails.processed = DateTime.SpecifyKind(reader.GetDateTime("processed"), DateTimeKind.Utc).ToLocalTime(); } catch{}
                    }
                }
            }
        }
        using (var conn = new MySqlConnection())
        {
            conn.ConnectionString = ConnectionString;
            conn.Open();
            using (var command = new MySqlCommand())
            {
                command.Connection = conn;
                // Nets the amounts per article and keeps only positive totals: rows of +3 and -1
                // give 2, while +1 and -1 sum to 0 and that article is dropped.
                command.CommandText = "select article, sum(amount) as amount from cart where session = @sessionID group by article having sum(amount) > 0;";
                command.Parameters.Add(new MySqlParameter("@sessionID", orderDetails.session));
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var position = new Position();
                        position.ArticleNumber = reader.GetString("article");
                        position.Amount = reader.GetString("amount");
                        // AddPosition also calls Get_ArticleData on the position as it adds it.
                        orderDetails.AddPosition(position);
                    }
                }
            }
        }

        return orderDetails;
    }

    /// <summary>
    /// Copies created into queued for status-2 orders that have no queued time, so those rows carry
    /// a queued time when GetOrdersByStatus reads them.
    /// </summary>
    public void Fix_QueueTimeNotSet()
    {
        using (var conn = new MySqlConnection())
        {
            conn.ConnectionString = ConnectionString;
            conn.Open();
            using (var command = new MySqlCommand())
            {
                command.Connection = conn;
                command.CommandText = "update orders set queued = created where queued is null and status = 2";
                command.ExecuteNonQuery();
            }
        }
    }
}
