/*
 * Plain data holder for one content row: text in rContent and rContent2, picture and detail links,
 * ids, extension fields and an order value, with no logic of its own.
 */
using System;

namespace SelraDex.Model
{
    public class wx_requestRuleContent
    {
        public DateTime createDate { get; set; }
        public string detailUrl { get; set; }
        public int extInt { get; set; }
        public string extStr { get; set; }
        public string extstr3 { get; set; }
        public int id { get; set; }
        public string picUrl { get; set; }
        public string rContent { get; set; }
        public string rContent2 { get; set; }
        public string remark { get; set; }
        public int rId { get; set; }
        /// <summary>
        /// Nullable, so a missing order value stays distinct from zero.
        /// </summary>
        public int? seq { get; set; }
        public int uId { get; set; }
    }
}
