using System;

namespace SelraDex.Web.sytaren.jiaofeiguanli.business
{
    public class Refund
    {
        public static string Run(string transaction_id, string out_trade_no, string total_fee, string refund_fee) { throw new NotImplementedException(); }
    }
}
