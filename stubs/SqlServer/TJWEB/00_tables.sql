-- Stand-in for the hospital's report-publishing database (catalog TJWEB) on this machine: published physical-examination reports.
create table TJ_BGFB (ID int identity(1,1) primary key, TJXH int, FileName varchar(200), FBRQ datetime)
