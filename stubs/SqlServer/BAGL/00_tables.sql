-- Stand-in for the hospital's medical-record database (catalog BAGL) on this machine: the table the site reads.
create table BA_SYJBK (zyhm varchar(20), jlzt int, hzxm varchar(32), cyrq varchar(16))
