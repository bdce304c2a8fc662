/*
 * Generic reply shapes. The base pairs a result code with its message, and the derived type adds a
 * data value and its expiry, passing the code and message on to the base constructor. Every
 * property has a setter, so values can still change after construction.
 */
namespace SelraDex.Web.IHospital.OnlineService
{
    /// <summary>
    /// 网上医院接口的应答：结果代码与说明
    /// </summary>
    public class AccessRetMsg<TCode, TMsg>
    {
        public AccessRetMsg(TCode errcode, TMsg errmsg)
        {
            this.errcode = errcode;
            this.errmsg = errmsg;
        }

        public TCode errcode { get; set; }

        public TMsg errmsg { get; set; }
    }

    /// <summary>
    /// 网上医院接口的应答：结果代码与说明，所取的值（令牌或票据）及其失效时间
    /// </summary>
    public class AccessRetMsg<TCode, TMsg, TData, TExpires> : AccessRetMsg<TCode, TMsg>
    {
        public AccessRetMsg(TCode errcode, TMsg errmsg, TData data, TExpires expires) : base(errcode, errmsg)
        {
            this.data = data;
            this.expires = expires;
        }

        public TData data { get; set; }

        public TExpires expires { get; set; }
    }
}
