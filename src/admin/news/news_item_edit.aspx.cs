/*
 * Declares a two-value parameter kind: Text is 0 and File is 1.
 */
namespace SelraDex.Web.admin.news
{
    public enum ParamType
    {
        Text = 0,
        File = 1
    }
}
