/*
 * Stored access token row: WeiXinCRMComm keeps the token in iContent, its lifetime in seconds in
 * expires_in, and the fetch time in createDate.
 */
using System;

namespace SelraDex.Model
{
    public class wx_property_info
    {
        public DateTime createDate { get; set; }
        public string expires_in { get; set; }
        public string iContent { get; set; }
    }
}
