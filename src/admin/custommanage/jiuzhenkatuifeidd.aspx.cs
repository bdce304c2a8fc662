namespace SelraDex.Web.admin.custommanage
{
    using SelraDex.Common;
    using SelraDex.DBUtility;
    using SelraDex.Model;
    using SelraDex.Web.sytaren.jiaofeiguanli.business;
    using SelraDex.Web.UI;
    using SelraDex.WeiXinComm;
    using System;
    using System.Data;
    using System.IO;
    using System.Net;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    public class jiuzhenkatuifeidd : ManagePage
    {
        protected HtmlForm form1;
        protected Button btnSubmit;
        protected HtmlGenericControl div_gongju;
        protected HiddenField hidTFDH;
        protected Label txtCURYUE;
        protected Label txtHZXM;
        protected Label txtLXDH;
        protected Label txtTFJE;
        protected Label txtWXKT;
        protected Label txtZYH;
        protected SelraDex.Model.manager admin_info;

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            SelraDex.Model.wx_userweixin modelByID = base.GetWeiXinCode();
            this.admin_info = base.GetAdminInfo();
            string s = this.txtTFJE.Text.Trim();
            decimal d = Convert.ToDecimal(this.txtTFJE.Text.Trim()) * 100M;
            string s2 = DateTime.Now.ToShortDateString();
            string commandText = "SELECT  * FROM YY_JZKCZ WHERE cardno='" + this.txtZYH.Text.Trim().Replace("'", "''") + "' and flag in ('1','7') and issender!='0' and CAST(createdate as datetime) <= cast('" + s2 + " 23:59:59' as datetime) order by id desc";
            DataTable table = DbHelperSQL.Query(commandText).Tables[0];
            string str4 = DateTime.Now.ToString("yyyyMMddHHmmss");
            if (table.Rows.Count <= 0)
            {
                this.JscriptMsg("没有微信充值记录!", "jiuzhenkatuifeilist.aspx", "Error");
            }
            else
            {
                int num2 = 0;
                decimal num3 = 0M;
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    if (d > 0M)
                    {
                        decimal num4 = Convert.ToDecimal(table.Rows[i]["totalje"].ToString()) * 100M;
                        decimal num5 = Convert.ToDecimal(table.Rows[i]["issender"].ToString()) * 100M;
                        decimal num6 = d - num5;
                        if (num6 >= 0M)
                        {
                            string str5 = "select * from SF_BRXXK(nolock)   where cardno = '" + this.txtZYH.Text.Trim().Replace("'", "''") + "'";
                            DataTable table3 = DbHelperSQL.QueryHIS(str5, modelByID.id, "HIS").Tables[0];
                            if (table3.Rows.Count <= 0)
                            {
                                this.JscriptMsg("就诊卡信息已经不存在无法进行退款，请到门诊收款处咨询!", "jiuzhenkatuifeilist.aspx", "Error");
                                return;
                            }
                            string str6 = " select  xh,yjye from YY_JZBRK(nolock) where patid= " + table3.Rows[0]["patid"].ToString() + " and jlzt = 0 ";
                            DataTable table4 = DbHelperSQL.QueryHIS(str6, modelByID.id, "HIS").Tables[0];
                            decimal num7 = 0M;
                            if (table4.Rows.Count > 0)
                            {
                                num7 = Convert.ToDecimal(table4.Rows[0]["yjye"].ToString()) - (Convert.ToDecimal(num5) / 100M);
                            }
                            if (num7 >= 0M)
                            {
                                if (table4.Rows.Count > 0)
                                {
                                    object[] objArray2 = new object[] { "insert YY_JZBRYJK(fpjxh,fph,jzxh,czyh,czym,lrrq,jje,dje,yje,                  \r\n   zffs,khyh,zph,czlb,hcxh,jlzt,memo,lybz,yytxh)                  \r\n  values(0,0,'", table4.Rows[0]["xh"].ToString(), "','888888','微信支付',convert(char(8),getdate(),112)+convert(char(8),getdate(),8) ,0,", num5 / 100M, ",", num7, ",'1','',0,'1',null,0,'微信支付退费','4',0) " };
                                    string str7 = string.Concat(objArray2);
                                    if (DbHelperSQL.ExecuteSqlHIS(str7, modelByID.id) > 0)
                                    {
                                        objArray2 = new object[] { "update YY_JZBRK set yjlj=yjlj-", num5 / 100M, ",yjye=yjye-", num5 / 100M, "   where xh =  '", table4.Rows[0]["xh"].ToString(), "' " };
                                        string str8 = string.Concat(objArray2);
                                        if (DbHelperSQL.ExecuteSqlHIS(str8, modelByID.id) > 0)
                                        {
                                            try
                                            {
                                                string out_refund_no = "";
                                                if (table.Rows[i]["remark"].ToString().Contains("刷卡支付"))
                                                {
                                                    out_refund_no = table.Rows[i]["remark"].ToString().Replace("刷卡支付就诊卡充值，财付通订单号：", "").Trim();
                                                }
                                                else
                                                {
                                                    out_refund_no = table.Rows[i]["remark"].ToString().Replace("就诊卡充值，财付通订单号：", "").Trim();
                                                }
                                                string transaction_id = table.Rows[i]["tradeno"].ToString();
                                                string str11 = Refund.Run(out_refund_no, transaction_id, num4.ToString(), num5.ToString());
                                                string str12 = "";
                                                string str13 = "";
                                                string str14 = "";
                                                string str15 = "";
                                                foreach (string str16 in Regex.Split(str11.ToString(), "<br>", RegexOptions.IgnoreCase))
                                                {
                                                    if (str16.Contains("return_code"))
                                                    {
                                                        str12 = str16.Replace("return_code=", "");
                                                    }
                                                    if (str16.Contains("result_code"))
                                                    {
                                                        str13 = str16.Replace("result_code=", "");
                                                    }
                                                    if (str16.Contains("return_msg"))
                                                    {
                                                        str14 = str16.Replace("return_msg=", "");
                                                    }
                                                    if (str16.Contains("refund_id"))
                                                    {
                                                        str15 = str16.Replace("refund_id=", "");
                                                    }
                                                }
                                                if (((str12 == "SUCCESS") && (str13 == "SUCCESS")) && (str14 == "OK"))
                                                {
                                                    if (DbHelperSQL.ExecuteSql("update YY_JZKCZ set issender='0' where tradeno='" + transaction_id + "'") > 0)
                                                    {
                                                        string[] textArray3 = new string[] { "INSERT INTO YY_JZKCZ (tradeno,cardno,cardname,totalje,flag,remark,createdate,issender,czyh,czxm)      VALUES  ('", str4, "','", this.txtZYH.Text.Trim().Replace("'", "''"), "','", this.txtHZXM.Text.Trim().Replace("'", "''"), "','", s.Replace("'", "''"), "','9','就诊卡退费，财付通订单号：", transaction_id.Replace("'", "''"), "，退款单号：", str15.Replace("'", "''"), "','", DateTime.Now.ToString(), "','", (num5 / 100M).ToString(), "','", (this.admin_info.user_name ?? "").Replace("'", "''"), "','", (this.admin_info.real_name ?? "").Replace("'", "''"), "')" };
                                                        string str17 = string.Concat(textArray3);
                                                        if (DbHelperSQL.ExecuteSql(str17) > 0)
                                                        {
                                                            num2++;
                                                            num3 += num5;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    decimal num13 = num7 + (Convert.ToDecimal(num5) / 100M);
                                                    objArray2 = new object[] { "insert YY_JZBRYJK(fpjxh,fph,jzxh,czyh,czym,lrrq,jje,dje,yje,                  \r\n   zffs,khyh,zph,czlb,hcxh,jlzt,memo,lybz,yytxh)                  \r\n  values(0,0,'", table4.Rows[0]["xh"].ToString(), "','888888','微信支付',convert(char(8),getdate(),112)+convert(char(8),getdate(),8) ,", num5 / 100M, ",0,", num13, ",'1','',0,'0',null,0,'微信退费回滚','4',0) " };
                                                    string str18 = string.Concat(objArray2);
                                                    if (DbHelperSQL.ExecuteSqlHIS(str18, modelByID.id) > 0)
                                                    {
                                                        objArray2 = new object[] { "update YY_JZBRK set yjlj=yjlj+", num5 / 100M, ",yjye=yjye+", num5 / 100M, "   where xh =  '", table4.Rows[0]["xh"].ToString(), "' " };
                                                        str8 = string.Concat(objArray2);
                                                        if (DbHelperSQL.ExecuteSqlHIS(str8, modelByID.id) > 0)
                                                        {
                                                            this.JscriptMsg("退款失败，请返回重试!", "jiuzhenkatuifeilist.aspx", "Error");
                                                            return;
                                                        }
                                                    }
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                decimal num14 = num7 + (Convert.ToDecimal(num5) / 100M);
                                                objArray2 = new object[] { "insert YY_JZBRYJK(fpjxh,fph,jzxh,czyh,czym,lrrq,jje,dje,yje,                  \r\n   zffs,khyh,zph,czlb,hcxh,jlzt,memo,lybz,yytxh)                  \r\n  values(0,0,'", table4.Rows[0]["xh"].ToString(), "','888888','微信支付',convert(char(8),getdate(),112)+convert(char(8),getdate(),8) ,", num5 / 100M, ",0,", num14, ",'1','',0,'0',null,0,'微信退费回滚','4',0) " };
                                                string str19 = string.Concat(objArray2);
                                                if (DbHelperSQL.ExecuteSqlHIS(str19, modelByID.id) > 0)
                                                {
                                                    objArray2 = new object[] { "update YY_JZBRK set yjlj=yjlj+", num5 / 100M, ",yjye=yjye+", num5 / 100M, "   where xh =  '", table4.Rows[0]["xh"].ToString(), "' " };
                                                    str8 = string.Concat(objArray2);
                                                    if (DbHelperSQL.ExecuteSqlHIS(str8, modelByID.id) > 0)
                                                    {
                                                        this.JscriptMsg("退款失败，请返回重试!", "jiuzhenkatuifeilist.aspx", "Error");
                                                        return;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            string str21 = "select * from SF_BRXXK(nolock)   where cardno = '" + this.txtZYH.Text.Trim().Replace("'", "''") + "'";
                            DataTable table5 = DbHelperSQL.QueryHIS(str21, modelByID.id, "HIS").Tables[0];
                            if (table5.Rows.Count <= 0)
                            {
                                this.JscriptMsg("就诊卡信息已经不存在无法进行退款，请到门诊收款处咨询!", "jiuzhenkatuifeilist.aspx", "Error");
                                return;
                            }
                            string str22 = " select  xh,yjye from YY_JZBRK(nolock) where patid= " + table5.Rows[0]["patid"].ToString() + " and jlzt = 0 ";
                            DataTable table6 = DbHelperSQL.QueryHIS(str22, modelByID.id, "HIS").Tables[0];
                            decimal num22 = 0M;
                            if (table6.Rows.Count > 0)
                            {
                                num22 = Convert.ToDecimal(table6.Rows[0]["yjye"].ToString()) - (Convert.ToDecimal(d) / 100M);
                            }
                            if (num22 >= 0M)
                            {
                                if (table6.Rows.Count > 0)
                                {
                                    object[] objArray4 = new object[] { "insert YY_JZBRYJK(fpjxh,fph,jzxh,czyh,czym,lrrq,jje,dje,yje,                  \r\n   zffs,khyh,zph,czlb,hcxh,jlzt,memo,lybz,yytxh)                  \r\n  values(0,0,'", table6.Rows[0]["xh"].ToString(), "','888888','微信支付',convert(char(8),getdate(),112)+convert(char(8),getdate(),8) ,0,", d / 100M, ",", num22, ",'1','',0,'1',null,0,'微信支付退费','4',0) " };
                                    string str23 = string.Concat(objArray4);
                                    if (DbHelperSQL.ExecuteSqlHIS(str23, modelByID.id) > 0)
                                    {
                                        objArray4 = new object[] { "update YY_JZBRK set yjlj=yjlj-", d / 100M, ",yjye=yjye-", d / 100M, "   where xh =  '", table6.Rows[0]["xh"].ToString(), "' " };
                                        string str24 = string.Concat(objArray4);
                                        if (DbHelperSQL.ExecuteSqlHIS(str24, modelByID.id) > 0)
                                        {
                                            try
                                            {
                                                string str25 = "";
                                                if (table.Rows[i]["remark"].ToString().Contains("刷卡支付"))
                                                {
                                                    str25 = table.Rows[i]["remark"].ToString().Replace("刷卡支付就诊卡充值，财付通订单号：", "").Trim();
                                                }
                                                else
                                                {
                                                    str25 = table.Rows[i]["remark"].ToString().Replace("就诊卡充值，财付通订单号：", "").Trim();
                                                }
                                                string str26 = table.Rows[i]["tradeno"].ToString();
                                                string str27 = Refund.Run(str25, str26, num4.ToString(), d.ToString());
                                                string str28 = "";
                                                string str29 = "";
                                                string str30 = "";
                                                string str31 = "";
                                                foreach (string str32 in Regex.Split(str27.ToString(), "<br>", RegexOptions.IgnoreCase))
                                                {
                                                    if (str32.Contains("return_code"))
                                                    {
                                                        str28 = str32.Replace("return_code=", "");
                                                    }
                                                    if (str32.Contains("result_code"))
                                                    {
                                                        str29 = str32.Replace("result_code=", "");
                                                    }
                                                    if (str32.Contains("return_msg"))
                                                    {
                                                        str30 = str32.Replace("return_msg=", "");
                                                    }
                                                    if (str32.Contains("refund_id"))
                                                    {
                                                        str31 = str32.Replace("refund_id=", "");
                                                    }
                                                }
                                                if (((str28 == "SUCCESS") && (str29 == "SUCCESS")) && (str30 == "OK"))
                                                {
                                                    if (DbHelperSQL.ExecuteSql("update YY_JZKCZ set issender='" + ((num5 - d) / 100M).ToString() + "' where tradeno='" + str26 + "'") > 0)
                                                    {
                                                        string[] textArray5 = new string[] { "INSERT INTO YY_JZKCZ (tradeno,cardno,cardname,totalje,flag,remark,createdate,issender,czyh,czxm)      VALUES  ('", str4, "','", this.txtZYH.Text.Trim().Replace("'", "''"), "','", this.txtHZXM.Text.Trim().Replace("'", "''"), "','", s.Replace("'", "''"), "','9','就诊卡退费，财付通订单号：", str26.Replace("'", "''"), "，退款单号：", str31.Replace("'", "''"), "','", DateTime.Now.ToString(), "','", (d / 100M).ToString(), "','", (this.admin_info.user_name ?? "").Replace("'", "''"), "','", (this.admin_info.real_name ?? "").Replace("'", "''"), "')" };
                                                        string str33 = string.Concat(textArray5);
                                                        if (DbHelperSQL.ExecuteSql(str33) > 0)
                                                        {
                                                            num2++;
                                                            num3 += d;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    decimal num23 = num22 + (Convert.ToDecimal(d) / 100M);
                                                    objArray4 = new object[] { "insert YY_JZBRYJK(fpjxh,fph,jzxh,czyh,czym,lrrq,jje,dje,yje,                  \r\n   zffs,khyh,zph,czlb,hcxh,jlzt,memo,lybz,yytxh)                  \r\n  values(0,0,'", table6.Rows[0]["xh"].ToString(), "','888888','微信支付',convert(char(8),getdate(),112)+convert(char(8),getdate(),8) ,", d / 100M, ",0,", num23, ",'1','',0,'0',null,0,'微信退费回滚','4',0) " };
                                                    string str35 = string.Concat(objArray4);
                                                    if (DbHelperSQL.ExecuteSqlHIS(str35, modelByID.id) > 0)
                                                    {
                                                        objArray4 = new object[] { "update YY_JZBRK set yjlj=yjlj+", d / 100M, ",yjye=yjye+", d / 100M, "   where xh =  '", table6.Rows[0]["xh"].ToString(), "' " };
                                                        str24 = string.Concat(objArray4);
                                                        if (DbHelperSQL.ExecuteSqlHIS(str24, modelByID.id) > 0)
                                                        {
                                                            this.JscriptMsg("退款失败，请返回重试!", "jiuzhenkatuifeilist.aspx", "Error");
                                                            return;
                                                        }
                                                    }
                                                }
                                            }
                                            catch (Exception)
                                            {
                                                decimal num24 = num22 + (Convert.ToDecimal(d) / 100M);
                                                objArray4 = new object[] { "insert YY_JZBRYJK(fpjxh,fph,jzxh,czyh,czym,lrrq,jje,dje,yje,                  \r\n   zffs,khyh,zph,czlb,hcxh,jlzt,memo,lybz,yytxh)                  \r\n  values(0,0,'", table6.Rows[0]["xh"].ToString(), "','888888','微信支付',convert(char(8),getdate(),112)+convert(char(8),getdate(),8) ,", d / 100M, ",0,", num24, ",'1','',0,'0',null,0,'微信退费回滚','4',0) " };
                                                string str36 = string.Concat(objArray4);
                                                if (DbHelperSQL.ExecuteSqlHIS(str36, modelByID.id) > 0)
                                                {
                                                    objArray4 = new object[] { "update YY_JZBRK set yjlj=yjlj+", d / 100M, ",yjye=yjye+", d / 100M, "   where xh =  '", table6.Rows[0]["xh"].ToString(), "' " };
                                                    str24 = string.Concat(objArray4);
                                                    if (DbHelperSQL.ExecuteSqlHIS(str24, modelByID.id) > 0)
                                                    {
                                                        this.JscriptMsg("退款失败，请返回重试!", "jiuzhenkatuifeilist.aspx", "Error");
                                                        return;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        d -= Convert.ToDecimal(table.Rows[i]["issender"].ToString()) * 100M;
                    }
                }
                if (num3 == (Convert.ToDecimal(s) * 100M))
                {
                    string str37 = "select  M.openid from YY_UserDetail as D,YY_UserMain as M where D.mainid=m.id and D.cardno='" + this.txtZYH.Text.Trim().Replace("'", "''") + "'";
                    DataTable table7 = DbHelperSQL.Query(str37).Tables[0];
                    if (table7.Rows.Count > 0)
                    {
                        for (int j = 0; j < table7.Rows.Count; j++)
                        {
                            WeiXinCRMComm comm = new WeiXinCRMComm();
                            string err = "";
                            string accToken = comm.getAccessToken(modelByID.id, out err);
                            StringBuilder builder = new StringBuilder();
                            builder.Append("{\"touser\":\"" + table7.Rows[j]["openid"].ToString() + "\",");
                            builder.Append("\"template_id\":\"YOUR_TEMPLATE_ID\",");
                            builder.Append("\"url\":\"\",");
                            builder.Append("\"topcolor\":\"#FF0000\",");
                            builder.Append("\"data\":{");
                            builder.Append("\"first\":{\"value\":\"您好，" + this.txtHZXM.Text.Trim().Replace("\\", "\\\\").Replace("\"", "\\\"") + "您已退费成功。\\n就诊卡号：" + this.txtZYH.Text.Trim() + "\",\"color\":\"#173177\"},");
                            builder.Append("\"keyword1\":{\"value\":\"" + str4 + "\",\"color\":\"#173177\"},");
                            builder.Append("\"keyword2\":{\"value\":\"" + (num3 / 100M) + "元\",\"color\":\"#173177\"},");
                            builder.Append("\"keyword3\":{\"value\":\"" + DateTime.Now.ToString() + "\",\"color\":\"#173177\"},");
                            builder.Append("\"keyword4\":{\"value\":\"1-3个工作日内，具体时间以银行通知为准。\",\"color\":\"#173177\"},");
                            builder.Append("\"remark\":{\"value\":\"本次退费按照您的微信支付订单共拆分为" + num2 + "个退费订单,每笔款项将自动退回您的付款账户，请留意账户变化。【示例门诊部】\",\"color\":\"#DC143C\"}}}");
                            Send(accToken, builder.ToString());
                        }
                    }
                    else
                    {
                        this.JscriptMsg("退费成功，但是未找到用户微信ID，无法对其发送消息！", "jiuzhenkatuifeilist.aspx", "Error");
                        return;
                    }
                    this.JscriptMsg("退费成功!本次退费金额" + s + "元。", "jiuzhenkatuifeilist.aspx", "Error");
                }
                else
                {
                    this.JscriptMsg("退费不成功，请务必致电0000-1234567咨询!", "jiuzhenkatuifeilist.aspx", "Error");
                }
            }
        }

        protected bool InsertTFRecord(string tuikaundahao, string czyh, string czym, string zyh, string hzxm, string tfje, string shijituifei, string hcxh, string tkdh)
        {
            return (DbHelperSQL.ExecuteSql("INSERT INTO YY_ZYYJTF (tuikaundahao,czry,czxm,zyh,hzxm,tfje,shijituifei,tfsj,hcxh,tkdh) VALUES  ('" + tuikaundahao + "','" + czyh + "','" + czym + "','" + zyh + "','" + hzxm + "','" + tfje + "','" + shijituifei + "','" + DateTime.Now.ToString() + "','" + hcxh + "','" + tkdh + "' )") > 0);
        }

        protected void GetOrderInfo(string cardno)
        {
            SelraDex.Model.wx_userweixin modelByID = base.GetWeiXinCode();
            if (!string.IsNullOrEmpty(this.txtZYH.Text.Trim()))
            {
                string str = "select * from SF_BRXXK   where   cardno = '" + (cardno ?? "").Replace("'", "''") + "' ";
                DataTable table = DbHelperSQL.QueryHIS(str, modelByID.id, "HIS").Tables[0];
                if (table.Rows.Count > 0)
                {
                    this.txtZYH.Text = table.Rows[0]["cardno"].ToString();
                    this.txtHZXM.Text = table.Rows[0]["hzxm"].ToString();
                    this.txtLXDH.Text = table.Rows[0]["lxdh"].ToString();
                    string s = "select  xh,yjye from YY_JZBRK(nolock) where patid= '" + table.Rows[0]["patid"].ToString() + "' and jlzt = 0";
                    DataTable table2 = DbHelperSQL.QueryHIS(s, modelByID.id, "HIS").Tables[0];
                    if (table2.Rows.Count > 0)
                    {
                        this.txtCURYUE.Text = table2.Rows[0]["yjye"].ToString();
                        string commandText = "SELECT  SUM(CAST(issender as decimal(18, 2)))   FROM [dbo].[YY_JZKCZ] WHERE cardno='" + this.txtZYH.Text.Trim().Replace("'", "''") + "' and flag IN ('1','7') and issender!='0' and CAST(createdate as datetime) >= cast('" + DateTime.Now.AddDays(-360.0) + "' as datetime)";
                        DataTable table3 = DbHelperSQL.Query(commandText).Tables[0];
                        if (string.IsNullOrEmpty(table3.Rows[0][0].ToString()))
                        {
                            this.txtWXKT.Text = "0";
                        }
                        else
                        {
                            this.txtWXKT.Text = table3.Rows[0][0].ToString();
                        }
                    }
                }
                else
                {
                    this.txtZYH.Text = "";
                    this.JscriptMsg("该卡信息查询不到，是无效卡！", "back", "Error");
                }
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            string queryString = MXRequest.GetQueryString("cardno");
            string s = MXRequest.GetQueryString("tuifejine");
            if (!base.IsPostBack)
            {
                this.txtZYH.Text = queryString;
                this.GetOrderInfo(queryString);
                this.txtTFJE.Text = s;
                this.hidTFDH.Value = DateTime.Now.ToString("yyyyMMddHHmmss");
            }
        }

        public static string PostUrl(string url, string postData)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(postData);
            HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
            request.CookieContainer = new CookieContainer();
            request.AllowAutoRedirect = true;
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.ContentLength = bytes.Length;
            Stream requestStream = request.GetRequestStream();
            requestStream.Write(bytes, 0, bytes.Length);
            requestStream.Close();
            HttpWebResponse response = request.GetResponse() as HttpWebResponse;
            Stream stream = response.GetResponseStream();
            StreamReader reader = new StreamReader(stream, Encoding.UTF8);
            string content = reader.ReadToEnd();
            response.Close();
            return content;
        }

        public static string Send(string access_token, string postData)
        {
            return PostUrl(string.Format("https://api.weixin.qq.com/cgi-bin/message/template/send?access_token={0}", access_token), postData);
        }

        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
