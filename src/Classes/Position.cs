namespace BelteLor.Classes;

/// <summary>
/// One cart line; the property names match the keys of an order's cart JSON.
/// </summary>
internal class Position
{
    private Article _article;

    public string ArticleNumber { get; set; }

    public string Amount { get; set; }

    /// <summary>
    /// Looks the article up in Cache.articles, so it throws for a number that is not cached.
    /// </summary>
    public void Get_ArticleData()
    {
        _article = new Article(ArticleNumber);
    }

    public Article Get_Article()
    {
        return _article;
    }
}
