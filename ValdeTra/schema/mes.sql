-- ValdeTra: the tables of the MES database (GVar.Db_Mes) that it reads and writes (MySQL / MariaDB).
-- A lot (make_lot_m) with mj_sync_flag = 1 is collected; ValdeTra sets it to 2 once copied.
-- Load: mysql -u USER -p DBNAME < mes.sql

-- 생산 로트 (작업지시)
CREATE TABLE make_lot_m (
  lidx         INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  seq          INT NOT NULL DEFAULT 0,
  dealdate     DATE NOT NULL,
  mft_name     VARCHAR(100),
  ccode        INT NULL,
  ccode_name   VARCHAR(100),
  ord_no       VARCHAR(50),
  line_name    VARCHAR(100),
  dlvdate      DATE NULL,
  remarks      VARCHAR(255),
  mj_sync_flag INT NOT NULL DEFAULT 0
);

-- 로트별 생산 제품
CREATE TABLE make_lot_d (
  ldidx         INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  lidx          INT NOT NULL,
  lot_code      VARCHAR(50),
  pcode         INT NOT NULL,
  pname         VARCHAR(100),
  bomtype_seq   INT NOT NULL DEFAULT 0,
  make_dt_s     DATETIME NULL,
  make_dt_e     DATETIME NULL,
  real_make_qty DOUBLE NOT NULL DEFAULT 0
);

-- 로트별 투입 원료 (bom_ccode = 원료 제품코드)
CREATE TABLE make_bom_d (
  bidx         INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ldidx        INT NOT NULL,
  bom_ccode    INT NOT NULL,
  bom_qty      DOUBLE NOT NULL DEFAULT 0,
  real_bom_qty DOUBLE NOT NULL DEFAULT 0,
  bom_lotcode  VARCHAR(50)
);
