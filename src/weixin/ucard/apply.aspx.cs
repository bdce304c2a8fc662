/*
 * WeChat-side page that runs its work when Button1 is clicked. It checks whether the account named
 * by the wid query value has unused report slots. If it does, it sends a 4-character code as a
 * WeChat text message to the openid stored for that account's manager. wid is read in Page_Load
 * and used in every later step: both SQL lookups, the model load and the access-token request.
 * When the slot count is 0 or below, an alert script is written to the response instead.
 */
using SelraDex.Common;
using System;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;

namespace SelraDex.Web.weixin.ucard
{
    public class apply : System.Web.UI.Page
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Button Button1;

        protected int wid = 0;
        /// <summary>
        /// Used by Send to load the account model for wid.
        /// </summary>
        SelraDex.BLL.wx_userweixin bll = new SelraDex.BLL.wx_userweixin();
        private Random rand = new Random();
        protected void Page_Load(object sender, EventArgs e)
        {
            wid = MyCommFun.RequestInt("wid");
        }

        /// <summary>
        /// openid key 验证码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Button1_Click(object sender, EventArgs e)
        {
            //是否账户下面有剩余
            string strSql = "select UnusedNum from wx_Reports_Num where wid=" + wid; ;
            DataTable dt = SelraDex.DBUtility.DbHelperSQL.Query(strSql).Tables[0];
            // With no wx_Reports_Num row for this wid, the click does nothing: no message and no
            // alert.
            if (dt.Rows.Count > 0)
            {
                if (Convert.ToInt32(dt.Rows[0][0].ToString()) > 0)
                {
                    strSql = "select openid from [wx_sys_manager] where wid=" + wid;
                    dt = SelraDex.DBUtility.DbHelperSQL.Query(strSql).Tables[0];
                    if (dt.Rows.Count > 0)
                    {
                        // Only the first manager openid row is used. The code is generated here
                        // and appears only inside the message text.
                        Send(dt.Rows[0][0].ToString(), "申请权限验证码：" + CreateRandomCode(4));
                    }
                }
                else
                {
                    Response.Write("<Script>alert('没有可用名额，请联系示例诊疗所开通，20元/年/用户')</Script>");
                }
            }
        }
        /// <summary>
        /// 发送信息
        /// </summary>
        /// <param name="openid"></param> 
        /// <returns></returns>
        public string Send(string openid, string newStr)
        {

            SelraDex.Model.wx_userweixin model = bll.GetModel(wid);
            
            // Builds the JSON body of a text message by concatenation: touser holds the openid,
            // msgtype is text, and text.content holds the message.
            string postData = "{\"touser\":\"" + openid + "\"," +
                                "\"msgtype\":\"text\"," +
                                "\"text\":" +
                                 "{\"content\":\"" + newStr + "\"}" +
                                 "}";
            SelraDex.WeiXinComm.WeiXinCRMComm wweixin = new SelraDex.WeiXinComm.WeiXinCRMComm();
            string _error = "";
            // A token is requested on each send and passed to SendMsg together with the JSON body.
            // Send returns SendMsg's response string.
            string aaccess_token = wweixin.getAccessToken(wid, out _error);
            string returnStr = MyCommFun.SendMsg(aaccess_token, postData);
            return returnStr;
        }
        private string CreateRandomCode(int codeCount)
        {
            // 36 symbols in total, the digits 0-9 followed by the 26 uppercase letters, in the
            // order of this list.
            string str = "0,1,2,3,4,5,6,7,8,9,Q,W,E,R,T,Y,U,I,O,P,A,S,D,F,G,H,J,K,L,Z,X,C,V,B,N,M";
            string[] arrStr = str.Split(',');
            string str2 = "";
            int num = -1;
            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
            {
                byte[] buffer = new byte[4];
                for (int i = 0; i < codeCount; i++)
                {
                    rng.GetBytes(buffer);
                    // Four random bytes are read as an unsigned int and reduced modulo 36.
                    // Example: 100 % 36 = 28, which selects L.
                    int index = (int)(BitConverter.ToUInt32(buffer, 0) % (uint)arrStr.Length);
                    if (num == index)
                    {
                        // When a symbol equals the one just before it, the whole code is
                        // regenerated from the start. Adjacent characters therefore always differ,
                        // while repeats that are not adjacent are allowed.
                        return CreateRandomCode(codeCount);
                    }
                    num = index;
                    str2 += arrStr[index];
                }
            }
            return str2;
        }
    }
}
