-- Stand-in for the hospital's SMS database (catalog DX) on this machine: the verification-code message table.
create table T_DX_SSCONTENT (id int identity(1,1) primary key, lxdh varchar(20), dxtype varchar(4), dxcontent varchar(500), createtime varchar(30), fssj datetime, fsbz varchar(4))
