/*
 * Tests the program's database code against real rows: the constructor empties the tables, refills
 * colours, units, waregroups and two articles, and clears Cache.articles, and each test then
 * inserts orders, cart rows or offers through plain SQL and checks what MySql, Order, Article and
 * WordPrinter make of them. Because Cache.articles is static, the Cache collection keeps these
 * tests from running in parallel with the other classes that fill it. A test that resolves
 * articles has to call Cache.LoadArticles after the constructor has cleared the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelteLor.Classes;
using Microsoft.Office.Interop.Word;
using Xunit;

namespace BelteLor.Tests;

using MySql = Classes.MySql;

/// <summary>
/// Runs against the MariaDB database lg that tests/run.sh starts; each test begins on the same rows.
/// </summary>
[Collection("Cache")]
public class DatabaseTests
{
    /// <summary>
    /// Two positions, 10001 twice and 10002 once, in the cart JSON that Order parses into Position
    /// objects.
    /// </summary>
    private const string Cart = "[{\"ArticleNumber\":\"10001\",\"Amount\":\"2\"},{\"ArticleNumber\":\"10002\",\"Amount\":\"1\"}]";
    private const string Customer = "{\"Forename\":\"Erika\",\"Surname\":\"Muster\",\"Language\":\"de\"}";

    private static void Sql(string query) => new MySql().Get_Data(query);

    public DatabaseTests()
    {
        foreach (var table in new[] { "orders", "article", "colors", "units", "waregroups", "article_specialOffers", "cart_sessions", "cart" })
            Sql("delete from " + table);
        Sql("insert into colors values (1, 'rot', 'red'), (2, 'blau', 'blue')");
        Sql("insert into units values (1, 'Stück', 'pieces')");
        Sql("insert into waregroups values (1, 'Perlen', 'beads')");
        Sql("insert into article (articlenumber, price, weigth, size, color, waregroup, unit) values " +
            "('10001', 1.5, 0.12, '20', 1, 1, 1), ('10002', 4, 0.2, '30', 2, 1, 1)");
        // Clearing the cache drops articles left behind by earlier tests, such as those
        // OrderTests.FillCache sets, so every article lookup goes through the rows inserted above.
        Cache.articles = null;
    }

    /// <summary>
    /// The three arguments go into the SQL without quotes, so callers pass SQL expressions such as
    /// "null" or "now()". The doubled braces leave a literal {"Method":"invoice"} in the
    /// interpolated string.
    /// </summary>
    private static void InsertOrder(string queued, string mailSend, string labelPrint)
    {
        Sql($"insert into orders (customer, cart, payment, queued, mailSend, labelPrint) values ('{Customer}', '{Cart}', '{{\"Method\":\"invoice\"}}', {queued}, {mailSend}, {labelPrint})");
    }

    /// <summary>
    /// Reads the column numCount from the row that Get_Data returns, so each query passed in must
    /// alias its value as numCount.
    /// </summary>
    private static int Count(string query) => Convert.ToInt32(new MySql().Get_Data(query)["numCount"]);

    [Fact]
    public void StartTab_CountsOpenOrdersAndStatusZeroAndOne()
    {
        // The five rows have no timestamps, queued only (twice), queued and mailed, and all three.
        // The asserts expect statuses 0, 1, 1, 2 and 3, which gives 4 rows not at 3, one at 0 and
        // two at 1.
        InsertOrder("null", "null", "null");
        InsertOrder("now()", "null", "null");
        InsertOrder("now()", "null", "null");
        InsertOrder("now()", "now()", "null");
        InsertOrder("now()", "now()", "now()");

        Assert.Equal(4, Count("select count(*) numCount from orders where status <> 3"));
        Assert.Equal(1, Count("select count(*) numCount from orders where status = 0"));
        Assert.Equal(2, Count("select count(*) numCount from orders where status = 1"));
    }

    [Fact]
    public void LabelTab_LoadsSentOrders_AndPrintingTakesThemOut()
    {
        // Only the first row is queued and mailed, so status 2 yields exactly one order.
        InsertOrder("now()", "now()", "null");
        InsertOrder("now()", "null", "null");
        Cache.LoadArticles();

        var order = Assert.Single(new MySql().GetOrdersByStatus(2));
        Assert.Equal("Erika Muster", order.CustomerName);
        Assert.Equal(2, order.PositionCount);
        // positions[1] is the second cart entry, article 10002, whose weigth column is 0.2.
        Assert.Equal(0.2, order.positions[1].Get_Article().Weight);

        // The following asserts expect the label print to move the order to status 3, which takes
        // it out of the status 2 list.
        order.UpdateStatus(OrderStatus.Labelprint);

        Assert.Empty(new MySql().GetOrdersByStatus(2));
        Assert.Equal(3, Convert.ToInt32(new MySql().Get_Data($"select status from orders where id = {order.Get_ID()}")["status"]));
    }

    [Fact]
    public void LabelTab_WritesEachPositionIntoItsSlot_InGermanOrEnglish()
    {
        InsertOrder("now()", "now()", "null");
        Cache.LoadArticles();
        var order = Assert.Single(new MySql().GetOrdersByStatus(2));
        // Every export adds a new document to OpenDocuments, so Last() picks the one just made.
        // The first table is Tables[1] because Word counts from 1.
        Table Labels(bool isEnglish)
        {
            new WordPrinter(order, 13, isEnglish).ExportLabels();
            return ApplicationClass.OpenDocuments.Last().Tables[1];
        }
        string Text(Table table, int column) => table.Cell(3, column).Range.Paragraphs[1].Range.Text;

        var german = Labels(false);

        // With 13 passed in, the asserts expect column 5 of row 3 to stay empty and the two
        // positions to land in columns 7 and 9.
        Assert.Equal("", Text(german, 5));
        Assert.Equal("Art-Nr. 10001\nZeile\n20 mm\nPerlen\nrot\n2 Stück", Text(german, 7));
        Assert.Equal("Art-Nr. 10002\nZeile\n30 mm\nPerlen\nblau\n1 Stück", Text(german, 9));
        Assert.Equal("Art-Nr. 10001\nZeile\n20 mm\nbeads\nred\n2 pieces", Text(Labels(true), 7));
        // Word takes colours as 0x00BBGGRR: the header green 115, 151, 81 and white.
        var words = german.Cell(3, 7).Range.Paragraphs[1].Range.Words;
        // Splitting on whitespace makes words[1] "Art-Nr." and words[6] "Perlen", because "20 mm"
        // counts as two words.
        Assert.Equal((0x519773, 0xFFFFFF), (words[1].Font.Fill.ForeColor.RGB, words[6].Font.Fill.ForeColor.RGB));
    }

    [Fact]
    public void LabelTab_SentOrderWithoutQueuedTime_FailsUntilFixed()
    {
        // The order is mailed but has no queued time; only created is set.
        Sql($"insert into orders (customer, cart, payment, created, mailSend) values ('{Customer}', '{Cart}', '{{}}', '2026-01-02 03:04:05', now())");
        Cache.LoadArticles();

        // The asserts expect status 2 loading to throw while queued is null. Fix_QueueTimeNotSet
        // then fills queued from created, as the following lines check.
        Assert.ThrowsAny<Exception>(() => new MySql().GetOrdersByStatus(2));

        new MySql().Fix_QueueTimeNotSet();

        var order = Assert.Single(new MySql().GetOrdersByStatus(2));
        Assert.Equal(new DateTime(2026, 1, 2, 3, 4, 5), order.Get_Queued());
    }

    [Fact]
    public void Order_NotYetQueued_IsFoundByItsId()
    {
        InsertOrder("null", "null", "null");
        Cache.LoadArticles();
        // max(id) is aliased numCount so that Count can read it.
        var id = Count("select max(id) numCount from orders");

        Assert.Equal(id, new MySql().GetOrder(id).Get_ID());
    }

    [Fact]
    public void Weight_ArticleHasWeightSizeAndNames_AndAnUnknownNumberThrows()
    {
        Cache.LoadArticles();

        var article = new Article("10002");

        Assert.Equal(0.2, article.Weight);
        Assert.Equal("30", article.Size);
        Assert.Equal("blau", article.Color.ColorName);
        Assert.Equal("pieces", article.Unit.UnitNameEn);
        Assert.Equal("Perlen", article.Waregroup.WgName);
        Assert.Equal("beads", article.Waregroup.WgNameEn);
        // The lookup in Cache.articles fails for a number that is not cached.
        Assert.Throws<KeyNotFoundException>(() => new Article("99999"));
    }

    [Fact]
    public void OrderSearch_GivesAddressesTimesAndTheNettedCart()
    {
        Sql("insert into cart_sessions (idcartsession, session, customer, payment, processed, finished) values " +
            "(42, 'abc', '{\"Forename\":\"Erika\",\"City\":\"Berlin\",\"DeliverCity\":\"Hamburg\"}', '{\"Method\":\"paypal\"}', '2026-03-01 10:00:00', '2026-03-01 09:00:00')");
        // For session abc the rows net to 10001: 3 − 1 = 2 and 10002: 1 − 1 = 0. The zero line
        // drops out and the row for the session other is not counted, leaving the single position
        // asserted below.
        Sql("insert into cart values ('abc', '10001', 3), ('abc', '10002', 1), ('abc', '10002', -1), ('abc', '10001', -1), ('other', '10002', 5)");
        Cache.LoadArticles();

        var details = new MySql().Get_OrderDetailsByOrderID(42);

        Assert.Equal("Berlin", details.customer.City);
        Assert.Equal("Hamburg", details.customer.DeliverCity);
        Assert.Equal("paypal", details.payment.Method);
        // The asserts expect stored times to be read as UTC and converted to local time.
        Assert.Equal(new DateTime(2026, 3, 1, 9, 0, 0, DateTimeKind.Utc).ToLocalTime(), details.finished);
        Assert.Equal(new DateTime(2026, 3, 1, 10, 0, 0, DateTimeKind.Utc).ToLocalTime(), details.processed);
        var position = Assert.Single(details.cart);
        Assert.Equal("10001", position.ArticleNumber);
        Assert.Equal("2", position.Amount);
        Assert.Equal("20", position.Get_Article().Size);
    }

    [Fact]
    public void SpecialOffers_InsertListUpdateAndDelete()
    {
        var sql = new MySql();
        // The dictionary keys are the column names that SpecialOffer reads from a row.
        SpecialOffer Offer(string name, double price) => new(new Dictionary<string, object>
        {
            ["articlenumber"] = "S1", ["name_de"] = name, ["name_en"] = "Offer", ["price"] = price, ["image"] = "beads/a.png"
        });

        sql.Insert_SpecialOffer(Offer("Angebot", 2.5));
        var listed = Assert.Single(sql.Get_SpecialOffers());
        Assert.Equal(("S1", "Angebot", 2.5, "beads/a.png"), (listed.ArticleNumber, listed.name_de, listed.price, listed.imagePath));

        // The article number S1 stays the same, and the single listed row afterwards shows that
        // the update changed the existing offer instead of adding one.
        sql.Update_SpecialOffer(Offer("Neu", 3.0));
        listed = Assert.Single(sql.Get_SpecialOffers());
        Assert.Equal(("Neu", 3.0), (listed.name_de, listed.price));

        sql.Delete_SpecialOffer(listed);
        Assert.Empty(sql.Get_SpecialOffers());
    }
}
