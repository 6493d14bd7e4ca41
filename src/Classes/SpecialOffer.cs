/*
 * Wraps one article_specialOffers row as a column-name dictionary. Each property reads and
 * converts its column on access, so a missing column throws only when that property is read.
 */
using System.Collections.Generic;

namespace BelteLor.Classes;

public class SpecialOffer
{
    private Dictionary<string, object> mysqlData;

    public string ArticleNumber => mysqlData["articlenumber"].ToString();

    public string name_de => mysqlData["name_de"].ToString();

    public string name_en => mysqlData["name_en"].ToString();

    public double price => System.Convert.ToDouble(mysqlData["price"]);

    public string imagePath => mysqlData["image"].ToString();

    public SpecialOffer(Dictionary<string, object> mysqlData)
    {
        this.mysqlData = mysqlData;
    }
}
