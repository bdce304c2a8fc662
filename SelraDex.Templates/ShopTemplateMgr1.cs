/*
 * Renders a shop page from a UTF-8 template file straight into the current response. OutPutHtml
 * first swaps the page-wide placeholders. In Detail mode it then fills one product row. In Index
 * mode it repeats the text between the first pair of loop markers once for each product of the
 * account, in id order. Fill HTML-encodes the product values, and a missing template or product
 * produces a short message instead of a page.
 */
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using System.Web;
using SelraDex.Common;
using SelraDex.DBUtility;

namespace SelraDex.Templates
{
    /// <summary>
    /// 微商城模版输出：读模版文件（UTF-8），把 {tplpath} {wid} {openid} {wxName} 换成本页的值；
    /// 首页（Index）把 &lt;!--loop--&gt;…&lt;!--/loop--&gt; 之间按本公众号的每件商品（wx_shop_product）重复，
    /// 详情（Detail）取 ?id 那件商品；商品的 {列名} 换成该列的值（HTML 编码）
    /// </summary>
    public class ShopTemplateMgr1
    {
        private const string LoopStart = "<!--loop-->", LoopEnd = "<!--/loop-->";
        private readonly string templatePath;
        /// <summary>
        /// Physical file path that is read, while templatePath is the text written into {tplpath}
        /// and into the missing-file message.
        /// </summary>
        private readonly string serverPath;

        public string openid { get; set; }
        public TemplateType tType { get; set; }

        public ShopTemplateMgr1(string templatePath, string serverPath, int wid)
        {
            this.templatePath = templatePath;
            this.serverPath = serverPath;
        }

        public void OutPutHtml(int wid)
        {
            HttpResponse response = HttpContext.Current.Response;
            // When the file is missing, only the message is written and the method stops.
            if (!File.Exists(serverPath))
            {
                response.Write("模版文件不存在：" + HttpUtility.HtmlEncode(templatePath + "/" + Path.GetFileName(serverPath)));
                return;
            }
            string html = File.ReadAllText(serverPath, Encoding.UTF8);
            Model.wx_userweixin weixin = new BLL.wx_userweixin().GetModel(wid);
            // Page-wide placeholders are replaced before the product columns, so a product value
            // that contains literal text such as {wid} is left as it is, and a column named wid
            // never reaches its placeholder.
            html = html.Replace("{tplpath}", templatePath).Replace("{wid}", wid.ToString())
                .Replace("{openid}", HttpUtility.HtmlEncode(HttpUtility.UrlEncode(openid ?? "")))
                .Replace("{wxName}", HttpUtility.HtmlEncode(weixin == null ? "" : weixin.wxName));

            if (tType == TemplateType.Detail)
            {
                // Both wid and the query id must match, so a product id from another account finds
                // no row.
                DataTable dt = DbHelperSQL.Query("select * from wx_shop_product where wid=@wid and id=@id",
                    new SqlParameter("@wid", wid), new SqlParameter("@id", MyCommFun.RequestInt("id"))).Tables[0];
                response.Write(dt.Rows.Count == 0 ? "该商品不存在！" : Fill(html, dt.Rows[0]));
                return;
            }
            // Only the first LoopStart and the first LoopEnd are used. Example: with start 100 and
            // end 300, the item is the 189 characters from 111, because LoopStart is 11 characters
            // long. When either marker is missing or out of order, the page is written without
            // repetition.
            int start = html.IndexOf(LoopStart), end = html.IndexOf(LoopEnd);
            if (start >= 0 && end > start)
            {
                string item = html.Substring(start + LoopStart.Length, end - start - LoopStart.Length);
                StringBuilder items = new StringBuilder();
                DataTable dt = DbHelperSQL.Query("select * from wx_shop_product where wid=@wid order by id", new SqlParameter("@wid", wid)).Tables[0];
                foreach (DataRow row in dt.Rows)
                {
                    items.Append(Fill(item, row));
                }
                // The markers are dropped along with the template block, so with no products the
                // block simply disappears.
                html = html.Substring(0, start) + items + html.Substring(end + LoopEnd.Length);
            }
            response.Write(html);
        }

        /// <summary>
        /// Replaces each {ColumnName} with the encoded value of that column. The match is
        /// case-sensitive, and placeholders with no matching column stay in the output as literal
        /// text.
        /// </summary>
        private static string Fill(string html, DataRow row)
        {
            foreach (DataColumn column in row.Table.Columns)
            {
                html = html.Replace("{" + column.ColumnName + "}", HttpUtility.HtmlEncode(MyCommFun.ObjToStr(row[column])));
            }
            return html;
        }
    }
}
