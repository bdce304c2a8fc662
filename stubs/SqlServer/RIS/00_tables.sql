-- Stand-in for the hospital's imaging database (catalog RIS) on this machine: the tables the site reads.
create table ris_list (ApplyNo int primary key, ApplyTime datetime, PatName varchar(32), BedNo varchar(10), ApplyDoctorName varchar(32), ReportDoctorName varchar(32),
  VerifyDoctorName varchar(32), ReportID varchar(10), Status int, HospNo varchar(20), CardNo varchar(20))
create table instrument (InstID varchar(10) primary key, InstName varchar(50), SubSysCode varchar(20))
create table RIS_Result (ApplyNo int, ItemCode varchar(20), ItemResult text)
