/*
 * Plain data holder that pairs a request with its response: the type and content of each, the raw
 * XML in wx_xmlContent, and the wx_openid and wid it belongs to, plus flag, remark and free
 * extension fields. createDate is a DateTime while createTime is kept as a string; the class has
 * no logic.
 */
using System;

namespace SelraDex.Model
{
    public class wx_response_BaseData
    {
        public DateTime createDate { get; set; }
        public string createTime { get; set; }
        public int extInt { get; set; }
        public string extStr { get; set; }
        public string extStr2 { get; set; }
        public string extStr3 { get; set; }
        public int flag { get; set; }
        public int id { get; set; }
        public string remark { get; set; }
        public string reponseContent { get; set; }
        public string requestContent { get; set; }
        public string requestType { get; set; }
        public string responseType { get; set; }
        public string rType { get; set; }
        public int wid { get; set; }
        public string wx_openid { get; set; }
        public string wx_xmlContent { get; set; }
    }
}
