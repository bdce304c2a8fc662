using System;

namespace SelraDex.WeiXinComm
{
    public class WeiXinCRMComm
    {
        public string getAccessToken(int wid, out string error)
        {
            throw new NotImplementedException();
        }

        public Model.wx_property_info getAccess(int wid, out string error)
        {
            throw new NotImplementedException();
        }
    }
}
