/*
 * A server control that writes its Text as it stands. When Text is exactly one expression tag, it
 * instead writes the current value of the hosting page's public instance member of that name. The
 * lookup uses reflection on the page's runtime type at render time, so values set during Page_Load
 * are the ones shown.
 */
using System.Reflection;
using System.Text.RegularExpressions;
using System.Web.UI;

namespace SelraDex.Web.UI.LabelControls
{
    /// <summary>
    /// 输出页面上一个字段的标签：Text="&lt;%=字段名%&gt;" 时输出页面该公共字段（或属性）的值，否则输出 Text
    /// </summary>
    public class Label : Control
    {
        public string Text { get; set; }

        protected override void Render(HtmlTextWriter writer)
        {
            // The whole Text must be the tag, with spaces allowed around it. For example, " <%=
            // wid %> " captures wid, while "a<%=wid%>" does not match and is written literally. A
            // null Text is treated as empty.
            Match m = Regex.Match(Text ?? "", @"^\s*<%=\s*(\w+)\s*%>\s*$");
            if (!m.Success)
            {
                writer.Write(Text);
                return;
            }
            object value = null;
            FieldInfo field = Page.GetType().GetField(m.Groups[1].Value, BindingFlags.Public | BindingFlags.Instance);
            // A field takes precedence over a property of the same name. When neither exists,
            // value stays null and nothing is written.
            if (field != null)
            {
                value = field.GetValue(Page);
            }
            else
            {
                PropertyInfo property = Page.GetType().GetProperty(m.Groups[1].Value, BindingFlags.Public | BindingFlags.Instance);
                if (property != null)
                {
                    value = property.GetValue(Page, null);
                }
            }
            writer.Write(value);
        }
    }
}
