-- Stand-in for the hospital's imaging database (catalog RIS) on this machine: dictionary rows; add report rows per job in further numbered files.
insert into instrument values ('R01', '彩超', 'ris_cs'), ('R02', 'DR', 'ris_fs')
