/*
 * Carries the header fields of one fee record as mutable string properties, plus two object-typed
 * slots for nested lists. The class has no constructor logic, defaults or checks. Every property
 * starts null until a caller sets it, and numbers, dates and flags stay as text.
 */
namespace SelraDex.Web.IHospital.OnlineService
{
    /// <summary>
    /// Fields whose names also appear in feedetailList, such as mdtrtId, psnNo, chrgBchno,
    /// rxCircFlag, medType and expContent, are separate copies, and nothing in either class keeps
    /// them equal.
    /// </summary>
    public class feeList
    {
        public string orgCodg { get; set; }//医疗机构编码 
        public string orgId { get; set; }//医疗机构标识
        public string psnNo { get; set; }//人员编号
        public string insutype { get; set; }//险种类型  
        public string medOrgOrd { get; set; }//医疗机构处方号
        public string initRxOrd { get; set; }//原始处方编号
        public string rxCircFlag { get; set; }//处方流转标志
        public string begntime { get; set; }//开始时间
        public string idNo { get; set; }//卡编号
        public string userName { get; set; }//患者姓名
           public string idType { get; set; }//卡类型
        public string insuCode { get; set; }//医保三大目录的唯一标识码
        public string iptOtpNo { get; set; }//住院num
        public string atddrNo { get; set; }//医师num
         public string drName { get; set; }//医师姓名
        public string deptCode { get; set; }//挂号科室
        public string deptName { get; set; }//挂号科室
        public string caty { get; set; }//挂号级别
        public string mdtrtId { get; set; }//医疗业务流水号
        public string medType { get; set; }//医疗类别
        public string feeType { get; set; }//费用种类
        /// <summary>
        /// Amounts such as this one are strings, so no rounding, sign or sum check happens here,
        /// and medfeeSumamt is not derived from the detail rows' detItemFeeSumamt values.
        /// </summary>
        public string medfeeSumamt { get; set; }//医疗费总额
        public string acctUsedFlag { get; set; }//是否使用个人账户
        public string mainCondDscr { get; set; }//入院病情
        public string diseCodg { get; set; }//病种编码
        public string diseName { get; set; }//病种名称
        public string psnSetlway { get; set; }//人员结算方式
        public string chrgBchno { get; set; }//收费批次号
        public string pubHospRfomFlag { get; set; }//是否是一级公立医院改革医院
        public string invono { get; set; }//发票号
         public string endtime { get; set; }//挂号时间
        public string fulamtOwnpayAmt { get; set; }//全自费金额
        public string overlmtSelfpay { get; set; }//超限额自负金额
        public string preselfpayAmt { get; set; }//先行自付金额
        public string inscpScpAmt { get; set; }//符合政策范围金额
         public string oprnOprtCode { get; set; }//手术操作代码
         public string oprnOprtName { get; set; }//手术操作名称
        public string fpscNo { get; set; }//汇总发票号码
        public string latechbFlag { get; set; }//迟到结算标志
        public string gesoVal { get; set; }//孕周数
        public string fetts { get; set; }//胎儿数
        public string fetusCnt { get; set; }//胎儿总数
        public string pretFlag { get; set; }//早产标志
        public string birctrlType { get; set; }//计划生育手术类别
        public string birctrlMatnDate { get; set; }//计划生育手术或生育日期
        public string copFlag { get; set; }//医嘱确认标志
        public string dscgDeptCodg { get; set; }//出院科室编码
        public string dscgDeptName { get; set; }//出院科室名称
        public string dscgDed { get; set; }//出院床位
        public string dscgWay { get; set; }//出院方式
        public string dieDate { get; set; }//死亡日期
        public string matnType { get; set; }//生育类别
        public string expContent { get; set; }//费用发生内容
        public string midSetlFlag { get; set; }//市内异地就医人员结算标志
        /// <summary>
        /// Typed as object, so any value can be assigned, including a single item, a list or null.
        /// Reading it as diseinfoList entries needs a cast or conversion by the caller.
        /// </summary>
        public object diseinfoList { get; set; }
        /// <summary>
        /// Like diseinfoList above, this is object-typed, so the feedetailList rows are not
        /// type-checked when set.
        /// </summary>
        public object feedetailList { get; set; }

        public string admDiagDscr { get; set; }//入院诊断描述
        public string admDeptCodg { get; set; }//入院科室编码
        public string admDeptName { get; set; }//入院科室名称
        public string admBed { get; set; }//入院床位
        public string uldLatlnt { get; set; }//上传定位地址
        public string mdtrtCertType { get; set; }//就诊凭证类型
    }
}
