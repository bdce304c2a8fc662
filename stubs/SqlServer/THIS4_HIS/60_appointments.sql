-- Stand-in for the hospital's HIS database (catalog THIS4_HIS) on this machine: the numbers kept for booking in WeChat (hxlx '6').
-- Each schedule of 50_sample.sql gets three afternoon numbers 6-8 beside its window numbers 1-5 (hxlx '0'); YSDetail offers them.
insert into GH_YY_PBZBMX_HX (pbmxid, ghhx, jlzt, kssj, jssj, sjd, hxlx)
select pbmxid, 6, 0, '14:00', '14:30', '下午', '6' from GH_YY_PBZBMX
union all select pbmxid, 7, 0, '14:30', '15:00', '下午', '6' from GH_YY_PBZBMX
union all select pbmxid, 8, 0, '15:00', '15:30', '下午', '6' from GH_YY_PBZBMX
