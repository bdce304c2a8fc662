namespace SelraDex.BLL
{
    /// <summary>
    /// 会员卡消费记录（页面只建实例，不调用成员）
    /// </summary>
    public class wx_consumerecord
    {
    }
}
