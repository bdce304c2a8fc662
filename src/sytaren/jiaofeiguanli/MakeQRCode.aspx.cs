/*
 * Turns the query-string value "data" into a QR code and returns it as a PNG image using the
 * ThoughtWorks.QRCode encoder. When data is missing or empty, this handler writes nothing and the
 * page renders normally.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Drawing.Imaging;




namespace SelraDex.Web.sytaren.jiaofeiguanli
{
    public partial class MakeQRCode : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(Request.QueryString["data"]))
            {
                string data = Request.QueryString["data"];

                // The encoder is set to byte mode, error-correction level M and 4 pixels per
                // module.
                ThoughtWorks.QRCode.Codec.QRCodeEncoder enc = new ThoughtWorks.QRCode.Codec.QRCodeEncoder();
                //编码类型（字符，数字，英文话数据）
                enc.QRCodeEncodeMode = ThoughtWorks.QRCode.Codec.QRCodeEncoder.ENCODE_MODE.BYTE;
                //纠错水平
                enc.QRCodeErrorCorrect = ThoughtWorks.QRCode.Codec.QRCodeEncoder.ERROR_CORRECTION.M;
                //版本
                enc.QRCodeVersion = 0;
                //每个黑点的大小
                enc.QRCodeScale = 4;
                // Encoding.Default is the server's system code page, so the encoded bytes of
                // non-ASCII text depend on that setting.
                using (System.Drawing.Bitmap bpm = enc.Encode(data, System.Text.Encoding.Default))
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                {
                    // The PNG goes to a memory stream first, because GDI+ needs a seekable stream
                    // to write PNG.
                    bpm.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                    Response.ContentType = "image/png";
                    Response.BinaryWrite(ms.ToArray());
                }
                // Ending the response keeps the page's own markup from being appended after the
                // image bytes.
                Response.End();
            }
        }
    }
}
