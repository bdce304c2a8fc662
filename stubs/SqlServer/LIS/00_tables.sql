-- Stand-in for the hospital's laboratory database (catalog LIS) on this machine: the tables the site reads.
create table Lis_List (ApplyNo int primary key, ReceiveTime datetime, PatName varchar(32), BedNo varchar(10), RegisterName varchar(32), ToDocName varchar(32),
  VerifierName varchar(32), WardOrReg int, CureNo varchar(20), HospNo varchar(20), CardNo varchar(20), InstID varchar(10), Status int)
create table Lis_Result (ApplyNo int, ItemCode varchar(20), RESULT varchar(50), UNIT varchar(20), HIGHLOWFLAG varchar(2), REFERENCERANGE varchar(100))
create table Lis_Instrument (InstID varchar(10) primary key, ExamCode varchar(10))
create table Lis_ExamClass (ExamCode varchar(10) primary key, ExamName varchar(50))
create table Lis_item (ItemCode varchar(20) primary key, ItemName varchar(50))
