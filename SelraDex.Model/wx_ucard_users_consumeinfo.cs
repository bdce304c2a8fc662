/*
 * Plain record of one consumption entry; time, amount and score are nullable, so each may be
 * absent.
 */
using System;

namespace SelraDex.Model
{
    public class wx_ucard_users_consumeinfo
    {
        public DateTime? addTime { get; set; }
        public decimal? consumeMoney { get; set; }
        public int id { get; set; }
        public string moduleActionName { get; set; }
        public int? score { get; set; }
    }
}
