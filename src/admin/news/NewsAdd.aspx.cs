/*
 * Holds one form parameter as a name, a ParamType and a string value, each exposed through a plain
 * get/set property over its own private field.
 */
using System.Drawing.Imaging;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SelraDex.Common;
using SelraDex.BLL;
using SelraDex.Model;
namespace SelraDex.Web.admin.news
{
	/// <summary>
	/// 新增表单参数
	/// </summary>
	public class FormItem
	{
		private string _parame;
		private ParamType _type;
		private string _value;
		/// <summary>
		/// 参数名
		/// </summary>
		public string Name
		{
			set { _parame = value; }
			get { return _parame; }
		}
		/// <summary>
		/// 参数类型
		/// </summary>
		public ParamType ParamType
		{
			set { _type = value; }
			get { return _type; }
		}
		/// <summary>
		/// 参数值
		/// </summary>
		public string Value
		{
			// The value stays a string whatever ParamType holds; nothing here converts or checks
			// it.
			set { _value = value; }
			get { return _value; }
		}
	}
}
