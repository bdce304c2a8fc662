/*
 * Plain data holder for a content item. add_time is a real DateTime, flags such as is_top, is_hot
 * and is_slide are integers, and fields holds extra named values as string pairs.
 */
using System;
using System.Collections.Generic;

namespace SelraDex.Model
{
    public class article
    {
        public DateTime add_time { get; set; }
        public string call_index { get; set; }
        public int category_id { get; set; }
        public int channel_id { get; set; }
        public string content { get; set; }
        /// <summary>
        /// Not initialised, so it stays null until assigned; readers need a null check before
        /// looking up keys.
        /// </summary>
        public Dictionary<string, string> fields { get; set; }
        public int id { get; set; }
        public string img_url { get; set; }
        public int is_hot { get; set; }
        public int is_msg { get; set; }
        public int is_red { get; set; }
        public int is_slide { get; set; }
        public int is_sys { get; set; }
        public int is_top { get; set; }
        public string link_url { get; set; }
        public int sort_id { get; set; }
        public int status { get; set; }
        public string title { get; set; }
        public string user_name { get; set; }
        public int wid { get; set; }
        public string zhaiyao { get; set; }
    }
}
