using System;
using LitJson;

namespace SelraDex.API.OAuth
{
    public static class sina_helper
    {
        public static JsonData get_info(string access_token, string uid) { throw new NotImplementedException(); }
    }
}
