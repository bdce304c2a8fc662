namespace SelraDex.Web.weixin.Reports
{
    public partial class Reports_Summary_Search
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.HtmlControls.HtmlInputText startDate;
        protected global::System.Web.UI.HtmlControls.HtmlInputText endDate;
        protected global::System.Web.UI.WebControls.DropDownList DropDownListItems;
        protected global::System.Web.UI.WebControls.Button btnDone;
    }
}
