-- 医生号源设置：YY_YSPBB 的每一行带上医生名（ysmc）与班次名（bcmc）。
-- 后台按 PIVOT(MAX(hys) FOR bcmc IN ([班次名]…)) 把班次转成列，页面从第 5 列起读班次，所以列序为 ksid, riqi, ysid, ysmc, bcmc, hys。
CREATE VIEW V_YSHYSZ AS
SELECT a.ksid, a.riqi, a.ysid, p.zjname AS ysmc, b.BANCINAME AS bcmc, a.hys
FROM YY_YSPBB a
INNER JOIN YY_Person p ON p.id = a.ysid
INNER JOIN YY_BANCI b ON b.BANCIID = a.bcmc;
