/*
 * Pairs an Article with a count, exposes the text columns a grid shows, and turns the pair into a
 * Position, setting number and amount before Get_ArticleData runs.
 */
namespace BelteLor.Classes
{
    class ArticleAmount
    {
        public Article article;
        public int amount;
        public string AmountString => amount.ToString();
        public string ArticleNumber => article.Articlenumber;
        public string ArticleName => article.Waregroup.WgName;
        public string ArticleSize => article.Size;

        public Position ConvertToPosition()
        {
            Position position = new Position() { Amount = this.amount.ToString(), ArticleNumber = this.article.Articlenumber };
            position.Get_ArticleData();
            return position;
        }
    }
}
