namespace SelraDex.Web.sytaren.chaxun
{
    public partial class SearchData
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.HiddenField hidwid;
        protected global::System.Web.UI.WebControls.HiddenField hidopenid;
        protected global::System.Web.UI.WebControls.HiddenField hidCardType;
        protected global::System.Web.UI.WebControls.TextBox txtCardNo;
        protected global::System.Web.UI.WebControls.TextBox txtCardName;
        protected global::System.Web.UI.HtmlControls.HtmlInputText startDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText endData;
        protected global::System.Web.UI.WebControls.Button btnReset;
        protected global::System.Web.UI.WebControls.Button btnPost;
    }
}
