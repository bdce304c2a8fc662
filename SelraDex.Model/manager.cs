/*
 * Carries one administrator's record; after login it is kept in Session, and ManagePage reads its
 * id, user_name and role_id.
 */
namespace SelraDex.Model
{
    public class manager
    {
        public int id { get; set; }
        public string password { get; set; }
        public string real_name { get; set; }
        public int role_id { get; set; }
        public string salt { get; set; }
        public string user_name { get; set; }
        public string zfpwd { get; set; }
    }
}
