/*
 * Exposes one article row, looked up by article number in Cache.articles, through typed properties
 * that convert the stored column on each read. Color, Waregroup and Unit build a new object from
 * the stored id on every access, and each Color or Unit runs its own query when built.
 */
using System.Collections.Generic;

namespace BelteLor.Classes;

public class Article
{
    private readonly Dictionary<string, object> _mysqlData;

    public int ArticleId => System.Convert.ToInt32(_mysqlData["article_id"]);

    public string Articlenumber => _mysqlData["articlenumber"].ToString();

    public double Price => System.Convert.ToDouble(_mysqlData["price"]);

    public double Weight => System.Convert.ToDouble(_mysqlData["weigth"]);

    public string Size => _mysqlData["size"].ToString();

    public Color Color => new Color(System.Convert.ToInt32(_mysqlData["color"]));

    public Waregroup Waregroup => new Waregroup(System.Convert.ToInt32(_mysqlData["waregroup"]));

    public Unit Unit => new Unit(System.Convert.ToInt32(_mysqlData["unit"]));

    public Article()
    {
    }

    public Article(string articleNumber)
    {
        _mysqlData = Cache.articles[articleNumber];
    }
}
