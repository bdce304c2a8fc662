-- Stand-in for the report-publishing database (catalog TJWEB) on this machine: the report of examination XH 1 of 张三 (card 10000001, TJGL).
insert into TJ_BGFB (TJXH, FileName, FBRQ) values (1, 'TJ0001_20250610.pdf', '2025-06-12 16:00:00')
