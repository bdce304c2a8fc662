/*
 * Reads and updates administrator accounts in dt_manager. Both GetModel overloads hand their
 * result to ToModel, which maps the first row or returns null. The login overload can first
 * encrypt a plain password with DESEncrypt under the account's stored salt, so the database
 * compares ciphertext with ciphertext. Update writes password and salt together, so a new salt
 * only works for login if the password was encrypted with it.
 */
using System.Data;
using System.Data.SqlClient;
using SelraDex.Common;
using SelraDex.DBUtility;

namespace SelraDex.BLL
{
    /// <summary>
    /// 后台管理员（password、zfpwd 为以 salt 为密钥的 DES 密文）
    /// </summary>
    public class manager
    {
        public Model.manager GetModel(int id)
        {
            return ToModel(DbHelperSQL.Query("select * from dt_manager where id=@id", new SqlParameter("@id", id)));
        }

        /// <summary>
        /// 用户名与密码相符的管理员，否则 null；isEncrypt 为真时 password 是明文，先以该用户的 salt 加密再比较
        /// </summary>
        public Model.manager GetModel(string user_name, string password, bool isEncrypt)
        {
            if (isEncrypt)
            {
                // An unknown user name ends the lookup here with null, before the credential
                // query.
                DataTable dt = DbHelperSQL.Query("select salt from dt_manager where user_name=@user_name", new SqlParameter("@user_name", user_name)).Tables[0];
                if (dt.Rows.Count == 0)
                {
                    return null;
                }
                // The ciphertext must equal the stored password text exactly for the next query to
                // find the row.
                password = DESEncrypt.Encrypt(password, dt.Rows[0]["salt"].ToString());
            }
            // When isEncrypt is false, password must already be the stored ciphertext.
            return ToModel(DbHelperSQL.Query("select * from dt_manager where user_name=@user_name and password=@password",
                new SqlParameter("@user_name", user_name), new SqlParameter("@password", password)));
        }

        public bool Update(Model.manager model)
        {
            // All six columns are overwritten, salt included; nulls are stored as "".
            return DbHelperSQL.ExecuteSql("update dt_manager set role_id=@role_id,user_name=@user_name,password=@password,salt=@salt,real_name=@real_name,zfpwd=@zfpwd where id=@id",
                new SqlParameter("@id", model.id), new SqlParameter("@role_id", model.role_id), new SqlParameter("@user_name", model.user_name ?? ""),
                new SqlParameter("@password", model.password ?? ""), new SqlParameter("@salt", model.salt ?? ""), new SqlParameter("@real_name", model.real_name ?? ""),
                new SqlParameter("@zfpwd", model.zfpwd ?? "")) > 0;
        }

        /// <summary>
        /// 前 Top 个管理员
        /// </summary>
        public DataSet GetList(int Top, string strWhere, string filedOrder)
        {
            // Top and filedOrder are joined in as SQL text; for example Top 10 with "id desc"
            // gives select top 10 * from dt_manager, then any condition, then order by id desc.
            return DbHelperSQL.Query("select top " + Top + " * from dt_manager" + ListHelper.Where(strWhere) + " order by " + filedOrder);
        }

        private static Model.manager ToModel(DataSet ds)
        {
            // Only the first row is used if several are returned.
            if (ds.Tables[0].Rows.Count == 0)
            {
                return null;
            }
            DataRow row = ds.Tables[0].Rows[0];
            return new Model.manager
            {
                id = (int)row["id"],
                role_id = ListHelper.Int(row["role_id"]),
                user_name = row["user_name"].ToString(),
                password = row["password"].ToString(),
                salt = row["salt"].ToString(),
                real_name = row["real_name"].ToString(),
                zfpwd = row["zfpwd"].ToString()
            };
        }
    }
}
