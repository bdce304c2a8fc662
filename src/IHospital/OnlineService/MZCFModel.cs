/*
 * Declares a public class with no fields, methods or behavior of any kind.
 */
namespace SelraDex.Web.IHospital.OnlineService
{
    #region MZCFModel功能模块
    public class MZCFModel
    {
    }
    #endregion
}
