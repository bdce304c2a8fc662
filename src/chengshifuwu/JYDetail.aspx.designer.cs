namespace SelraDex.Web.chengshifuwu
{
    public partial class JYDetail
    {
        protected global::System.Web.UI.WebControls.HiddenField hidjcid;
    }
}
