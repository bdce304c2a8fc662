namespace SelraDex.Web.chengshifuwu
{
    public partial class jsapipaypage
    {
        protected global::System.Web.UI.WebControls.Button submit;
    }
}
