using System;
using System.Data;

namespace SelraDex.BLL
{
    public class wx_consumerecord
    {

    }
}
