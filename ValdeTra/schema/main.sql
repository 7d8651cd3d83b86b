-- ValdeTra: the tables of the main database (GVar.Db) that its code reads and writes, with the
-- columns it uses (MySQL / MariaDB). J3Main's own tables of these names hold more columns.
-- Load: mysql -u USER -p DBNAME < main.sql

-- 옵션 (MES자동수집시간/기간/강제종료/생산동기화여부, addon_*)
CREATE TABLE options (
  optname  VARCHAR(100) NOT NULL PRIMARY KEY,
  optvalue VARCHAR(255)
);

-- 제품
CREATE TABLE product_m (
  code        INT NOT NULL PRIMARY KEY,
  code1       VARCHAR(50),
  code2       VARCHAR(50),
  name        VARCHAR(100),
  norm        VARCHAR(100),
  packqty     INT NOT NULL DEFAULT 0,
  bowlpackqty INT NOT NULL DEFAULT 0,
  ptype       INT NOT NULL DEFAULT 0,
  set_yn      TINYINT NOT NULL DEFAULT 0,
  mj_lot_yn   TINYINT NOT NULL DEFAULT 0
);

-- 제품 사업장별 가격
CREATE TABLE product_d (
  pcode     INT NOT NULL,
  ocode     INT NOT NULL,
  buyprice  DOUBLE NOT NULL DEFAULT 0,
  saleprice DOUBLE NOT NULL DEFAULT 0,
  baseprice DOUBLE NOT NULL DEFAULT 0,
  makeprice DOUBLE NOT NULL DEFAULT 0,
  PRIMARY KEY (pcode, ocode)
);

-- 거래처
CREATE TABLE customers (
  code         INT NOT NULL PRIMARY KEY,
  cur_arrear   DOUBLE NOT NULL DEFAULT 0,
  cur_recvbl   DOUBLE NOT NULL DEFAULT 0,
  cur_pt       DOUBLE NOT NULL DEFAULT 0,
  data_updated DATETIME NULL DEFAULT NULL ON UPDATE CURRENT_TIMESTAMP
);

-- BOM (정 / 역)
CREATE TABLE bomlist (
  bomtype INT NOT NULL,
  pcode   INT NOT NULL,
  pscode  INT NOT NULL,
  seq     INT NOT NULL DEFAULT 0,
  qty     DOUBLE NOT NULL DEFAULT 0,
  PRIMARY KEY (bomtype, pcode, pscode, seq)
);
CREATE TABLE bomlist_yeo LIKE bomlist;

-- 제조 등록 (마스터 / 상세)
CREATE TABLE makelist_m (
  midx          INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  dealdate      DATETIME,
  ocode         INT NOT NULL DEFAULT 0,
  scode         INT NOT NULL DEFAULT 0,
  rcode         INT NOT NULL DEFAULT 0,
  rccode        INT NOT NULL DEFAULT 0,
  ccode         INT NULL,
  pcode         INT NOT NULL DEFAULT 0,
  line_code     INT NOT NULL DEFAULT 0,
  qty_box       DOUBLE NOT NULL DEFAULT 0,
  qty_bowl      DOUBLE NOT NULL DEFAULT 0,
  qty_ea        DOUBLE NOT NULL DEFAULT 0,
  qty           DOUBLE NOT NULL DEFAULT 0,
  pcucost       DOUBLE NOT NULL DEFAULT 0,
  pccost        DOUBLE NOT NULL DEFAULT 0,
  badqty        DOUBLE NOT NULL DEFAULT 0,
  recyleqty     DOUBLE NOT NULL DEFAULT 0,
  price         DOUBLE NOT NULL DEFAULT 0,
  remarks       VARCHAR(255),
  maketype      INT NOT NULL DEFAULT 0,
  makeord_midx  INT NOT NULL DEFAULT 0,
  makeord_seq   INT NOT NULL DEFAULT 0,
  makemode      INT NOT NULL DEFAULT 0,
  ord_ccode     INT NULL,
  bomtype       INT NOT NULL DEFAULT 0,
  bomtype_seq   INT NOT NULL DEFAULT 0,
  lot_code      VARCHAR(50),
  mj_lot_midx   INT NULL,
  mes_lot_code  VARCHAR(50),
  mes_mft_name  VARCHAR(100),
  mes_line_name VARCHAR(100),
  data_created  DATETIME,
  data_creator  INT NOT NULL DEFAULT 0,
  data_updated  DATETIME,
  data_updater  INT NOT NULL DEFAULT 0
);

CREATE TABLE makelist_d (
  midx         INT NOT NULL,
  seq          INT NOT NULL,
  pcode        INT NOT NULL DEFAULT 0,
  ocode        INT NOT NULL DEFAULT 0,
  scode        INT NOT NULL DEFAULT 0,
  rcode        INT NOT NULL DEFAULT 0,
  rccode       INT NOT NULL DEFAULT 0,
  unitqty      DOUBLE NOT NULL DEFAULT 0,
  qty          DOUBLE NOT NULL DEFAULT 0,
  badqty       DOUBLE NOT NULL DEFAULT 0,
  recyleqty    DOUBLE NOT NULL DEFAULT 0,
  price        DOUBLE NOT NULL DEFAULT 0,
  data_created DATETIME,
  data_creator INT NOT NULL DEFAULT 0,
  data_updated DATETIME,
  data_updater INT NOT NULL DEFAULT 0,
  PRIMARY KEY (midx, seq)
);

-- 작업지시 상세 (생산수량)
CREATE TABLE makeord_d (
  midx    INT NOT NULL,
  seq     INT NOT NULL,
  makeqty DOUBLE NOT NULL DEFAULT 0,
  PRIMARY KEY (midx, seq)
);

-- MES 로트(lidx)와 제조 등록(midx)의 연결
CREATE TABLE mes_make_link (
  midx INT NOT NULL PRIMARY KEY,
  lidx INT NOT NULL
);

-- 현재고
CREATE TABLE stock_current (
  pcode  INT NOT NULL,
  ocode  INT NOT NULL,
  scode  INT NOT NULL,
  rcode  INT NOT NULL DEFAULT 0,
  rccode INT NOT NULL DEFAULT 0,
  qty    DOUBLE NOT NULL DEFAULT 0,
  PRIMARY KEY (pcode, ocode, scode, rcode, rccode)
);

-- 결산 수정 목록
CREATE TABLE repairlist (
  code         INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  key_code     VARCHAR(30) NOT NULL,
  repair_type  INT NOT NULL,
  repair_state INT NOT NULL DEFAULT 0,
  cale_date    VARCHAR(10),
  data_created DATETIME
);

-- 로트번호별 재고 (in_type 1 구매, 2 재고이동, 4 반품, 5 제조 ...)
CREATE TABLE mj_lot_stock (
  midx          INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  dealdate      DATETIME,
  ocode         INT NOT NULL DEFAULT 0,
  pcode         INT NOT NULL DEFAULT 0,
  scode         INT NOT NULL DEFAULT 0,
  rcode         INT NOT NULL DEFAULT 0,
  rccode        INT NOT NULL DEFAULT 0,
  lot_code      VARCHAR(50),
  f_qty         DOUBLE NOT NULL DEFAULT 0,
  c_qty         DOUBLE NOT NULL DEFAULT 0,
  in_type       INT NOT NULL DEFAULT 0,
  link_key_mast VARCHAR(30),
  link_key_det  VARCHAR(30)
);

-- 로트번호 출고 내역 (제조 원료 / 판매 / 재고이동)
CREATE TABLE makelist_d_mj_lot (
  midx         INT NOT NULL,
  seq          INT NOT NULL,
  pcode        INT NOT NULL DEFAULT 0,
  lot_code_seq INT NOT NULL,
  lot_code     VARCHAR(50),
  qty          DOUBLE NOT NULL DEFAULT 0,
  mj_lot_midx  INT NULL,
  data_created DATETIME,
  PRIMARY KEY (midx, seq, lot_code_seq)
);
CREATE TABLE sale_d_mj_lot LIKE makelist_d_mj_lot;

CREATE TABLE stock_move_mj_lot (
  midx         VARCHAR(30) NOT NULL,
  pcode        INT NOT NULL DEFAULT 0,
  lot_code_seq INT NOT NULL,
  lot_code     VARCHAR(50),
  qty          DOUBLE NOT NULL DEFAULT 0,
  mj_lot_midx  INT NULL,
  data_created DATETIME,
  PRIMARY KEY (midx, lot_code_seq)
);

-- 로트 재고 연결 (구매 / 판매 상세, 재고이동)
CREATE TABLE buy_d (
  midx        INT NOT NULL,
  seq         INT NOT NULL,
  mj_lot_midx INT NULL,
  PRIMARY KEY (midx, seq)
);
CREATE TABLE sale_d LIKE buy_d;

CREATE TABLE stock_move (
  nidx        VARCHAR(30) NOT NULL PRIMARY KEY,
  mj_lot_midx INT NULL
);
