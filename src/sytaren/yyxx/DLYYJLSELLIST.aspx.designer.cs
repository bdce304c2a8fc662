namespace SelraDex.Web.sytaren.yyxx
{
    public partial class DLYYJLSELLIST
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
