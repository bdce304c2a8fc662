-- Stand-in for the hospital's HIS database (catalog THIS4_HIS): sample rows of the refund pages.
--   patid 1002 李四 (syxh 1, ZY0001): a WeChat deposit of 300.00 yesterday, czyh 55555, memo2 = the site's YY_JZKCZ row 9202 (SelraDex/92_sample_refunds.sql)
insert into ZYB_BRYJK (fpjxh, fph, syxh, czyh, czym, lrrq, jje, dje, yje, zffs, czlb, jsxh, jlzt, jszt, memo, memo2) values
 ('0', 0, 1, '55555', '微信住院', convert(char(8), dateadd(day, -1, getdate()), 112) + '16:00:00', 300.00, 0, 1800.00, '1', 0, 1, 0, 0, '微信收金额', '9202')
