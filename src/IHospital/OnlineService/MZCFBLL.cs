/*
 * Builds the outpatient fee-settlement payload for one online visit and returns it as a JSON
 * string. A stored procedure is run through RunProcedureHIS, keyed by the request's medOrgOrd,
 * orgCodg and appId, and yields fee header rows plus diagnosis and prescription-detail tables. For
 * each header row the code does three lookups: it finds the insured person by ID number, maps the
 * visit serial to a visit ID through YY_GH2201, and picks a chronic-disease code. It then fills a
 * feeList with nested diagnosis and detail lists. A header row with no insured-person match aborts
 * with status -2, and so does an empty header table.
 */
using System;
using System.Data.SqlClient;
using SelraDex.DBUtility;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace SelraDex.Web.IHospital.OnlineService
{
    /// <summary>
    /// Has no fields, so each call works only from its body argument and the database.
    /// </summary>
    public class MZCFBLL
    {
        /// <summary>
        /// Expects body to hold medOrgOrd, orgCodg and appId; a missing key makes the dictionary
        /// indexer throw KeyNotFoundException before any query runs. It returns JSON with status 0
        /// and the built feeList under data, or status -2 and a message.
        /// </summary>
        public static string GetFeeList(Dictionary<string, object> body)
        {
            List<feeList> list_feeList = new List<feeList>();
            List<diseinfoList> list_diseinfoList = new List<diseinfoList>();
            List<feedetailList> list_feedetailList = new List<feedetailList>();

            // The three inputs go to the stored procedure as NVarChar(50) parameters, not spliced
            // into SQL text.
            IDataParameter[] parameters = {
                    new SqlParameter("@medOrgOrd",SqlDbType.NVarChar,50),
                    new SqlParameter("@orgCodg",SqlDbType.NVarChar,50),
                    new SqlParameter("@appId",SqlDbType.NVarChar,50)
                    };
            // Calling ToString on a null dictionary value would throw NullReferenceException;
            // every value is passed on as text.
            parameters[0].Value = body["medOrgOrd"].ToString();     //就诊发生时的医疗机构门诊号  这个是线上自己的
            parameters[1].Value = body["orgCodg"].ToString();      //医疗服务机构流水号
            parameters[2].Value = body["appId"].ToString();        //应用唯一标识
            // The code expects the returned DataSet to hold three tables, read by name below:
            // T_DJFCF has the fee header rows, T_DJFCF1 the diagnoses and T_DJFCF2 the
            // prescription details.
            DataSet ds = DbHelperSQL.RunProcedureHIS("usp_web_webtrans_CMZJF002_999", parameters, "T_DJFCF", 3, "HIS");
            DataTable dt_feeList = ds.Tables["T_DJFCF"];
            DataTable dt_feeList_1 = ds.Tables["T_DJFCF1"];
            DataTable dt_feeList_2 = ds.Tables["T_DJFCF2"];
            // An empty header table skips all lookups and goes to the status -2 reply at the end.
            if (dt_feeList.Rows.Count > 0)
            {
                // Assigned here so the variable is definitely set; each loop pass replaces it with
                // a new instance, and the object from the final pass is what the success reply
                // carries.
                feeList models = new feeList();
                for (int i = 0; i < dt_feeList.Rows.Count; i++)
                {
                    // Finds the insured person by the header row's idNo, with single quotes
                    // doubled before it goes into the quoted literal. The CASE picks the
                    // certificate number by mdtrt_cert_type: '01' takes ectoken, '02' takes
                    // certno, '03' takes mdtrt_cert_no, and any other type gives NULL. There is no
                    // ORDER BY, so a person with several INSUREINFO rows contributes whichever row
                    // the server returns first, and insutype is NULL when there is none.
                    string sql_sfz = @"select top 1 insuplc_admdvs,person.psn_no, inso.insutype,person.mdtrt_cert_type,
                                    case person.mdtrt_cert_type when '01' then person.ectoken when '02' then person.certno when '03' then person.mdtrt_cert_no end mdtrt_cert_no 
                                    from YY_GZXYB_PERSONINFO person 
                                    left join YY_GZXYB_INSUREINFO inso on inso.psn_no = person.psn_no 
                                    where person.certno='" + dt_feeList.Rows[i]["idNo"].ToString().Replace("'", "''") + "'";
                    DataTable dt_sfz = DbHelperSQL.QueryHIS(sql_sfz,3,"HIS").Tables[0];
                    // Returning here discards the rows built in earlier passes, so one unmatched
                    // ID number fails the whole request.
                    if (dt_sfz.Rows.Count == 0)
                    {
                        return JsonConvert.SerializeObject(new
                        {
                            status = -2,
                            message = "没有查询到医保人员信息",
                            success = "fail",
                        });
                    }
                    models = new feeList();

                    models.orgCodg = dt_feeList.Rows[i]["orgCodg"].ToString();            //医疗服务机构组织机构代码  
                    models.orgId = dt_feeList.Rows[i]["orgId"].ToString();                //医疗机构编码  线上线下都一样
                    models.psnNo = dt_sfz.Rows[0]["psn_no"].ToString();                   //人员编号
                    models.insutype = dt_sfz.Rows[0]["insutype"].ToString();              //险种
                    models.medOrgOrd = dt_feeList.Rows[i]["medOrgOrd"].ToString();        //就诊发生时的医疗机构门诊号  这个是线上自己的
                    models.initRxOrd = dt_feeList.Rows[i]["initRxOrd"].ToString();        //初始诊断处方号  这个是线上自己的门诊号已退费处方号
                    // The header's rxCircFlag is always "0", while each detail row's rxCircFlag is
                    // read from T_DJFCF2.
                    models.rxCircFlag = "0";      //处方外购标志  1 外购  0 非外购
                    models.begntime = dt_feeList.Rows[i]["begntime"].ToString();          //就诊开始时间．就诊发生时的医疗机构门诊日期．按照format(yyyy-MM-ddHH:mm:ss)格式化处理。
                    models.idNo = dt_feeList.Rows[i]["idNo"].ToString();                  //身份证号
                    models.userName = dt_feeList.Rows[i]["userName"].ToString();          //姓名 

                    // Maps the stored certificate type to idType: '02' gives "01", and '01' or
                    // '03' give "90". Any other value leaves idType unassigned.
                    if (dt_sfz.Rows[0]["mdtrt_cert_type"].ToString() == "02")
                    {
                        models.idType = "01"; //证件类型  居民身份证  根据个人基本信息表YY_GZXYB_PERSONINFO的证件类型字段
                    }
                    if (dt_sfz.Rows[0]["mdtrt_cert_type"].ToString() == "01" || dt_sfz.Rows[0]["mdtrt_cert_type"].ToString() == "03")
                    {
                        //证件类型线下是是身份证和其他证件字段  ，证件类型，取“个人编号”:就诊ID。微信就诊添加：  有些保险渠道支持就诊ID，统一用“00”+9位就诊ID（从0开始不足9位前面补0）。如支持先获取就诊ID，就诊ID不支持则一样，保险流程不区分渠道。
                        models.idType = "90";
                    }
                    
                    // insuCode, caty, medType and psnSetlway are constants in code, the same for
                    // every header row.
                    models.insuCode = "371399";          //保险注册号
                    models.iptOtpNo= dt_feeList.Rows[i]["iptOtpNo"].ToString();          //门诊号  就是病人的编号  gh2101和ghxh是一个
                    models.atddrNo = dt_feeList.Rows[i]["atddrNo"].ToString();            //就诊医师编码
                    models.drName = dt_feeList.Rows[i]["drName"].ToString();              //医师姓名
                    models.deptCode = dt_feeList.Rows[i]["deptCode"].ToString();          //就诊科室编码
                    models.deptName = dt_feeList.Rows[i]["deptName"].ToString();          //就诊科室名称
                    models.caty = "D99";               //医疗类别  写死

                    // Treats the row's mdtrtId as a ghxh and looks it up in YY_GH2201 through
                    // DbHelperSQL.Query rather than QueryHIS. Example: a row mdtrtId 'A1' with a
                    // YY_GH2201 row of ghxh 'A1' and mdtrt_id 'M9' gives models.mdtrtId 'M9'; with
                    // no match, 'A1' passes through unchanged.
                    string sql_mdtrt_id = "select * from  YY_GH2201 where ghxh='" + dt_feeList.Rows[i]["mdtrtId"].ToString().Replace("'", "''") + "'";
                    DataTable dt_mdtrt_id = DbHelperSQL.Query(sql_mdtrt_id).Tables[0];
                    if (dt_mdtrt_id.Rows.Count > 0)
                    {
                        models.mdtrtId = dt_mdtrt_id.Rows[0]["mdtrt_id"].ToString();       //就诊ID  YY_GH2201 的ghxh（在yy_gh2101的ghxh字段中）和mdtrt_id对应关系   调01居民就诊登记的时候就把医院的ghxh和保险中心医保就诊Id yy_MENZJZDJXX的mdtrt_id对应起来了
                    }
                    else
                    {
                        models.mdtrtId = dt_feeList.Rows[i]["mdtrtId"].ToString();       //就诊ID  YY_GH2201 的ghxh（在yy_gh2101的ghxh字段中）和mdtrt_id对应关系   全国医保平台关键字段
                    }
                    models.medType = "140104" ;            //职工普通门诊
                    models.feeType = dt_feeList.Rows[i]["feeType"].ToString();            //费用类型   是初诊和复诊的  选填
                    models.medfeeSumamt = dt_feeList.Rows[i]["medfeeSumamt"].ToString();  //医疗费总额  明细收费的总金额
                    models.acctUsedFlag = dt_feeList.Rows[i]["acctUsedFlag"].ToString();  //账户使用标志
                    models.mainCondDscr = dt_feeList.Rows[i]["mainCondDscr"].ToString();  //主要病情描述

                    // Looks up the chronic-disease filing by the person number found above. When a
                    // record exists, the opsp_dise_code and opsp_dise_name of its first row
                    // replace the procedure's diseCodg and diseName.
                    string sql_dise_code = " select * from  YB_GZXYB_CXRYMTBBAXX   where psn_no='" + dt_sfz.Rows[0]["psn_no"].ToString().Replace("'", "''") +"'";
                    DataTable dt_dise_code = DbHelperSQL.QueryHIS(sql_dise_code, 3, "HIS").Tables[0];
                    if (dt_dise_code.Rows.Count > 0)
                    {
                        models.diseCodg = dt_dise_code.Rows[0]["opsp_dise_code"].ToString();   //门诊慢病病种编号
                        models.diseName = dt_dise_code.Rows[0]["opsp_dise_name"].ToString();   //门诊慢病病种名称

                    }
                    else
                    {
                        // Fallback when the person has no chronic-disease record; the procedure's
                        // own code and name are sent as returned.
                        models.diseCodg = dt_feeList.Rows[i]["diseCodg"].ToString();    //门诊慢病病种编码、两种一样如果病种查不到就传87877的疑似新冠的病种编码
                        models.diseName = dt_feeList.Rows[i]["diseName"].ToString();   //门诊慢病病种名称
                    }
                    

                    models.psnSetlway = "01";          //个人结算方式  写死正常
                    models.chrgBchno = dt_feeList.Rows[i]["chrgBchno"].ToString();
                    models.pubHospRfomFlag = dt_feeList.Rows[i]["pubHospRfomFlag"].ToString();       //公立医院改革标志：0否,1是
                    models.invono = dt_feeList.Rows[i]["invono"].ToString();                //发票号
                    models.endtime = dt_feeList.Rows[i]["endtime"].ToString();        //结算返回信息表的系统处理时间。按照format(yyyy-MM-dd HH:mm:ss)格式化处理
                    models.fulamtOwnpayAmt = dt_feeList.Rows[i]["fulamtOwnpayAmt"].ToString(); //全自费金额
                    models.overlmtSelfpay = dt_feeList.Rows[i]["overlmtSelfpay"].ToString(); //超限价自费费用金额
                    models.preselfpayAmt = dt_feeList.Rows[i]["preselfpayAmt"].ToString();  //先行自付金额
                    models.inscpScpAmt = dt_feeList.Rows[i]["inscpScpAmt"].ToString();    //符合政策范围金额
                    models.oprnOprtCode = dt_feeList.Rows[i]["oprnOprtCode"].ToString(); //手术操作代码   null
                    models.oprnOprtName = dt_feeList.Rows[i]["oprnOprtName"].ToString(); //手术操作名称   null
                    models.fpscNo = dt_feeList.Rows[i]["fpscNo"].ToString();            //计划生育证明编号   null
                    models.latechbFlag = dt_feeList.Rows[i]["latechbFlag"].ToString();  //晚进入评估组标志   null
                    models.gesoVal = dt_feeList.Rows[i]["gesoVal"].ToString();          //怀孕周数
                    models.fetts = dt_feeList.Rows[i]["fetts"].ToString();              //孕产次
                    models.fetusCnt = dt_feeList.Rows[i]["fetusCnt"].ToString();        //胎儿数
                    models.pretFlag = dt_feeList.Rows[i]["pretFlag"].ToString();        //早产标志
                    models.birctrlType = dt_feeList.Rows[i]["birctrlType"].ToString(); //计划生育手术类别
                    models.birctrlMatnDate = dt_feeList.Rows[i]["birctrlMatnDate"].ToString(); //计划生育手术或生育日期
                    models.copFlag = dt_feeList.Rows[i]["copFlag"].ToString();          //医师多处方标志  7015多处方执行业务逻辑校验后提示	1
                    models.dscgDeptCodg = dt_feeList.Rows[i]["dscgDeptCodg"].ToString();            //出院科室编号   null
                    models.dscgDeptName = dt_feeList.Rows[i]["dscgDeptName"].ToString();            //出院科室名称   null
                    models.dscgDed = dt_feeList.Rows[i]["dscgDed"].ToString();              //出院日期  null
                    models.dscgWay = dt_feeList.Rows[i]["dscgWay"].ToString();         //出院转归  null
                    models.dieDate = dt_feeList.Rows[i]["dieDate"].ToString();     //死亡日期  null
                    models.matnType = dt_feeList.Rows[i]["matnType"].ToString();       // 生育类别  null
                    models.expContent = dt_feeList.Rows[i]["expContent"].ToString();         //其他事项简述
                    models.midSetlFlag = dt_feeList.Rows[i]["midSetlFlag"].ToString();        //住院中途结算标志  0 否

                    #region 诊断信息列表
                    // T_DJFCF1 is not filtered by header row, so with several header rows each one
                    // carries the same diagnoses. With no diagnosis rows, diseinfoList is left
                    // unassigned rather than set to an empty list.
                    if (dt_feeList_1.Rows.Count > 0)
                    {
                        // A new list on each pass keeps the header objects from sharing one list
                        // instance.
                        list_diseinfoList = new List<diseinfoList>();
                        for (int j = 0; j < dt_feeList_1.Rows.Count; j++)
                        {
                            diseinfoList models_diseinfoList = new diseinfoList();
                            // diagType is copied as returned and no code remapping happens here,
                            // so any conversion the existing note asks for has to be present in
                            // the procedure's output.
                            models_diseinfoList.diagType = dt_feeList_1.Rows[j]["diagType"].ToString();  //诊断类别   线下传的医院诊断类别:1门诊诊断2出院诊断  但是我们要传2门诊诊断3出院诊断
                            models_diseinfoList.diagSrtNo = dt_feeList_1.Rows[j]["diagSrtNo"].ToString();  //诊断排序号
                            models_diseinfoList.diagCode = dt_feeList_1.Rows[j]["diagCode"].ToString();     //诊断代码   非必填
                            models_diseinfoList.diagName = dt_feeList_1.Rows[j]["diagName"].ToString();    //诊断名称
                            models_diseinfoList.diagDept = dt_feeList_1.Rows[j]["diagDept"].ToString();    //诊断科室   传就诊科室编码
                            models_diseinfoList.diseDorNo = dt_feeList_1.Rows[j]["diseDorNo"].ToString();    //诊断医生编码 传开单医师编码
                            models_diseinfoList.diseDorName = dt_feeList_1.Rows[j]["diseDorName"].ToString();    //诊断医生姓名 传开单医生姓名
                            models_diseinfoList.diagTime = dt_feeList_1.Rows[j]["diagTime"].ToString();         //诊断时间
                            models_diseinfoList.valiFlag = dt_feeList_1.Rows[j]["valiFlag"].ToString();          //有效标志

                            list_diseinfoList.Add(models_diseinfoList);
                        }
                        models.diseinfoList = list_diseinfoList;
                    }
                    #endregion

                    #region 处方明细列表
                    // As with the diagnoses, every row of T_DJFCF2 is attached to each header row,
                    // with a fresh list per pass.
                    if (dt_feeList_2.Rows.Count > 0)
                    {
                        list_feedetailList = new List<feedetailList>();
                        for (int j = 0; j < dt_feeList_2.Rows.Count; j++)
                        {
                            feedetailList models_feedetailList = new feedetailList();
                            models_feedetailList.acordDeptCodg = dt_feeList_2.Rows[j]["acordDeptCodg"].ToString(); //对应科室   写死和就诊科室一样
                            models_feedetailList.feedetlSn = dt_feeList_2.Rows[j]["feedetlSn"].ToString();            //明细流水号
                            // Repeats the header's YY_GH2201 lookup for every detail row, so each
                            // detail's mdtrtId follows the same rule and equals models.mdtrtId.
                            string sql_mdtrt_id_1 = "select * from  YY_GH2201 where ghxh='" + dt_feeList.Rows[i]["mdtrtId"].ToString().Replace("'", "''") + "'";
                            DataTable dt_mdtrt_id_1 = DbHelperSQL.Query(sql_mdtrt_id_1).Tables[0];
                            if (dt_mdtrt_id_1.Rows.Count > 0)
                            {
                                models_feedetailList.mdtrtId = dt_mdtrt_id_1.Rows[0]["mdtrt_id"].ToString();       //就诊ID  YY_GH2201 的ghxh（在yy_gh2101的ghxh字段中）和mdtrt_id对应关系   调01居民就诊登记的时候就把医院的ghxh和保险中心医保就诊Id yy_MENZJZDJXX的mdtrt_id对应起来了
                            }
                            else
                            {
                                models_feedetailList.mdtrtId = dt_feeList.Rows[i]["mdtrtId"].ToString();       //就诊ID  YY_GH2201 的ghxh（在yy_gh2101的ghxh字段中）和mdtrt_id对应关系   全国医保平台关键字段
                            }                              
                            // psnNo comes from the person lookup, not from T_DJFCF2, so all
                            // details share the header's person number.
                            models_feedetailList.psnNo = dt_sfz.Rows[0]["psn_no"].ToString();                        //服务对象编码   同上
                            models_feedetailList.chrgBchno = dt_feeList_2.Rows[j]["chrgBchno"].ToString();           //收费批次号
                            // Both branches yield the value already stored in models.diseCodg, so
                            // every detail carries the header's disease code.
                            models_feedetailList.diseCodg = dt_dise_code.Rows.Count > 0 ? dt_dise_code.Rows[0]["opsp_dise_code"].ToString() : models.diseCodg;     //门诊慢病病种编码、两种一样
                            models_feedetailList.rxno = dt_feeList_2.Rows[j]["rxno"].ToString();                   //处方号
                            models_feedetailList.rxCircFlag = dt_feeList_2.Rows[j]["rxCircFlag"].ToString();         //处方外购标志
                            models_feedetailList.feeOcurTime = dt_feeList_2.Rows[j]["feeOcurTime"].ToString();       //费用发生时间
                            models_feedetailList.medListCodg = dt_feeList_2.Rows[j]["medListCodg"].ToString();        //医疗目录编码
                            models_feedetailList.medinsListCodg = dt_feeList_2.Rows[j]["medinsListCodg"].ToString();         //医药机构目录编号
                            models_feedetailList.detItemFeeSumamt = dt_feeList_2.Rows[j]["detItemFeeSumamt"].ToString(); //明细项目费用总额
                            models_feedetailList.cnt = dt_feeList_2.Rows[j]["cnt"].ToString();                        //数量
                            models_feedetailList.pric = dt_feeList_2.Rows[j]["pric"].ToString();                       //单价
                            models_feedetailList.sinDosDscr = dt_feeList_2.Rows[j]["sinDosDscr"].ToString();            //单次剂量描述
                            models_feedetailList.usedFrquDscr = dt_feeList_2.Rows[j]["usedFrquDscr"].ToString();         //使用频次描述   qd
                            models_feedetailList.prdDays = dt_feeList_2.Rows[j]["prdDays"].ToString();                //周期天数
                            models_feedetailList.medcWayDscr = dt_feeList_2.Rows[j]["medcWayDscr"].ToString();         //用药途径描述
                            models_feedetailList.bilgDeptCodg = dt_feeList_2.Rows[j]["bilgDeptCodg"].ToString();        //开单科室编号
                            models_feedetailList.bilgDeptName = dt_feeList_2.Rows[j]["bilgDeptName"].ToString();          //开单科室名称
                            models_feedetailList.bilgDrCodg = dt_feeList_2.Rows[j]["bilgDrCodg"].ToString();          //开单医生编码
                            models_feedetailList.bilgDrName = dt_feeList_2.Rows[j]["bilgDrName"].ToString();          //开单医生姓名
                            models_feedetailList.acordDeptCodg = dt_feeList_2.Rows[j]["acordDeptCodg"].ToString();     //对应科室编码    写死同开单科室编码
                            models_feedetailList.acordDeptName = dt_feeList_2.Rows[j]["acordDeptName"].ToString();     //对应科室名称    写死同开单科室名称
                            models_feedetailList.ordersDrCode = dt_feeList_2.Rows[j]["ordersDrCode"].ToString();          //开嘱医师编码
                            models_feedetailList.ordersDrName = dt_feeList_2.Rows[j]["ordersDrName"].ToString();          //开嘱医师姓名   
                            models_feedetailList.hospApprFlag = dt_feeList_2.Rows[j]["hospApprFlag"].ToString();       //医院审批标志
                            models_feedetailList.tcmdrugUsedWay = dt_feeList_2.Rows[j]["tcmdrugUsedWay"].ToString();   //中药使用方式      
                            models_feedetailList.etipFlag = dt_feeList_2.Rows[j]["etipFlag"].ToString();                // 外部医疗机构制剂标志
                            models_feedetailList.etipHospCode = dt_feeList_2.Rows[j]["etipHospCode"].ToString();        //外部医疗机构制剂编号
                            models_feedetailList.dscgTkdrugFlag = dt_feeList_2.Rows[j]["dscgTkdrugFlag"].ToString();    //出院带药标志    否 0
                            models_feedetailList.matnFeeFlag = dt_feeList_2.Rows[j]["matnFeeFlag"].ToString();             //生育费用标志   否 0
                            models_feedetailList.initFeedetlSn = dt_feeList_2.Rows[j]["initFeedetlSn"].ToString();       //初始费用明细流水号   null
                            models_feedetailList.drordNo = dt_feeList_2.Rows[j]["drordNo"].ToString();                   //医嘱号   null
                            // Same constant medType as the header.
                            models_feedetailList.medType = "140104";
                            models_feedetailList.memo = dt_feeList_2.Rows[j]["memo"].ToString();           //备注   null
                            models_feedetailList.expContent = dt_feeList_2.Rows[j]["expContent"].ToString();                 //其他      null
                            models_feedetailList.medListName = dt_feeList_2.Rows[j]["medListName"].ToString();             //医疗目录名称
                            models_feedetailList.medListSpc = dt_feeList_2.Rows[j]["medListSpc"].ToString();             //医疗目录规格
                            models_feedetailList.combNo = dt_feeList_2.Rows[j]["combNo"].ToString();                       //组套编号    null

                            list_feedetailList.Add(models_feedetailList);
                        }
                        models.feedetailList = list_feedetailList;
                    }
                    #endregion

                    // These admission fields are set after the nested lists; the order has no
                    // effect because the object is serialized only after the loop.
                    models.admDiagDscr = dt_feeList.Rows[i]["admDiagDscr"].ToString(); //入院诊断描述        相同诊断值
                    models.admDeptCodg = dt_feeList.Rows[i]["admDeptCodg"].ToString();             //入院科室编码    挂号收费表的挂号科室
                    models.admDeptName = dt_feeList.Rows[i]["admDeptName"].ToString();                //入院科室名称
                    models.admBed = dt_feeList.Rows[i]["admBed"].ToString();                      //入院病床号
                    models.uldLatlnt = "0,0";        //经纬度                     
                    // Carries the raw stored type ('01', '02' or '03'), while idType above holds
                    // the mapped code.
                    models.mdtrtCertType = dt_sfz.Rows[0]["mdtrt_cert_type"].ToString();    //就诊凭证类型           
                   

                    list_feeList.Add(models);
                }
                // data is the feeList from the last header row; with a single header row that is
                // the complete result.
                return JsonConvert.SerializeObject(new
                {
                    status = 0,
                    message = "成功",
                    success = "success",
                    data = models,
                });
            }
            else
            {
                return JsonConvert.SerializeObject(new
                {
                    status = -2,
                    message = "没有查询到处方明细信息",
                    success = "fail",
                });
            }
           
        }



    }
}
