/*
 * Holds one diagnosis entry as plain string properties with public getters and setters; nothing
 * here validates, parses or orders values, so callers own every format.
 */
namespace SelraDex.Web.IHospital.OnlineService
{
    public class diseinfoList
    {
        public string diagType { get; set; }//诊断类别
        public string diagSrtNo { get; set; }//诊断排序号
         public string diagCode { get; set; }//诊断代码
        public string diagName { get; set; }//诊断名称
        public string diagDept { get; set; }//诊断科室
        public string diseDorNo { get; set; }//诊断人员编码
        public string diseDorName { get; set; }//诊断人员姓名
        public string diagTime { get; set; }//诊断时间
        public string valiFlag { get; set; }//有效标志
    }
}
