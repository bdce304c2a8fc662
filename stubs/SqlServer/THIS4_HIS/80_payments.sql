-- Stand-in for the hospital's HIS database (catalog THIS4_HIS): sample rows of the payment pages (card top-up, inpatient deposit, refund).
--   patid 1003 王五: an earlier stay, syxh 2, 住院号 ZY0002, discharged (brzt 3): the deposit page refuses it as no longer in hospital
declare @d9 char(8)
select @d9 = convert(char(8), dateadd(day, -30, getdate()), 112)
insert into ZY_BRSYK (syxh, patid, blh, hzxm, brzt, ryrq, rqrq, cqrq, bqdm, ysdm, ksdm) values (2, 1003, 'ZY0002', '王五', 3, @d9 + '08:30:00', @d9 + '09:00:00', @d9 + '17:00:00', '02', 'D003', '0102')
