/*
 * One account's record; WeiXinCRMComm uses AppId and AppSecret to fetch tokens, and shop templates
 * print wxName.
 */
namespace SelraDex.Model
{
    public class wx_userweixin
    {
        public string AppId { get; set; }
        public string AppSecret { get; set; }
        public int id { get; set; }
        public string wxId { get; set; }
        public string wxName { get; set; }
    }
}
