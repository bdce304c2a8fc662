/*
 * Shows an inpatient's deposit summary and starts a top-up payment. Page_Load reads the query
 * values on every request and keeps openid, wid and cardno in hidden fields on the first one. It
 * then calls GetCurYE, which maps the hospital number to syxh, checks ownership and fills
 * read-only boxes from the HIS database. btnPost_OnClick validates the entered amount, converts it
 * to hundredths and redirects to jsapipaypage.aspx once the patient is confirmed still admitted.
 */
using System;
using System.Linq;
using System.Web;
using SelraDex.Model;
using SelraDex.DBUtility;
using SelraDex.Web.weixin;
using SelraDex.Common;
using SelraDex.WeiXinComm;
using System.Data;
using System.Web.Security;
using SelraDex.BLL;
using SelraDex.Web.sytaren.jiaofeiguanli.lib;

namespace SelraDex.Web.chengshifuwu
{
    public class zyhcz : WeiXinPage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.HiddenField hidid;
        protected System.Web.UI.WebControls.HiddenField hidopenid;
        protected System.Web.UI.WebControls.HiddenField hidwid;
        protected System.Web.UI.WebControls.TextBox txtZyh;
        protected System.Web.UI.WebControls.TextBox txthzxm;
        protected System.Web.UI.WebControls.TextBox txtszbq;
        protected System.Web.UI.WebControls.TextBox txtYjjleiji;
        protected System.Web.UI.WebControls.TextBox txtYjjyue;
        protected System.Web.UI.WebControls.TextBox txtFYZJE;
        protected System.Web.UI.WebControls.Button btnPost;

        public string cardno = "";
        public string cardname = "";
        public string openid = "";
        public int wid = 0;
        protected void Page_Load(object sender, EventArgs e)
        {
            //判断是否类微信端访问
            OnlyWeiXinLook();

            cardno = MyCommFun.QueryString("cardno");
            cardname = MyCommFun.QueryString("cardname");
            wid = MyCommFun.RequestInt("wid");
            openid = MyCommFun.QueryString("openid");
            
            sytaren.jiaofeiguanli.lib.Log.Info(this.GetType().ToString(), "page load");

            if (!IsPostBack)
            {
                hidopenid.Value = openid;
                hidwid.Value = wid.ToString();
                hidid.Value = cardno;
            }
            // Runs on postbacks too, so the read-only boxes are refilled before btnPost_OnClick
            // reads txtszbq.
            GetCurYE(cardno);
        }
        private void GetCurYE(string no)
        {
            //住院号码转换
            string sql = "select syxh from ZY_BRSYK(nolock) where blh= '" + (cardno ?? "").Replace("'", "''") + "'  and brzt not in (3,8,9) ";
 
            // hidwid holds the wid set on the first request and posted back since.
            DataTable Data = DbHelperSQL.QueryHIS(sql, Convert.ToInt32(hidwid.Value.ToString()), "HIS").Tables[0];
              
            // Rows with brzt 3, 8 or 9 are excluded. Without a matching row, or when IsOwnCard
            // rejects the pair, the text boxes are left as they are.
            if (Data.Rows.Count > 0 && IsOwnCard(openid, cardno))
            {
                // The batch rechecks admission and, if that fails, returns the two-column row 'F'
                // plus a message. Otherwise it returns five columns. yjjlj sums jje-dje over
                // deposit rows with jlzt 0. yjye is yje from the deposit row with the highest xh,
                // minus zfje. zje is zje-yhje from the settlement row with jlzt 0 and ybjszt not
                // 2. szbq is the ward name for the patient's bqdm.
                sql = @" 
declare @yjjlj ut_money,  
  @yjye ut_money,  
  @zje ut_money,  
  @zfje ut_money,
@szbq ut_mc32 
  
if not exists(select 1 from ZY_BRSYK(NOLOCK) where syxh = '" + Data.Rows[0]["syxh"].ToString() + "' and brzt not in (3,8,9))"
         + "begin  " +
                " select 'F','没有查询到此病人的当前在院信息！'  " +
                " return  " +
                "end  " +
                "select @yjjlj = SUM(jje-dje) from ZYB_BRYJK(NOLOCK) where syxh = '" + Data.Rows[0]["syxh"].ToString() + "' and jlzt =0    " +
                "select top 1  @yjye = yje from ZYB_BRYJK(NOLOCK) where syxh = '" + Data.Rows[0]["syxh"].ToString() + "' order by xh desc  " +
                "select @zje = zje-yhje,@zfje = zfje from ZY_BRJSK(NOLOCK) WHERE syxh = '" + Data.Rows[0]["syxh"].ToString() + "' and jlzt = 0 and ybjszt <> 2  " +
                "select @szbq =name from ZY_BQDMK where id=(select bqdm from ZY_BRSYK where syxh='" + Data.Rows[0]["syxh"].ToString() + "')  " +
                "select isnull(@yjjlj,0) yjjlj,isnull(@yjye,0) - ISNULL(@zfje,0)  yjye,isnull(@zje,0) zje,@zfje zfje, @szbq szbq     ";

                DataTable Data1 = DbHelperSQL.QueryHIS(sql, Convert.ToInt32(hidwid.Value.ToString()), "HIS").Tables[0];
                // More than two columns means the five-column result, so the 'F' row falls into
                // the else branch with blank labels.
                if (Data1.Columns.Count > 2)
                {
                    txtZyh.Text = "住  院  号：" + no;
                    txtZyh.ReadOnly = true;
                    txthzxm.Text = "患者姓名：" + cardname;
                    txthzxm.ReadOnly = true;
                    txtszbq.Text = "所在病区：" + Data1.Rows[0]["szbq"].ToString();
                    txtszbq.ReadOnly = true;

                    // Keeps two decimals by cutting after the point: '1234.5600' has its '.' at
                    // index 4, so Substring(0, 7) gives '1234.56'.
                    txtYjjleiji.Text = "预交金额累计：" + Data1.Rows[0]["yjjlj"].ToString().Substring(0, (Data1.Rows[0]["yjjlj"].ToString().IndexOf(".") + 3));
                    txtYjjleiji.ReadOnly = true;
                    txtYjjyue.Text = "预交金余额：" + Data1.Rows[0]["yjye"].ToString().Substring(0, (Data1.Rows[0]["yjye"].ToString().IndexOf(".") + 3));
                    txtYjjyue.ReadOnly = true;
                    txtFYZJE.Text = "费用总金额：" + Data1.Rows[0]["zje"].ToString().Substring(0, (Data1.Rows[0]["zje"].ToString().IndexOf(".") + 3));
                    txtFYZJE.ReadOnly = true;

                }else{
                    txtZyh.Text = "住  院  号：";
                    txtZyh.ReadOnly = true;
                    txthzxm.Text = "患者姓名：";
                    txthzxm.ReadOnly = true;
                    txtszbq.Text = "所在病区：";
                    txtszbq.ReadOnly = true;

                    txtYjjleiji.Text = "预交金额累计：";
                    txtYjjleiji.ReadOnly = true;
                    txtYjjyue.Text = "预交金余额：";
                    txtYjjyue.ReadOnly = true;
                    txtFYZJE.Text = "费用总金额：";
                    txtFYZJE.ReadOnly = true;

                    }
            }
            
           
        }

        


        protected void btnPost_OnClick(object sender, EventArgs e)
        {
            // txtSFZ is read straight from the posted form, not from a server control.
            string input = Request.Form["txtSFZ"];
            decimal d;
            int i;

            // Any conversion failure, including an empty string or a hundredths value beyond
            // Int32, redirects to the number warning, and Response.Redirect ends the request
            // there. A missing field arrives as null, which Convert.ToDecimal turns into 0, so
            // only that case reaches the empty check below.
            try
            {
                d = Convert.ToDecimal(input);
               // The amount in yuan is multiplied by 100, and Convert.ToInt32 rounds to the
               // nearest integer with ties to even: '12.5' gives 1250, and '0.125' gives 12.
               i= Convert.ToInt32(Convert.ToDecimal(input) * 100);
               
                

            }
            catch
            {
                string Url = "WarningShow.aspx?Msg=缴费金额必须为数字!";
                 
                    
                    Response.Redirect(Url);
                
               
            }

            if(string.IsNullOrEmpty(input))
            {
                string Url = "WarningShow.aspx?Msg=缴费金额不能为空!";


                Response.Redirect(Url);
                
            }else{
            
                //申请人传过来的金额是以“元”为单位的，这里转成最小金额存储
               string total_fee = Convert.ToInt32(Convert.ToDecimal(input) * 100).ToString();
                //判断该病人是否已经出院
               string sql = "select * from ZY_BRSYK(NOLOCK) where blh = '" + (cardno ?? "").Replace("'", "''") + "' and brzt not in (3,8,9)  ";
               // Confirms the patient is still admitted, meaning brzt is not 3, 8 or 9, before
               // sending to payment.
               DataTable Data = DbHelperSQL.QueryHIS(sql, 3, "HIS").Tables[0];
 
                 if(Data.Rows.Count>0)
                 {
                     // The ward name comes from txtszbq with its label stripped; GetCurYE filled
                     // it during this request's Page_Load.
                     string szbq =txtszbq.Text.Replace("所在病区：","");

                     // The payment page receives openid and wid from the hidden fields, total_fee
                     // in hundredths, the card number and name from the query string, the ward,
                     // and entertype 1.
                     string Url = "jsapipaypage.aspx?openid=" + hidopenid.Value.ToString()
                                + "&total_fee=" + total_fee + "&cardno=" + cardno
                                + "&cardname=" + cardname + "&wid=" + hidwid.Value.ToString() + "&szbq=" + szbq + "&entertype=1";

                    Response.Redirect(Url);
                 }else{
                     string Url = "WarningShow.aspx?Msg=没有查询到此病人的当前在院信息!";
                    Response.Redirect(Url);
                     }
                
        
            }
         
        }


        protected void btnDel_OnClick(object sender, EventArgs e)
        {


            string Url = "wxtfshuoming.aspx";
            Response.Redirect(Url);

        }

    }
}
