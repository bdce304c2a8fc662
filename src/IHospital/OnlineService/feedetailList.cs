/*
 * Describes one fee detail row as independent string properties with public accessors and no
 * logic, so values are stored exactly as assigned, including null or empty text.
 */
namespace SelraDex.Web.IHospital.OnlineService
{
    public class feedetailList
    {
        /// <summary>
        /// feedetlSn and initFeedetlSn are separate strings, and nothing here checks that
        /// initFeedetlSn matches an existing feedetlSn.
        /// </summary>
        public string feedetlSn { get; set; }//费用明细流水号
        public string mdtrtId { get; set; }//医疗业务流水号
           public string psnNo { get; set; }//人员编号
         public string chrgBchno { get; set; }//收费批次号
         public string diseCodg { get; set; }//病种编号
        public string rxno { get; set; }//处方号
        public string rxCircFlag { get; set; }//处方流转标志
        public string feeOcurTime { get; set; }//费用发生时间
        public string medListCodg { get; set; }//医疗目录编码
         public string medinsListCodg { get; set; }//医药机构目录编码
        /// <summary>
        /// The total, quantity and unit price are independent text. For example, cnt "2" and pric
        /// "3.50" are not checked against a detItemFeeSumamt of "7.00", so callers must keep them
        /// consistent.
        /// </summary>
        public string detItemFeeSumamt { get; set; }//明细项目费用总额
         public string cnt { get; set; }//数量
        public string pric { get; set; }//单价
        public string sinDosDscr { get; set; }//单次剂量描述
        public string usedFrquDscr { get; set; }//使用频次描述
        public string prdDays { get; set; }//周期天数
        public string medcWayDscr { get; set; }//用药途径描述
        public string bilgDeptCodg { get; set; }//开单科室编码
        public string bilgDeptName { get; set; }//开单科室名称
        public string bilgDrCodg { get; set; }//开单医生编码
        public string bilgDrName { get; set; }//开单医生姓名
        public string acordDeptCodg { get; set; }//受单科室编码
        public string acordDeptName { get; set; }//受单科室名称
        public string ordersDrCode { get; set; }//受单医生编码
        public string ordersDrName { get; set; }//受单医生姓名
        public string hospApprFlag { get; set; }//医院审批标志
        public string tcmdrugUsedWay { get; set; }//中药使用方式
        public string etipFlag { get; set; }//外检标识
        public string etipHospCode { get; set; }//外检医院编码
        public string dscgTkdrugFlag { get; set; }//出院带药标志
        public string matnFeeFlag { get; set; }//生育费用标志
        public string initFeedetlSn { get; set; }//原始费用明细流水号
        public string drordNo { get; set; }//医嘱号
        public string medType { get; set; }//医疗类别
        public string memo { get; set; }//备注
        public string expContent { get; set; }//费用发生内容
        public string medListName { get; set; }//医疗目录名称
        public string medListSpc { get; set; }//医疗目录规格
        /// <summary>
        /// combNo is free text, and rows that share a value are not grouped or ordered by this
        /// class.
        /// </summary>
        public string combNo { get; set; }//组合序号
    }
}
