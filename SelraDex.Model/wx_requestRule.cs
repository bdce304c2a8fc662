/*
 * Plain data holder with one string, reqKeywords, and no behaviour.
 */
namespace SelraDex.Model
{
    public class wx_requestRule
    {
        public string reqKeywords { get; set; }
    }
}
