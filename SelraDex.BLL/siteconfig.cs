using System;
using System.Data;

namespace SelraDex.BLL
{
    public class siteconfig
    {
        public SelraDex.Model.siteconfig loadConfig()
        {
            throw new NotImplementedException();
        }
    }
}
