-- Stand-in for the hospital's laboratory database (catalog LIS) on this machine: dictionary rows; add report rows per job in further numbered files.
insert into Lis_ExamClass values ('01', '血常规'), ('02', '生化')
insert into Lis_Instrument values ('I01', '01'), ('I02', '02')
