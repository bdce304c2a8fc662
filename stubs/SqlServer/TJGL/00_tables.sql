-- Stand-in for the hospital's physical-examination database (catalog TJGL) on this machine: the tables the site reads.
create table EXAM_BRXXK (TJPATID varchar(20) primary key, CARDNO varchar(20), NAME varchar(32), SEX varchar(4), SFZH varchar(20), LXDH varchar(20))
create table EXAM_TJRYK (XH int primary key, TJPATID varchar(20), TJRQ datetime, TJLB varchar(32), TJTC varchar(64), ZT varchar(10))
