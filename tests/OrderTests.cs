/*
 * Tests Order, Position and ArticleAmount without a database by writing article rows straight into
 * Cache.articles, which the article lookups read from. Shares the Cache collection with the
 * database tests because both set that static cache.
 */
using System.Collections.Generic;
using BelteLor.Classes;
using Xunit;

namespace BelteLor.Tests;

[Collection("Cache")]
public class OrderTests
{
    /// <summary>
    /// The keys copy the article table's columns as Article reads them, including weigth. Only
    /// numbers 10001 and 10002 resolve; any other number throws.
    /// </summary>
    internal static void FillCache()
    {
        Cache.articles = new Dictionary<string, Dictionary<string, object>>
        {
            ["10001"] = new() { ["article_id"] = 1, ["articlenumber"] = "10001", ["price"] = 1.5, ["weigth"] = 0.12, ["size"] = "20", ["color"] = 1, ["waregroup"] = 1, ["unit"] = 1 },
            ["10002"] = new() { ["article_id"] = 2, ["articlenumber"] = "10002", ["price"] = 4.0, ["weigth"] = 0.2, ["size"] = "30", ["color"] = 2, ["waregroup"] = 1, ["unit"] = 1 }
        };
    }

    [Fact]
    public void Order_FromItsJson_HasCustomerPaymentAndPositionsWithArticles()
    {
        FillCache();

        var order = new Order(7, 2,
            "[{\"ArticleNumber\":\"10001\",\"Amount\":\"2\"},{\"ArticleNumber\":\"10002\",\"Amount\":\"3\"}]",
            "{\"Forename\":\"Erika\",\"Surname\":\"Muster\",\"Language\":\"en\"}",
            "{\"Method\":\"paypal\"}");

        Assert.Equal("Erika Muster", order.CustomerName);
        Assert.Equal("paypal", order.payment.Method);
        Assert.Equal(2, order.PositionCount);
        Assert.Equal("10002", order.positions[1].Get_Article().Articlenumber);
        Assert.Equal("30", order.positions[1].Get_Article().Size);
        // The total is 2 × 1.5 + 3 × 4.0 = 3 + 12 = 15.
        Assert.Equal(15.0, order.CalculateTotalPrice());
    }

    [Fact]
    public void ArticleAmount_ConvertToPosition_GivesPrintablePosition()
    {
        FillCache();
        var articleAmount = new ArticleAmount { article = new Article("10001"), amount = 4 };

        // The position carries the amount as the string "4" and resolves its article again from
        // the cache.
        var position = articleAmount.ConvertToPosition();

        Assert.Equal("10001", position.ArticleNumber);
        Assert.Equal("4", position.Amount);
        Assert.Equal(0.12, position.Get_Article().Weight);
    }
}
