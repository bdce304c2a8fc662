/*
 * Pushes one news message to every follower of an account in the background. Start arms a
 * repeating timer, and each tick gets an access token, reads the follower rows flagged
 * isguanzhu='1' for that account, and sends the article list to each openid through Send. The
 * model and article JSON set by Start are shared state that every tick reads. A pass that
 * completes disposes the timer, so the broadcast runs once; a missing token or any exception
 * instead schedules another pass ten minutes later, which skips followers already sent to. GetAllUserOnWeixin is a separate helper
 * that collects follower openids page by page from the platform API.
 */
using System.Data;
using System.Collections.Generic;
using System.Text;
using System.Timers;
using Senparc.Weixin.MP.AdvancedAPIs;
using Senparc.Weixin.MP.AdvancedAPIs.User;
using SelraDex.Model;
using SelraDex.Common;
using SelraDex.BLL;
using SelraDex.WeiXinComm;
using SelraDex.DBUtility;

namespace SelraDex.Web.admin.news
{
    public class SendMsgThread
    {
        SelraDex.BLL.wx_response_BaseData responsebll = new SelraDex.BLL.wx_response_BaseData();

        SelraDex.BLL.wx_requestRuleContent rcbll = new BLL.wx_requestRuleContent();

        SelraDex.Model.wx_userweixin model = null;

        private string newStr = "";
        private HashSet<string> sentOpenids = new HashSet<string>();
        private int sucCount = 0;
        private int errorCount = 0;
        private int allCount = 0;
        private int times = 0;


        private Timer _timer;
        private double _timeOutMilliseconds;

        public void Start(SelraDex.Model.wx_userweixin model, string newStr)
        {
            this.model = model;
            this.newStr = newStr;

            // A 100 ms interval makes the first tick fire almost at once after Start, and the
            // timer keeps firing until Dispose stops it.
            _timeOutMilliseconds = 100;
            _timer = new Timer();
            _timer.AutoReset = true; //设置是执行一次（false）还是一直执行(true)；
            _timer.Elapsed += new ElapsedEventHandler(SendMsg);
            _timer.Interval = _timeOutMilliseconds;
            _timer.Start();
        }


        private void SendMsg(object sender, ElapsedEventArgs e)
        {
            // Setting Interval on a running System.Timers.Timer restarts its countdown, so
            // 500,000,000 ms (about 5.8 days) keeps a second tick from starting while this pass is
            // still sending.
            _timer.Interval = 500000000;
            //因为大量数据处理将会花费大量时间，所以先推迟定时器，等待本次处理结束
            try
            {
                SelraDex.WeiXinComm.WeiXinCRMComm clscomm = new WeiXinCRMComm();
                string Eqerro;
                
                string token = clscomm.getAccessToken(model.id, out Eqerro);

                if (token != "")
                {
                    int intcount = 0;
                    StringBuilder sb = new StringBuilder();
                    sb.Append("select * from YY_FSRYLIST where  wid=" + model.id + " and isguanzhu='1'");

                    DataTable dt = DbHelperSQL.Query(sb.ToString()).Tables[0];


                    if (dt.Rows.Count > 0)
                    {
                        // A retry after an exception skips followers already reached before the
                        // failure, so they do not get the article again.
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string openid = dt.Rows[i]["openid"].ToString();
                            if (sentOpenids.Contains(openid)) continue;
                            string sMsg = Send(openid, newStr, token);
                            sentOpenids.Add(openid);
                        }
                    }
                    Dispose();
                }
                else
                {
                    _timer.Interval = 600000;//定时器启动10分钟后再次执行
                }
            }
            catch
            {
                _timer.Interval = 600000; //当程序执行过程中发生错误时，10分钟后继续尝试发送
            }
        }

        public string Send(string openid,string newStr,string access_token)
        {
            // newStr goes between the brackets as it is, so it must already be one or more
            // comma-separated article JSON objects.
            string strBody = "{\"touser\":\"" + openid + "\",\"msgtype\":\"news\",\"news\":{\"articles\": [" + newStr + "]}}";
 
                string result =MyCommFun.SendMsg(access_token, strBody);
                return result;
        }

        public Senparc.Weixin.MP.AdvancedAPIs.User.OpenIdResultJson GetAllUserOnWeixin(string access_token, out int total)
        {
            total = 0;
            var result = Senparc.Weixin.MP.AdvancedAPIs.User.UserApi.Get(access_token, null);
            total = result.total;
            if (result.total > result.count)
            {
                // Example: if total is 25000 and the first call returns 10000, the next two calls
                // add 10000 and then 5000 until count reaches 25000. The loop also keeps going
                // while next_openid is non-blank.
                while (result.total > result.count || !string.IsNullOrWhiteSpace(result.next_openid))
                {
                    var nextResult = Senparc.Weixin.MP.AdvancedAPIs.User.UserApi.Get(access_token, result.next_openid);
                    result.next_openid = nextResult.next_openid;
                    result.count += nextResult.count;
                    if (nextResult.data != null && nextResult.data.openid != null)
                    {
                        result.data.openid.AddRange(nextResult.data.openid);
                    }
                }
            }

            return result;
        } 

        public void Dispose()
        {
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Dispose();
            }
        }
    }
}
