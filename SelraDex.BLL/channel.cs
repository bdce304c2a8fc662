using System;
using System.Data;

namespace SelraDex.BLL
{
    public class channel
    {
        public string GetChannelName(int p0)
        {
            throw new NotImplementedException();
        }
    }
}
