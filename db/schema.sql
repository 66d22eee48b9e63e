-- NavDesk database schema (MariaDB 10.11).
--
-- Written from the SQL in the repositories of the build (MelbeFen): the
-- tables and columns that those queries name, with the keys that their
-- ON DUPLICATE KEY UPDATE / log-then-upsert statements imply.
--
-- The server must run with lower_case_table_names=1 (db/setup.sh starts it so):
-- the queries name one table in several cases (COURIER_RECEIVE, Courier_Receive,
-- dispatch_Details, Route_head, VAN, ELROLIA.book_dispatch ...). All names here
-- are lower case.
--
-- Databases:
--   oms_leopards         the main (local) database; App.config's default database
--   oms_leopards_online  its online twin: real tables of the same shape, filled by
--                        the data sync of other branches
--   oms_courier, oms_main, oms_syvifen (+ _online)
--                        other versions' names for the same databases: views only
--   elrolia, elrolia_billing, elrolia_eshipment
--                        the few billing / booking tables that the packet receiving
--                        and start-up queries read (elrolia_db, leopards and
--                        elrolia_billing_download are not provided)
--
-- Conventions:
--   ids                  INT UNSIGNED; trans_id (gatepass id, 13 digits) BIGINT
--   weights              DECIMAL(12,3), in grams; amounts DECIMAL(12,2)
--   *_date DATE, *_time TIME, activity / created_date / open_date ... DATETIME
--   yes/no flags         TINYINT(1) (MySql.Data returns them as bool)
--   small codes/counters TINYINT / INT (returned as numbers: item_type, is_arrived)
--   lut                  BIGINT (milliseconds since 1970)
--   Key columns are NOT NULL; the other columns accept NULL and have a DEFAULT,
--   so the given INSERTs (which leave many columns out, or pass nulls from the
--   models) succeed in MariaDB's default strict sql_mode.
--   *_log tables are made with CREATE TABLE ... SELECT from their table, so they
--   have the same columns in the same order and no keys ("insert into x_log
--   select * from x").

SET NAMES utf8mb4;

CREATE DATABASE IF NOT EXISTS oms_leopards        CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci;
CREATE DATABASE IF NOT EXISTS oms_leopards_online CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci;
CREATE DATABASE IF NOT EXISTS oms_courier         CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci;
CREATE DATABASE IF NOT EXISTS oms_courier_online  CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci;
CREATE DATABASE IF NOT EXISTS oms_main            CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci;
CREATE DATABASE IF NOT EXISTS oms_main_online     CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci;
CREATE DATABASE IF NOT EXISTS oms_syvifen         CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci;
CREATE DATABASE IF NOT EXISTS oms_syvifen_online  CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci;
CREATE DATABASE IF NOT EXISTS elrolia             CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci;
CREATE DATABASE IF NOT EXISTS elrolia_billing     CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci;
CREATE DATABASE IF NOT EXISTS elrolia_eshipment   CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci;

-- =====================================================================
-- oms_leopards: master data
-- =====================================================================

-- A user's default_city_id doubles as its branch id, so a branch and its city
-- share the id. city_id_mbag points at the city whose barcode is the CN prefix.
CREATE TABLE IF NOT EXISTS oms_leopards.city (
  city_id          INT UNSIGNED NOT NULL,
  city_name        VARCHAR(100) NULL DEFAULT '',
  city_short_name  VARCHAR(10)  NULL DEFAULT '',
  city_id_mbag     INT UNSIGNED NULL DEFAULT 0,
  barcode          VARCHAR(5)   NULL DEFAULT '',
  zone             VARCHAR(50)  NULL DEFAULT '',
  province_id      INT UNSIGNED NULL DEFAULT 0,
  is_deleted       TINYINT(1)   NULL DEFAULT 0,
  lut              BIGINT       NULL DEFAULT 0,
  PRIMARY KEY (city_id),
  KEY ix_city_barcode (barcode)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS oms_leopards.branch (
  branch_id          INT UNSIGNED NOT NULL,
  branch_code        VARCHAR(10)  NULL DEFAULT '',
  branch_name        VARCHAR(100) NULL DEFAULT '',
  zone               VARCHAR(50)  NULL DEFAULT '',
  billing_branch_id  INT UNSIGNED NULL DEFAULT 0,
  is_deleted         TINYINT(1)   NULL DEFAULT 0,
  lut                BIGINT       NULL DEFAULT 0,
  PRIMARY KEY (branch_id)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS oms_leopards.province (
  province_id    INT UNSIGNED NOT NULL AUTO_INCREMENT,
  province_name  VARCHAR(100) NULL DEFAULT '',
  is_deleted     TINYINT(1)   NULL DEFAULT 0,
  PRIMARY KEY (province_id)
) ENGINE=InnoDB;

-- CityRepository.GetAllDepartments reads "department" with no database prefix,
-- that is from the connection's default database oms_leopards.
CREATE TABLE IF NOT EXISTS oms_leopards.department (
  dept_id    INT UNSIGNED NOT NULL AUTO_INCREMENT,
  dept_name  VARCHAR(100) NULL DEFAULT '',
  is_deleted TINYINT(1)   NULL DEFAULT 0,
  PRIMARY KEY (dept_id)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS oms_leopards.courier_type (
  cour_type_id  INT UNSIGNED NOT NULL AUTO_INCREMENT,
  cour_type     VARCHAR(50)  NULL DEFAULT '',
  is_deleted    TINYINT(1)   NULL DEFAULT 0,
  PRIMARY KEY (cour_type_id)
) ENGINE=InnoDB;

-- status: 'A' active, 'L' retired.
CREATE TABLE IF NOT EXISTS oms_leopards.courier (
  courier_id    INT UNSIGNED NOT NULL AUTO_INCREMENT,
  cour_code     VARCHAR(10)  NOT NULL DEFAULT '',
  cour_name     VARCHAR(100) NULL DEFAULT '',
  cour_address  VARCHAR(255) NULL DEFAULT '',
  mobile_1      VARCHAR(20)  NULL DEFAULT '',
  mobile_2      VARCHAR(20)  NULL DEFAULT '',
  emp_no        VARCHAR(20)  NULL DEFAULT '',
  cour_type_id  INT UNSIGNED NULL DEFAULT 0,
  branch_id     INT UNSIGNED NULL DEFAULT 0,
  status        VARCHAR(10)  NULL DEFAULT 'A',
  user_id       INT UNSIGNED NULL DEFAULT 0,
  is_deleted    TINYINT(1)   NULL DEFAULT 0,
  activity      DATETIME     NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
  lut           BIGINT       NULL DEFAULT 0,
  PRIMARY KEY (courier_id),
  KEY ix_courier_code (cour_code, branch_id)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS oms_leopards.`client` (
  clnt_id           INT UNSIGNED NOT NULL,
  clnt_name         VARCHAR(150) NULL DEFAULT '',
  city_id           INT UNSIGNED NULL DEFAULT 0,
  cell1             VARCHAR(20)  NULL DEFAULT '',
  cell2             VARCHAR(20)  NULL DEFAULT '',
  cell3             VARCHAR(20)  NULL DEFAULT '',
  clnt_status_code  VARCHAR(10)  NULL DEFAULT 'ACTIVE',
  PRIMARY KEY (clnt_id)
) ENGINE=InnoDB;

-- van_no is the van's number as text (the models carry it as a string).
CREATE TABLE IF NOT EXISTS oms_leopards.van (
  van_no        VARCHAR(20)  NOT NULL,
  van_name      VARCHAR(100) NULL DEFAULT '',
  reg_no        VARCHAR(30)  NULL DEFAULT '',
  van_model     VARCHAR(50)  NULL DEFAULT '',
  van_type      VARCHAR(50)  NULL DEFAULT '',
  vehical_type  VARCHAR(50)  NULL DEFAULT '',
  branch_id     INT UNSIGNED NULL DEFAULT 0,
  created_date  DATE         NULL DEFAULT NULL,
  user_id       INT UNSIGNED NULL DEFAULT 0,
  is_deleted    TINYINT(1)   NULL DEFAULT 0,
  lut           BIGINT       NULL DEFAULT 0,
  PRIMARY KEY (van_no)
) ENGINE=InnoDB;

-- route_id is given by RouteRepository.Add (max + 1), not auto-incremented.
CREATE TABLE IF NOT EXISTS oms_leopards.route_head (
  route_id         INT UNSIGNED NOT NULL,
  route_code       VARCHAR(50)  NULL DEFAULT '',
  route_desc       VARCHAR(150) NULL DEFAULT '',
  route_mode       VARCHAR(20)  NULL DEFAULT '',
  route_origin_id  INT UNSIGNED NULL DEFAULT 0,
  route_dest_id    INT UNSIGNED NULL DEFAULT 0,
  route_order      INT          NULL DEFAULT 0,
  route_state      VARCHAR(20)  NULL DEFAULT '',
  route_type       VARCHAR(20)  NULL DEFAULT '',
  user_id          INT UNSIGNED NULL DEFAULT 0,
  is_deleted       TINYINT(1)   NULL DEFAULT 0,
  lut              BIGINT       NULL DEFAULT 0,
  PRIMARY KEY (route_id)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS oms_leopards.route_details (
  route_details_id  INT UNSIGNED NOT NULL AUTO_INCREMENT,
  route_id          INT UNSIGNED NOT NULL,
  route_ord         INT          NULL DEFAULT 0,
  stop_over_loc_id  INT UNSIGNED NULL DEFAULT 0,
  stop_over_type    VARCHAR(20)  NULL DEFAULT '',
  PRIMARY KEY (route_details_id),
  KEY ix_route_details_route (route_id)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS oms_leopards.book_type (
  book_type_id  INT UNSIGNED NOT NULL,
  book_type     VARCHAR(20)  NULL DEFAULT '',
  book_type_desc VARCHAR(100) NULL DEFAULT '',
  is_deleted    TINYINT(1)   NULL DEFAULT 0,
  PRIMARY KEY (book_type_id)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS oms_leopards.product_series (
  product_series_id  INT UNSIGNED NOT NULL AUTO_INCREMENT,
  product            VARCHAR(50)  NULL DEFAULT '',
  series_prefix      VARCHAR(10)  NULL DEFAULT '',
  start_range        VARCHAR(20)  NULL DEFAULT '',
  end_range          VARCHAR(20)  NULL DEFAULT '',
  PRIMARY KEY (product_series_id)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS oms_leopards.special_instructions (
  instruction_id  INT UNSIGNED NOT NULL AUTO_INCREMENT,
  instruction     VARCHAR(150) NULL DEFAULT '',
  is_deleted      TINYINT(1)   NULL DEFAULT 0,
  PRIMARY KEY (instruction_id)
) ENGINE=InnoDB;

-- CommonRepository.GetDivisions reads oms_book_serial with no database prefix.
CREATE TABLE IF NOT EXISTS oms_leopards.oms_book_serial (
  book_serial_id  INT UNSIGNED NOT NULL AUTO_INCREMENT,
  division        VARCHAR(50)  NULL DEFAULT '',
  start_cn        VARCHAR(20)  NULL DEFAULT '',
  end_cn          VARCHAR(20)  NULL DEFAULT '',
  PRIMARY KEY (book_serial_id)
) ENGINE=InnoDB;

-- NavDesk's update check reads the row with id 1 (Ver_Link: version feed URL,
-- App_Link: zip package URL). No row is seeded; the README tells how to add one.
CREATE TABLE IF NOT EXISTS oms_leopards.app_update (
  id        INT UNSIGNED NOT NULL,
  ver_link  VARCHAR(255) NULL DEFAULT '',
  app_link  VARCHAR(255) NULL DEFAULT '',
  PRIMARY KEY (id)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS oms_leopards.fileinfo (
  file_id    INT UNSIGNED NOT NULL AUTO_INCREMENT,
  file_name  VARCHAR(255) NULL DEFAULT '',
  file_path  VARCHAR(255) NULL DEFAULT '',
  version    VARCHAR(20)  NULL DEFAULT '',
  activity   DATETIME     NULL DEFAULT CURRENT_TIMESTAMP,
  PRIMARY KEY (file_id)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS oms_leopards.cn_reference (
  cn_reference_id  INT UNSIGNED NOT NULL AUTO_INCREMENT,
  cn_number        VARCHAR(20)  NOT NULL DEFAULT '',
  cn_ref           VARCHAR(30)  NULL DEFAULT '',
  pcs              INT          NULL DEFAULT 0,
  weight           DECIMAL(12,3) NULL DEFAULT 0,
  branch_id        INT UNSIGNED NULL DEFAULT 0,
  user_id          INT UNSIGNED NULL DEFAULT 0,
  activity         DATETIME     NULL DEFAULT CURRENT_TIMESTAMP,
  PRIMARY KEY (cn_reference_id),
  KEY ix_cn_reference_cn (cn_number, branch_id)
) ENGINE=InnoDB;

-- =====================================================================
-- oms_leopards: users
-- =====================================================================

-- Login compares user_password = @pass as plain text.
CREATE TABLE IF NOT EXISTS oms_leopards.oms_users (
  user_id             INT UNSIGNED NOT NULL AUTO_INCREMENT,
  user_name           VARCHAR(50)  NOT NULL,
  user_password       VARCHAR(100) NULL DEFAULT '',
  user_email          VARCHAR(100) NULL DEFAULT '',
  user_employee_no    VARCHAR(20)  NULL DEFAULT '',
  user_type           VARCHAR(10)  NULL DEFAULT '',
  dept_id             INT UNSIGNED NULL DEFAULT 0,
  role_id             INT UNSIGNED NULL DEFAULT 0,
  default_city_id     INT UNSIGNED NULL DEFAULT 0,
  other_city_ids      VARCHAR(1000) NULL DEFAULT '',
  activation_code     VARCHAR(64)  NULL DEFAULT '',
  app_name            VARCHAR(50)  NULL DEFAULT '',
  app_id              VARCHAR(50)  NULL DEFAULT '',
  is_active           TINYINT(1)   NULL DEFAULT 1,
  inactive            TINYINT(1)   NULL DEFAULT 0,
  is_online           TINYINT(1)   NULL DEFAULT 0,
  is_login            TINYINT(1)   NULL DEFAULT 0,
  pass_reset_counter  INT          NULL DEFAULT 0,
  created_by          VARCHAR(50)  NULL DEFAULT '',
  created_date        DATETIME     NULL DEFAULT CURRENT_TIMESTAMP,
  modified_by         VARCHAR(50)  NULL DEFAULT '',
  modified_date       DATETIME     NULL DEFAULT NULL,
  lut                 BIGINT       NULL DEFAULT 0,
  PRIMARY KEY (user_id),
  UNIQUE KEY ux_oms_users_name (user_name)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS oms_leopards.roles (
  role_id    INT UNSIGNED NOT NULL AUTO_INCREMENT,
  role_name  VARCHAR(100) NULL DEFAULT '',
  app_id     INT UNSIGNED NULL DEFAULT 0,
  PRIMARY KEY (role_id)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS oms_leopards.app_types (
  app_id    INT UNSIGNED NOT NULL,
  app_name  VARCHAR(50)  NULL DEFAULT '',
  PRIMARY KEY (app_id)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS oms_leopards.oms_user_roles (
  user_id  INT UNSIGNED NOT NULL,
  role_id  INT UNSIGNED NOT NULL,
  app_id   INT UNSIGNED NULL DEFAULT 0,
  KEY ix_oms_user_roles_user (user_id)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS oms_leopards.oms_user_cities (
  user_id  INT UNSIGNED NOT NULL,
  city_id  INT UNSIGNED NOT NULL,
  KEY ix_oms_user_cities_user (user_id)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS oms_leopards.users_log (
  users_log_id  INT UNSIGNED NOT NULL AUTO_INCREMENT,
  user_id       INT UNSIGNED NULL DEFAULT 0,
  branch_id     INT UNSIGNED NULL DEFAULT 0,
  ip_address    VARCHAR(50)  NULL DEFAULT '',
  activity      DATETIME     NULL DEFAULT CURRENT_TIMESTAMP,
  PRIMARY KEY (users_log_id)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS oms_leopards.oms_nav_pincode (
  pin_code        VARCHAR(20)  NOT NULL,
  pin_date        DATE         NULL DEFAULT NULL,
  encrypted_code  VARCHAR(100) NULL DEFAULT NULL,
  PRIMARY KEY (pin_code)
) ENGINE=InnoDB;

-- =====================================================================
-- oms_leopards: booking and receiving
-- =====================================================================

-- CN book issued to a courier.
CREATE TABLE IF NOT EXISTS oms_leopards.book_courier (
  cn_number       VARCHAR(20)  NOT NULL,
  book_type_id    INT UNSIGNED NULL DEFAULT 0,
  book_type_code  VARCHAR(20)  NULL DEFAULT '',
  book_type_old   VARCHAR(20)  NULL DEFAULT '',
  book_for_id     INT UNSIGNED NULL DEFAULT 0,
  issue_date      DATE         NULL DEFAULT NULL,
  issue_time      TIME         NULL DEFAULT NULL,
  origin_id       INT UNSIGNED NULL DEFAULT 0,
  status          VARCHAR(100) NULL DEFAULT 'CB',
  courier_id      INT UNSIGNED NULL DEFAULT 0,
  cour_code       VARCHAR(10)  NULL DEFAULT '',
  user_id         INT UNSIGNED NULL DEFAULT 0,
  remarks         VARCHAR(255) NULL DEFAULT '',
  branch_id       INT UNSIGNED NOT NULL DEFAULT 0,
  mail_no         INT          NULL DEFAULT 0,
  sync            TINYINT(1)   NULL DEFAULT 0,
  activity        DATETIME     NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
  lut             BIGINT       NULL DEFAULT 0,
  PRIMARY KEY (cn_number, branch_id)
) ENGINE=InnoDB;

-- A packet received from a courier (Receive_Type_Id 1), a van (2), an e-ship
-- booking (3) or a retail/dropship booking (4). One row per CN, reference and
-- branch (DeleteCN and GetLastStatus(cn, cn_ref) address it so). Note is_delete
-- (not is_deleted) is the name the queries use here.
CREATE TABLE IF NOT EXISTS oms_leopards.courier_receive (
  cn_number             VARCHAR(20)   NOT NULL,
  cn_ref                VARCHAR(30)   NOT NULL DEFAULT '',
  receive_type_id       TINYINT       NULL DEFAULT 1,
  book_type_id          INT UNSIGNED  NULL DEFAULT 0,
  receive_date          DATE          NULL DEFAULT NULL,
  receive_time          TIME          NULL DEFAULT NULL,
  pcs                   INT           NULL DEFAULT 1,
  weight                DECIMAL(12,3) NULL DEFAULT 0,
  vol_weight            DECIMAL(12,3) NULL DEFAULT 0,
  route_id              INT UNSIGNED  NULL DEFAULT 0,
  van_no                VARCHAR(20)   NULL DEFAULT NULL,
  status                VARCHAR(10)   NULL DEFAULT 'RC',
  courier_id            INT UNSIGNED  NULL DEFAULT 0,
  client_id             INT UNSIGNED  NULL DEFAULT 0,
  origin_id             INT UNSIGNED  NULL DEFAULT 0,
  amount                DECIMAL(12,2) NULL DEFAULT 0,
  branch_id             INT UNSIGNED  NOT NULL DEFAULT 0,
  flyer_no              VARCHAR(30)   NULL DEFAULT '',
  ref_no                VARCHAR(50)   NULL DEFAULT '',
  remarks               VARCHAR(255)  NULL DEFAULT '',
  handling_instruction  VARCHAR(255)  NULL DEFAULT '',
  special_instruction   VARCHAR(255)  NULL DEFAULT '',
  user_id               INT UNSIGNED  NULL DEFAULT 0,
  mail_no               INT           NULL DEFAULT 0,
  screen_id             INT           NULL DEFAULT 0,
  sync                  TINYINT(1)    NULL DEFAULT 0,
  update_to_local       TINYINT(1)    NULL DEFAULT 0,
  is_delete             TINYINT(1)    NULL DEFAULT 0,
  activity              DATETIME      NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
  lut                   BIGINT        NULL DEFAULT 0,
  PRIMARY KEY (cn_number, cn_ref, branch_id),
  KEY ix_courier_receive_date (branch_id, receive_date),
  KEY ix_courier_receive_courier (courier_id, receive_date),
  KEY ix_courier_receive_van (van_no, receive_date)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS oms_leopards.courier_receive_log
  AS SELECT * FROM oms_leopards.courier_receive WHERE 1 = 0;

-- Measured pieces of a CN (length x width x height), soft-deleted on re-measure.
CREATE TABLE IF NOT EXISTS oms_leopards.weight_dimension (
  weight_dimension_id  INT UNSIGNED  NOT NULL AUTO_INCREMENT,
  cn_number            VARCHAR(20)   NOT NULL DEFAULT '',
  pcs                  INT           NULL DEFAULT 1,
  length               DECIMAL(10,2) NULL DEFAULT 0,
  width                DECIMAL(10,2) NULL DEFAULT 0,
  hight                DECIMAL(10,2) NULL DEFAULT 0,
  vol_weight           DECIMAL(12,3) NULL DEFAULT 0,
  status               VARCHAR(10)   NULL DEFAULT '',
  branch_id            INT UNSIGNED  NULL DEFAULT 0,
  activity_date        DATE          NULL DEFAULT NULL,
  activity_time        TIME          NULL DEFAULT NULL,
  sync                 TINYINT(1)    NULL DEFAULT 0,
  is_deleted           TINYINT(1)    NULL DEFAULT 0,
  activity             DATETIME      NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
  PRIMARY KEY (weight_dimension_id),
  KEY ix_weight_dimension_cn (cn_number, branch_id)
) ENGINE=InnoDB;

-- Volume weight per piece of an e-ship booking (read without a database prefix
-- by PacketReceiveRepository.AddCourierReceive).
CREATE TABLE IF NOT EXISTS oms_leopards.lss_transaction_vol_weight (
  vol_weight_id    INT UNSIGNED  NOT NULL AUTO_INCREMENT,
  cn_number        VARCHAR(20)   NOT NULL DEFAULT '',
  pcs              INT           NULL DEFAULT 1,
  ship_length      DECIMAL(10,2) NULL DEFAULT 0,
  ship_width       DECIMAL(10,2) NULL DEFAULT 0,
  ship_height      DECIMAL(10,2) NULL DEFAULT 0,
  ship_vol_weight  DECIMAL(12,3) NULL DEFAULT 0,
  PRIMARY KEY (vol_weight_id),
  KEY ix_lss_vol_weight_cn (cn_number)
) ENGINE=InnoDB;

-- E-ship bookings (local copy; elrolia_eshipment has the online one).
CREATE TABLE IF NOT EXISTS oms_leopards.eship_transaction_booking (
  cn_number            VARCHAR(20)   NOT NULL,
  client_id            INT UNSIGNED  NULL DEFAULT 0,
  origin_city_id       INT UNSIGNED  NULL DEFAULT 0,
  destination_city_id  INT UNSIGNED  NULL DEFAULT 0,
  pcs                  INT           NULL DEFAULT 1,
  weight               DECIMAL(12,3) NULL DEFAULT 0,
  booking_route        VARCHAR(10)   NULL DEFAULT '',
  booking_date         DATE          NULL DEFAULT NULL,
  PRIMARY KEY (cn_number),
  KEY ix_eship_booking_route (booking_route, origin_city_id, booking_date)
) ENGINE=InnoDB;

-- =====================================================================
-- oms_leopards: outbound (dispatch, gatepass, van loading)
-- =====================================================================

-- Loose items (and P bags' contents) dispatched from a branch. One row per item
-- and branch: AddDispatch logs the item's row "whatever bag it was in" and then
-- upserts it. The column list and order are those of
-- DispatchRepository.DeleteBag's explicit copy into dispatch_details_log.
CREATE TABLE IF NOT EXISTS oms_leopards.dispatch_details (
  id                    INT UNSIGNED  NOT NULL AUTO_INCREMENT,
  item_no               VARCHAR(20)   NOT NULL,
  item_type             TINYINT       NULL DEFAULT 0,
  short_cn              VARCHAR(20)   NULL DEFAULT '',
  book_type_id          INT UNSIGNED  NULL DEFAULT 0,
  origin_id             INT UNSIGNED  NULL DEFAULT 0,
  dest_id               INT UNSIGNED  NULL DEFAULT 0,
  status                VARCHAR(10)   NULL DEFAULT 'DP',
  dispatch_date         DATE          NULL DEFAULT NULL,
  dispatch_time         TIME          NULL DEFAULT NULL,
  weight                DECIMAL(12,3) NULL DEFAULT 0,
  vol_weight            DECIMAL(12,3) NULL DEFAULT 0,
  pcs                   INT           NULL DEFAULT 1,
  amount                DECIMAL(12,2) NULL DEFAULT 0,
  courier_id            INT UNSIGNED  NULL DEFAULT 0,
  client_id             INT UNSIGNED  NULL DEFAULT 0,
  remarks               VARCHAR(255)  NULL DEFAULT '',
  handling_instruction  VARCHAR(255)  NULL DEFAULT '',
  heavy                 TINYINT(1)    NULL DEFAULT 0,
  special_instruction   VARCHAR(255)  NULL DEFAULT '',
  van_no                VARCHAR(20)   NULL DEFAULT NULL,
  trans_id              BIGINT        NULL DEFAULT 0,
  route_dest_id         INT UNSIGNED  NULL DEFAULT 0,
  branch_id             INT UNSIGNED  NOT NULL DEFAULT 0,
  transit_type          VARCHAR(100)  NULL DEFAULT '',
  bag_no                VARCHAR(20)   NULL DEFAULT NULL,
  bag_seal              VARCHAR(50)   NULL DEFAULT '',
  bag_origin_id         INT UNSIGNED  NULL DEFAULT 0,
  bag_dest_id           INT UNSIGNED  NULL DEFAULT 0,
  bag_division          VARCHAR(50)   NULL DEFAULT '',
  is_print              TINYINT(1)    NULL DEFAULT 0,
  user_id               INT UNSIGNED  NULL DEFAULT 0,
  sync                  TINYINT(1)    NULL DEFAULT 0,
  update_to_local       TINYINT(1)    NULL DEFAULT 0,
  is_deleted            TINYINT(1)    NULL DEFAULT 0,
  activity              DATETIME      NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
  lut                   BIGINT        NULL DEFAULT 0,
  screen_id             INT           NULL DEFAULT 0,
  PRIMARY KEY (id),
  UNIQUE KEY ux_dispatch_details_item (item_no, branch_id),
  KEY ix_dispatch_details_bag (bag_no, branch_id),
  KEY ix_dispatch_details_trans (trans_id, branch_id),
  KEY ix_dispatch_details_date (branch_id, dispatch_date)
) ENGINE=InnoDB;

-- Master bags: one row per (M bag, item in it, branch). The P bags of an M bag
-- are its items; van loading adds a header row with item_no '0' for a bag. Key
-- from AddDispatch: it logs the row "where mbag and item_no and branch_id" and
-- then upserts. The column list and order are those of DeleteBag's explicit copy
-- into dispatch_bag_log.
CREATE TABLE IF NOT EXISTS oms_leopards.dispatch_bag (
  mbag                  VARCHAR(20)   NOT NULL,
  item_no               VARCHAR(20)   NOT NULL DEFAULT '0',
  item_type             TINYINT       NULL DEFAULT 1,
  dispatch_date         DATE          NULL DEFAULT NULL,
  dispatch_time         TIME          NULL DEFAULT NULL,
  branch_id             INT UNSIGNED  NOT NULL DEFAULT 0,
  pcs                   INT           NULL DEFAULT 1,
  status                VARCHAR(10)   NULL DEFAULT 'DP',
  weight                DECIMAL(12,3) NULL DEFAULT 0,
  vol_weight            DECIMAL(12,3) NULL DEFAULT 0,
  bag_origin_id         INT UNSIGNED  NULL DEFAULT 0,
  bag_dest_id           INT UNSIGNED  NULL DEFAULT 0,
  origin_id             INT UNSIGNED  NULL DEFAULT 0,
  dest_id               INT UNSIGNED  NULL DEFAULT 0,
  handling_instruction  VARCHAR(255)  NULL DEFAULT '',
  special_instruction   VARCHAR(255)  NULL DEFAULT '',
  bag_seal              VARCHAR(50)   NULL DEFAULT '',
  transit_type          VARCHAR(100)  NULL DEFAULT '',
  bag_division          VARCHAR(50)   NULL DEFAULT '',
  van_no                VARCHAR(20)   NULL DEFAULT NULL,
  trans_id              BIGINT        NULL DEFAULT 0,
  route_dest_id         INT UNSIGNED  NULL DEFAULT 0,
  mbag_weight           DECIMAL(12,3) NULL DEFAULT 0,
  product               VARCHAR(50)   NULL DEFAULT '',
  is_print              TINYINT(1)    NULL DEFAULT 0,
  user_id               INT UNSIGNED  NULL DEFAULT 0,
  sync                  TINYINT(1)    NULL DEFAULT 0,
  update_to_local       TINYINT(1)    NULL DEFAULT 0,
  is_deleted            TINYINT(1)    NULL DEFAULT 0,
  activity              DATETIME      NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
  lut                   BIGINT        NULL DEFAULT 0,
  screen_id             INT           NULL DEFAULT 0,
  PRIMARY KEY (mbag, item_no, branch_id),
  KEY ix_dispatch_bag_item (item_no, branch_id),
  KEY ix_dispatch_bag_trans (trans_id, branch_id),
  KEY ix_dispatch_bag_date (branch_id, dispatch_date)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS oms_leopards.dispatch_details_log
  AS SELECT * FROM oms_leopards.dispatch_details WHERE 1 = 0;
CREATE TABLE IF NOT EXISTS oms_leopards.dispatch_bag_log
  AS SELECT * FROM oms_leopards.dispatch_bag WHERE 1 = 0;

-- Gatepass (trip) of a van. trans_id = branch id + yyMMdd + 3-digit serial,
-- e.g. 1001250115001. The online twin has the same columns (GatepassOpenList
-- unions a.* of both).
CREATE TABLE IF NOT EXISTS oms_leopards.dispatch_gatepass (
  trans_id         BIGINT        NOT NULL,
  van_no           VARCHAR(20)   NULL DEFAULT NULL,
  route_id         INT UNSIGNED  NULL DEFAULT 0,
  division         VARCHAR(50)   NULL DEFAULT '',
  driver_id        INT UNSIGNED  NULL DEFAULT 0,
  driver_name      VARCHAR(100)  NULL DEFAULT '',
  gc_id            INT UNSIGNED  NULL DEFAULT 0,
  gc_name          VARCHAR(100)  NULL DEFAULT '',
  branch_id        INT UNSIGNED  NOT NULL DEFAULT 0,
  dest_city_id     INT UNSIGNED  NULL DEFAULT 0,
  seal_no          VARCHAR(50)   NULL DEFAULT '',
  open_date        DATETIME      NULL DEFAULT CURRENT_TIMESTAMP,
  close_date       DATETIME      NULL DEFAULT NULL,
  is_open          TINYINT(1)    NULL DEFAULT 1,
  transport_mode   VARCHAR(20)   NULL DEFAULT '',
  sync             TINYINT(1)    NULL DEFAULT 0,
  update_to_local  TINYINT(1)    NULL DEFAULT 0,
  is_deleted       TINYINT(1)    NULL DEFAULT 0,
  is_combined      TINYINT(1)    NULL DEFAULT 0,
  remarks          VARCHAR(255)  NULL DEFAULT '',
  created_by       VARCHAR(50)   NULL DEFAULT '',
  created_date     DATETIME      NULL DEFAULT CURRENT_TIMESTAMP,
  lut              BIGINT        NULL DEFAULT 0,
  PRIMARY KEY (trans_id),
  KEY ix_dispatch_gatepass_branch (branch_id, is_open),
  KEY ix_dispatch_gatepass_van (van_no)
) ENGINE=InnoDB;

-- Items (CNs and M bags) loaded on a gatepass. One row per item and branch: a
-- reload at the same branch moves the row to the new trip (trans_id_from keeps
-- the old one). No vol_weight, item_no, item_type, origin_id or dest_id here:
-- the queries that join this table with courier_receive / van_arrival name those
-- columns unqualified. created_by is the loading user's id (it is also written
-- to dispatch_bag.user_id / dispatch_details.user_id and joined to oms_users).
CREATE TABLE IF NOT EXISTS oms_leopards.dispatch_van_loading (
  item                 VARCHAR(20)   NOT NULL,
  van_no               VARCHAR(20)   NULL DEFAULT NULL,
  short_no             VARCHAR(20)   NULL DEFAULT '',
  pcs                  INT           NULL DEFAULT 1,
  weight               DECIMAL(12,3) NULL DEFAULT 0,
  dispatch_date        DATE          NULL DEFAULT NULL,
  dispatch_time        TIME          NULL DEFAULT NULL,
  trans_id             BIGINT        NULL DEFAULT 0,
  branch_id            INT UNSIGNED  NOT NULL DEFAULT 0,
  route_dest_id        INT UNSIGNED  NULL DEFAULT 0,
  item_origin_id       INT UNSIGNED  NULL DEFAULT 0,
  item_destination_id  INT UNSIGNED  NULL DEFAULT 0,
  remarks              VARCHAR(255)  NULL DEFAULT '',
  bag_serial           VARCHAR(50)   NULL DEFAULT '',
  status               VARCHAR(10)   NULL DEFAULT NULL,
  trans_id_from        BIGINT        NULL DEFAULT 0,
  is_extra             TINYINT(1)    NULL DEFAULT 0,
  created_by           INT UNSIGNED  NULL DEFAULT 0,
  created_date         DATETIME      NULL DEFAULT CURRENT_TIMESTAMP,
  modified_date        DATETIME      NULL DEFAULT NULL,
  screen_id            INT           NULL DEFAULT 0,
  sync                 TINYINT(1)    NULL DEFAULT 0,
  is_deleted           TINYINT(1)    NULL DEFAULT 0,
  lut                  BIGINT        NULL DEFAULT 0,
  PRIMARY KEY (item, branch_id),
  KEY ix_dispatch_van_loading_trans (trans_id, branch_id),
  KEY ix_dispatch_van_loading_short (short_no)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS oms_leopards.dispatch_van_loading_log
  AS SELECT * FROM oms_leopards.dispatch_van_loading WHERE 1 = 0;

-- =====================================================================
-- oms_leopards: inbound (van arrival, bag / item arrival)
-- =====================================================================

-- Items unloaded from a van, keyed by item_no + branch_id (AddVanArrival logs
-- "where item_no and branch_id", then upserts). item_type 0 = parcel, 1 = bag.
CREATE TABLE IF NOT EXISTS oms_leopards.van_arrival (
  item_no               VARCHAR(20)   NOT NULL,
  item_type             TINYINT       NULL DEFAULT 0,
  arrival_date          DATE          NULL DEFAULT NULL,
  arrival_time          TIME          NULL DEFAULT NULL,
  branch_id             INT UNSIGNED  NOT NULL DEFAULT 0,
  pcs                   INT           NULL DEFAULT 1,
  status                VARCHAR(10)   NULL DEFAULT 'AR',
  weight                DECIMAL(12,3) NULL DEFAULT 0,
  vol_weight            DECIMAL(12,3) NULL DEFAULT 0,
  origin_id             INT UNSIGNED  NULL DEFAULT 0,
  dest_id               INT UNSIGNED  NULL DEFAULT 0,
  handling_instruction  VARCHAR(255)  NULL DEFAULT '',
  special_instruction   VARCHAR(255)  NULL DEFAULT '',
  bag_seal              VARCHAR(50)   NULL DEFAULT '',
  transit_type          VARCHAR(100)  NULL DEFAULT '',
  bag_division          VARCHAR(50)   NULL DEFAULT '',
  van_no                VARCHAR(20)   NULL DEFAULT NULL,
  trans_id              BIGINT        NULL DEFAULT 0,
  route_dest_id         INT UNSIGNED  NULL DEFAULT 0,
  mbag_weight           DECIMAL(12,3) NULL DEFAULT 0,
  user_id               INT UNSIGNED  NULL DEFAULT 0,
  is_print              TINYINT(1)    NULL DEFAULT 0,
  sync                  TINYINT(1)    NULL DEFAULT 0,
  update_to_local       TINYINT(1)    NULL DEFAULT 0,
  is_deleted            TINYINT(1)    NULL DEFAULT 0,
  is_extra              TINYINT(1)    NULL DEFAULT 0,
  is_none_gp            TINYINT(1)    NULL DEFAULT 0,
  screen_id             INT           NULL DEFAULT 0,
  activity              DATETIME      NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
  lut                   BIGINT        NULL DEFAULT 0,
  PRIMARY KEY (item_no, branch_id),
  KEY ix_van_arrival_trans (trans_id, branch_id),
  KEY ix_van_arrival_van (van_no, arrival_date)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS oms_leopards.van_arrival_log
  AS SELECT * FROM oms_leopards.van_arrival WHERE 1 = 0;

-- Items arrived at a branch (from a P bag, or unloaded open). One row per item
-- and branch: AddVanArrival logs "where item_no and branch_id", then upserts.
CREATE TABLE IF NOT EXISTS oms_leopards.arrival_details (
  item_no               VARCHAR(20)   NOT NULL,
  item_type             TINYINT       NULL DEFAULT 0,
  short_cn              VARCHAR(20)   NULL DEFAULT '',
  book_type_id          INT UNSIGNED  NULL DEFAULT 0,
  origin_id             INT UNSIGNED  NULL DEFAULT 0,
  dest_id               INT UNSIGNED  NULL DEFAULT 0,
  status                VARCHAR(10)   NULL DEFAULT 'AR',
  arrival_date          DATE          NULL DEFAULT NULL,
  arrival_time          TIME          NULL DEFAULT NULL,
  weight                DECIMAL(12,3) NULL DEFAULT 0,
  vol_weight            DECIMAL(12,3) NULL DEFAULT 0,
  pcs                   INT           NULL DEFAULT 1,
  amount                DECIMAL(12,2) NULL DEFAULT 0,
  courier_id            INT UNSIGNED  NULL DEFAULT 0,
  client_id             INT UNSIGNED  NULL DEFAULT 0,
  remarks               VARCHAR(255)  NULL DEFAULT '',
  handling_instruction  VARCHAR(255)  NULL DEFAULT '',
  heavy                 TINYINT(1)    NULL DEFAULT 0,
  special_instruction   VARCHAR(255)  NULL DEFAULT '',
  van_no                VARCHAR(20)   NULL DEFAULT NULL,
  trans_id              BIGINT        NULL DEFAULT 0,
  route_dest_id         INT UNSIGNED  NULL DEFAULT 0,
  branch_id             INT UNSIGNED  NOT NULL DEFAULT 0,
  transit_type          VARCHAR(100)  NULL DEFAULT '',
  bag_no                VARCHAR(20)   NULL DEFAULT NULL,
  bag_seal              VARCHAR(50)   NULL DEFAULT '',
  bag_origin_id         INT UNSIGNED  NULL DEFAULT 0,
  bag_dest_id           INT UNSIGNED  NULL DEFAULT 0,
  bag_division          VARCHAR(50)   NULL DEFAULT '',
  is_print              TINYINT(1)    NULL DEFAULT 0,
  user_id               INT UNSIGNED  NULL DEFAULT 0,
  sync                  TINYINT(1)    NULL DEFAULT 0,
  update_to_local       TINYINT(1)    NULL DEFAULT 0,
  is_deleted            TINYINT(1)    NULL DEFAULT 0,
  activity              DATETIME      NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
  lut                   BIGINT        NULL DEFAULT 0,
  is_extra              TINYINT(1)    NULL DEFAULT 0,
  screen_id             INT           NULL DEFAULT 0,
  PRIMARY KEY (item_no, branch_id),
  KEY ix_arrival_details_bag (bag_no, branch_id),
  KEY ix_arrival_details_trans (trans_id),
  KEY ix_arrival_details_date (branch_id, arrival_date)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS oms_leopards.arrival_details_log
  AS SELECT * FROM oms_leopards.arrival_details WHERE 1 = 0;

-- Bags arrived at a branch: one row per (M bag, item, branch), like
-- dispatch_bag; a bag unloaded from a van gets item_no '0'. AddMBagArrival and
-- AddVanArrival insert without ON DUPLICATE KEY, so a second arrival of the same
-- row fails with a duplicate-key error (which NGP unloading reports).
CREATE TABLE IF NOT EXISTS oms_leopards.arrival_bag (
  mbag                  VARCHAR(20)   NOT NULL,
  item_no               VARCHAR(20)   NOT NULL DEFAULT '0',
  item_type             TINYINT       NULL DEFAULT 1,
  arrival_date          DATE          NULL DEFAULT NULL,
  arrival_time          TIME          NULL DEFAULT NULL,
  branch_id             INT UNSIGNED  NOT NULL DEFAULT 0,
  pcs                   INT           NULL DEFAULT 1,
  status                VARCHAR(10)   NULL DEFAULT 'AR',
  weight                DECIMAL(12,3) NULL DEFAULT 0,
  amount                DECIMAL(12,2) NULL DEFAULT 0,
  vol_weight            DECIMAL(12,3) NULL DEFAULT 0,
  bag_origin_id         INT UNSIGNED  NULL DEFAULT 0,
  bag_dest_id           INT UNSIGNED  NULL DEFAULT 0,
  origin_id             INT UNSIGNED  NULL DEFAULT 0,
  dest_id               INT UNSIGNED  NULL DEFAULT 0,
  handling_instruction  VARCHAR(255)  NULL DEFAULT '',
  special_instruction   VARCHAR(255)  NULL DEFAULT '',
  bag_seal              VARCHAR(50)   NULL DEFAULT '',
  transit_type          VARCHAR(100)  NULL DEFAULT '',
  bag_division          VARCHAR(50)   NULL DEFAULT '',
  van_no                VARCHAR(20)   NULL DEFAULT NULL,
  trans_id              BIGINT        NULL DEFAULT 0,
  route_dest_id         INT UNSIGNED  NULL DEFAULT 0,
  mbag_weight           DECIMAL(12,3) NULL DEFAULT 0,
  is_print              TINYINT(1)    NULL DEFAULT 0,
  user_id               INT UNSIGNED  NULL DEFAULT 0,
  sync                  TINYINT(1)    NULL DEFAULT 0,
  update_to_local       TINYINT(1)    NULL DEFAULT 0,
  is_deleted            TINYINT(1)    NULL DEFAULT 0,
  lut                   BIGINT        NULL DEFAULT 0,
  is_extra              TINYINT(1)    NULL DEFAULT 0,
  screen_id             INT           NULL DEFAULT 0,
  activity              DATETIME      NOT NULL DEFAULT CURRENT_TIMESTAMP ON UPDATE CURRENT_TIMESTAMP,
  PRIMARY KEY (mbag, item_no, branch_id),
  KEY ix_arrival_bag_item (item_no, branch_id),
  KEY ix_arrival_bag_date (branch_id, arrival_date)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS oms_leopards.arrival_bag_log
  AS SELECT * FROM oms_leopards.arrival_bag WHERE 1 = 0;

-- =====================================================================
-- oms_leopards: local (last-mile) routes
-- =====================================================================

CREATE TABLE IF NOT EXISTS oms_leopards.local_area_type (
  area_type_id  INT UNSIGNED NOT NULL AUTO_INCREMENT,
  area_type     VARCHAR(50)  NULL DEFAULT '',
  is_deleted    TINYINT(1)   NULL DEFAULT 0,
  PRIMARY KEY (area_type_id)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS oms_leopards.local_route_type (
  route_type_id  INT UNSIGNED NOT NULL AUTO_INCREMENT,
  route_type     VARCHAR(50)  NULL DEFAULT '',
  PRIMARY KEY (route_type_id)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS oms_leopards.leopard_route_category (
  route_category_id  INT UNSIGNED NOT NULL AUTO_INCREMENT,
  route_category     VARCHAR(50)  NULL DEFAULT '',
  PRIMARY KEY (route_category_id)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS oms_leopards.local_route_head (
  local_route_head_id    INT UNSIGNED NOT NULL AUTO_INCREMENT,
  local_route_head_code  INT          NULL DEFAULT 0,
  local_route_head       VARCHAR(100) NULL DEFAULT '',
  division               VARCHAR(50)  NULL DEFAULT '',
  chief_emp_no           VARCHAR(20)  NULL DEFAULT '',
  chief_name             VARCHAR(100) NULL DEFAULT '',
  branch_id              INT UNSIGNED NULL DEFAULT 0,
  hub_id                 INT UNSIGNED NULL DEFAULT 0,
  is_active              TINYINT(1)   NULL DEFAULT 1,
  created_by             VARCHAR(50)  NULL DEFAULT '',
  create_date            DATE         NULL DEFAULT NULL,
  modified_by            VARCHAR(50)  NULL DEFAULT '',
  modified_date          DATETIME     NULL DEFAULT NULL,
  lut                    BIGINT       NULL DEFAULT 0,
  PRIMARY KEY (local_route_head_id)
) ENGINE=InnoDB;

-- local_route_details_id counts the children of one master (max + 1).
CREATE TABLE IF NOT EXISTS oms_leopards.local_route_details (
  local_route_head_id       INT UNSIGNED NOT NULL,
  local_route_details_id    INT UNSIGNED NOT NULL,
  local_route_details_code  INT          NULL DEFAULT 0,
  local_route_details       VARCHAR(100) NULL DEFAULT '',
  old_route_code            VARCHAR(10)  NULL DEFAULT '',
  hub_id                    INT UNSIGNED NULL DEFAULT 0,
  branch_id                 INT UNSIGNED NULL DEFAULT 0,
  route_type_id             INT UNSIGNED NULL DEFAULT 0,
  route_type                VARCHAR(50)  NULL DEFAULT '',
  route_category            VARCHAR(50)  NULL DEFAULT '',
  incentive                 TINYINT(1)   NULL DEFAULT 0,
  expiry_date               DATE         NULL DEFAULT NULL,
  is_active                 TINYINT(1)   NULL DEFAULT 1,
  remarks                   VARCHAR(255) NULL DEFAULT '',
  modified_by               VARCHAR(50)  NULL DEFAULT '',
  modified_date             DATETIME     NULL DEFAULT NULL,
  PRIMARY KEY (local_route_head_id, local_route_details_id),
  KEY ix_local_route_details_code (local_route_details_code)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS oms_leopards.local_area (
  local_area_id             INT UNSIGNED NOT NULL AUTO_INCREMENT,
  area_name                 VARCHAR(100) NOT NULL DEFAULT '',
  area_nature               VARCHAR(50)  NULL DEFAULT '',
  local_route_details_code  INT          NOT NULL DEFAULT 0,
  hub_id                    INT UNSIGNED NOT NULL DEFAULT 0,
  branch_id                 INT UNSIGNED NULL DEFAULT 0,
  is_active                 TINYINT(1)   NULL DEFAULT 1,
  PRIMARY KEY (local_area_id),
  UNIQUE KEY ux_local_area (local_route_details_code, hub_id, area_name)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS oms_leopards.leopard_route_assign (
  route_assign_id         INT UNSIGNED NOT NULL AUTO_INCREMENT,
  local_route_head_id     INT UNSIGNED NULL DEFAULT 0,
  master_route_code       INT          NULL DEFAULT 0,
  local_route_details_id  INT UNSIGNED NULL DEFAULT 0,
  child_route_code        INT          NULL DEFAULT 0,
  old_route_code          VARCHAR(10)  NULL DEFAULT '',
  hub_id                  INT UNSIGNED NULL DEFAULT 0,
  emp_no                  VARCHAR(20)  NULL DEFAULT '',
  emp_name                VARCHAR(100) NULL DEFAULT '',
  purpose                 VARCHAR(100) NULL DEFAULT '',
  start_date              DATE         NULL DEFAULT NULL,
  end_date                DATE         NULL DEFAULT NULL,
  is_active               TINYINT(1)   NULL DEFAULT 1,
  remarks                 VARCHAR(255) NULL DEFAULT '',
  branch_id               INT UNSIGNED NULL DEFAULT 0,
  user_id                 INT UNSIGNED NULL DEFAULT 0,
  created_by              VARCHAR(50)  NULL DEFAULT '',
  created_date            DATETIME     NULL DEFAULT NULL,
  modified_by             VARCHAR(50)  NULL DEFAULT '',
  modified_date           DATETIME     NULL DEFAULT NULL,
  activity                DATETIME     NULL DEFAULT CURRENT_TIMESTAMP,
  lut                     BIGINT       NULL DEFAULT 0,
  PRIMARY KEY (route_assign_id),
  KEY ix_leopard_route_assign (hub_id, local_route_head_id, local_route_details_id)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS oms_leopards.leopard_route_assign_log
  AS SELECT * FROM oms_leopards.leopard_route_assign WHERE 1 = 0;

-- =====================================================================
-- oms_leopards_online: the online twin
-- =====================================================================
-- Same tables as the local ones (CREATE TABLE ... LIKE copies columns, keys and
-- defaults), plus the columns that only the online copies carry.

CREATE TABLE IF NOT EXISTS oms_leopards_online.dispatch_gatepass    LIKE oms_leopards.dispatch_gatepass;
CREATE TABLE IF NOT EXISTS oms_leopards_online.dispatch_van_loading LIKE oms_leopards.dispatch_van_loading;
CREATE TABLE IF NOT EXISTS oms_leopards_online.dispatch_details     LIKE oms_leopards.dispatch_details;
CREATE TABLE IF NOT EXISTS oms_leopards_online.dispatch_bag         LIKE oms_leopards.dispatch_bag;
CREATE TABLE IF NOT EXISTS oms_leopards_online.van_arrival          LIKE oms_leopards.van_arrival;
CREATE TABLE IF NOT EXISTS oms_leopards_online.arrival_details      LIKE oms_leopards.arrival_details;
CREATE TABLE IF NOT EXISTS oms_leopards_online.arrival_bag          LIKE oms_leopards.arrival_bag;
CREATE TABLE IF NOT EXISTS oms_leopards_online.courier_receive      LIKE oms_leopards.courier_receive;

-- is_arrived: 0 not yet, 1 van unloaded, 2 M bag demanifested, 3 P bag demanifested.
-- short_no: the bag number without its prefix (lanterio lookups).
ALTER TABLE oms_leopards_online.dispatch_bag
  ADD COLUMN IF NOT EXISTS short_no   VARCHAR(20) NULL DEFAULT '',
  ADD COLUMN IF NOT EXISTS is_arrived TINYINT     NULL DEFAULT 0;
ALTER TABLE oms_leopards_online.dispatch_details
  ADD COLUMN IF NOT EXISTS is_arrived TINYINT     NULL DEFAULT 0;

-- =====================================================================
-- elrolia, elrolia_billing, elrolia_eshipment: booking data read by NavDesk
-- =====================================================================

-- CN ranges: COD (compared on the short CN) and lanterio (whole CN).
CREATE TABLE IF NOT EXISTS elrolia.cod_ranges (
  cod_range_id  INT UNSIGNED NOT NULL AUTO_INCREMENT,
  start_cn      VARCHAR(20)  NOT NULL DEFAULT '',
  end_cn        VARCHAR(20)  NOT NULL DEFAULT '',
  PRIMARY KEY (cod_range_id)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS elrolia.lanterio_ranges (
  lanterio_range_id  INT UNSIGNED NOT NULL AUTO_INCREMENT,
  start_cn           VARCHAR(20)  NOT NULL DEFAULT '',
  end_cn             VARCHAR(20)  NOT NULL DEFAULT '',
  PRIMARY KEY (lanterio_range_id)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS elrolia.daraz_ranges (
  daraz_range_id  INT UNSIGNED NOT NULL AUTO_INCREMENT,
  start_cn        VARCHAR(20)  NOT NULL DEFAULT '',
  end_cn          VARCHAR(20)  NOT NULL DEFAULT '',
  PRIMARY KEY (daraz_range_id)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS elrolia.lanterio_dispatch_data (
  cn_number       VARCHAR(20)  NOT NULL,
  short_cn        VARCHAR(20)  NULL DEFAULT '',
  origon_city_id  INT UNSIGNED NULL DEFAULT 0,
  book_date       DATETIME     NULL DEFAULT NULL,
  PRIMARY KEY (cn_number),
  KEY ix_lanterio_dispatch_short (short_cn)
) ENGINE=InnoDB;

-- Retail bookings (cour_id: the courier code without zero padding).
CREATE TABLE IF NOT EXISTS elrolia.booking_info (
  cn_number       VARCHAR(20)   NOT NULL,
  client_id       INT UNSIGNED  NULL DEFAULT 0,
  station_id      INT UNSIGNED  NULL DEFAULT 0,
  dest_city_id    INT UNSIGNED  NULL DEFAULT 0,
  pcs             INT           NULL DEFAULT 1,
  weight          DECIMAL(12,3) NULL DEFAULT 0,
  dim_weight      DECIMAL(12,3) NULL DEFAULT 0,
  cour_id         VARCHAR(10)   NULL DEFAULT '',
  book_date       DATE          NULL DEFAULT NULL,
  book_type_code  VARCHAR(20)   NULL DEFAULT '',
  status          VARCHAR(10)   NULL DEFAULT '',
  PRIMARY KEY (cn_number),
  KEY ix_booking_info_cour (cour_id, station_id, book_date)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS elrolia.rms_cod_booking_dropship (
  booked_packet_cn        VARCHAR(20)   NOT NULL,
  client_id               INT UNSIGNED  NULL DEFAULT 0,
  origin_city_id          INT UNSIGNED  NULL DEFAULT 0,
  destination_city_id     INT UNSIGNED  NULL DEFAULT 0,
  booked_packet_no_piece  INT           NULL DEFAULT 1,
  booked_packet_weight    DECIMAL(12,3) NULL DEFAULT 0,
  staff_id                INT UNSIGNED  NULL DEFAULT 0,
  booked_packet_date      DATE          NULL DEFAULT NULL,
  PRIMARY KEY (booked_packet_cn),
  KEY ix_dropship_staff (staff_id, origin_city_id, booked_packet_date)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS elrolia.book_dispatch (
  cn_number       VARCHAR(20)  NOT NULL,
  book_type_code  VARCHAR(20)  NULL DEFAULT '',
  issue_date      DATE         NULL DEFAULT NULL,
  book_time       TIME         NULL DEFAULT NULL,
  station_id      VARCHAR(10)  NULL DEFAULT '',
  status_code     VARCHAR(10)  NULL DEFAULT '',
  cour_id         VARCHAR(10)  NULL DEFAULT '',
  user_id         INT UNSIGNED NULL DEFAULT 0,
  PRIMARY KEY (cn_number)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS elrolia.city (
  city_id    INT UNSIGNED NOT NULL,
  city_name  VARCHAR(100) NULL DEFAULT '',
  barcode    VARCHAR(5)   NULL DEFAULT '',
  PRIMARY KEY (city_id)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS elrolia.cod_download (
  cn_number            VARCHAR(20)   NOT NULL,
  consignment_name     VARCHAR(150)  NULL DEFAULT '',
  consignment_phone    VARCHAR(30)   NULL DEFAULT '',
  consignment_address  VARCHAR(255)  NULL DEFAULT '',
  shipment_name        VARCHAR(150)  NULL DEFAULT '',
  shipment_phone       VARCHAR(30)   NULL DEFAULT '',
  shipment_address     VARCHAR(255)  NULL DEFAULT '',
  collect_amount       DECIMAL(12,2) NULL DEFAULT 0,
  book_date            DATETIME      NULL DEFAULT NULL,
  activity             DATETIME      NULL DEFAULT CURRENT_TIMESTAMP,
  dest_city_id         INT UNSIGNED  NULL DEFAULT 0,
  company_id           INT UNSIGNED  NULL DEFAULT 0,
  client_id            INT UNSIGNED  NULL DEFAULT 0,
  return_location      VARCHAR(255)  NULL DEFAULT '',
  KEY ix_cod_download_cn (cn_number)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS elrolia.oms_shipper_advice (
  shipper_advice_id  INT UNSIGNED NOT NULL AUTO_INCREMENT,
  cn_number          VARCHAR(20)  NOT NULL DEFAULT '',
  product            VARCHAR(20)  NULL DEFAULT '',
  advice             VARCHAR(255) NULL DEFAULT '',
  activity           DATETIME     NULL DEFAULT CURRENT_TIMESTAMP,
  PRIMARY KEY (shipper_advice_id),
  KEY ix_shipper_advice_cn (cn_number)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS elrolia_billing.booking_info LIKE elrolia.booking_info;

CREATE TABLE IF NOT EXISTS elrolia_billing.shipment_codes (
  shipment_code_id  INT UNSIGNED NOT NULL AUTO_INCREMENT,
  shipment_code     VARCHAR(20)  NULL DEFAULT '',
  shipment_name     VARCHAR(100) NULL DEFAULT '',
  PRIMARY KEY (shipment_code_id)
) ENGINE=InnoDB;

CREATE TABLE IF NOT EXISTS elrolia_billing.`client` LIKE oms_leopards.`client`;

CREATE TABLE IF NOT EXISTS elrolia_eshipment.eship_transaction_booking      LIKE oms_leopards.eship_transaction_booking;
CREATE TABLE IF NOT EXISTS elrolia_eshipment.eship_transaction_booking_temp LIKE oms_leopards.eship_transaction_booking;
CREATE TABLE IF NOT EXISTS elrolia_eshipment.rms_cod_booking_dropship       LIKE elrolia.rms_cod_booking_dropship;

CREATE TABLE IF NOT EXISTS elrolia_eshipment.hr_employeepersonaldetail (
  emp_no       VARCHAR(20)  NOT NULL,
  emp_name     VARCHAR(100) NULL DEFAULT '',
  designation  VARCHAR(100) NULL DEFAULT '',
  department   VARCHAR(100) NULL DEFAULT '',
  branch_id    VARCHAR(10)  NULL DEFAULT '',
  PRIMARY KEY (emp_no)
) ENGINE=InnoDB;

-- =====================================================================
-- Other versions' database names: views onto oms_leopards(_online)
-- =====================================================================
-- Simple single-table views are updatable, so the INSERT / UPDATE / DELETE
-- (including INSERT ... ON DUPLICATE KEY UPDATE) that VandLoadingRepository
-- sends to oms_courier.* reach the main tables.

-- Named by the repositories of the build (VandLoadingRepository):
CREATE OR REPLACE VIEW oms_courier.arrival_bag          AS SELECT * FROM oms_leopards.arrival_bag;
CREATE OR REPLACE VIEW oms_courier.branch               AS SELECT * FROM oms_leopards.branch;
CREATE OR REPLACE VIEW oms_courier.city                 AS SELECT * FROM oms_leopards.city;
CREATE OR REPLACE VIEW oms_courier.dispatch_bag         AS SELECT * FROM oms_leopards.dispatch_bag;
CREATE OR REPLACE VIEW oms_courier.dispatch_details     AS SELECT * FROM oms_leopards.dispatch_details;
CREATE OR REPLACE VIEW oms_courier.dispatch_gatepass    AS SELECT * FROM oms_leopards.dispatch_gatepass;
CREATE OR REPLACE VIEW oms_courier.dispatch_van_loading AS SELECT * FROM oms_leopards.dispatch_van_loading;
CREATE OR REPLACE VIEW oms_courier_online.dispatch_gatepass AS SELECT * FROM oms_leopards_online.dispatch_gatepass;

-- Named only by repositories outside the build (VanLoadingCombinedRepository,
-- IncidentRepository), for the tables that exist here:
CREATE OR REPLACE VIEW oms_main.branch                   AS SELECT * FROM oms_leopards.branch;
CREATE OR REPLACE VIEW oms_main.city                     AS SELECT * FROM oms_leopards.city;
CREATE OR REPLACE VIEW oms_main.courier_receive          AS SELECT * FROM oms_leopards.courier_receive;
CREATE OR REPLACE VIEW oms_main.dispatch_bag             AS SELECT * FROM oms_leopards.dispatch_bag;
CREATE OR REPLACE VIEW oms_main.dispatch_bag_log         AS SELECT * FROM oms_leopards.dispatch_bag_log;
CREATE OR REPLACE VIEW oms_main.dispatch_details         AS SELECT * FROM oms_leopards.dispatch_details;
CREATE OR REPLACE VIEW oms_main.dispatch_details_log     AS SELECT * FROM oms_leopards.dispatch_details_log;
CREATE OR REPLACE VIEW oms_main.dispatch_gatepass        AS SELECT * FROM oms_leopards.dispatch_gatepass;
CREATE OR REPLACE VIEW oms_main.dispatch_van_loading     AS SELECT * FROM oms_leopards.dispatch_van_loading;
CREATE OR REPLACE VIEW oms_main.dispatch_van_loading_log AS SELECT * FROM oms_leopards.dispatch_van_loading_log;
CREATE OR REPLACE VIEW oms_main.route_head               AS SELECT * FROM oms_leopards.route_head;
CREATE OR REPLACE VIEW oms_main.van_arrival              AS SELECT * FROM oms_leopards.van_arrival;
CREATE OR REPLACE VIEW oms_main_online.dispatch_gatepass    AS SELECT * FROM oms_leopards_online.dispatch_gatepass;
CREATE OR REPLACE VIEW oms_main_online.dispatch_van_loading AS SELECT * FROM oms_leopards_online.dispatch_van_loading;
CREATE OR REPLACE VIEW oms_syvifen.branch                AS SELECT * FROM oms_leopards.branch;
CREATE OR REPLACE VIEW oms_syvifen.city                  AS SELECT * FROM oms_leopards.city;
CREATE OR REPLACE VIEW oms_syvifen.oms_users             AS SELECT * FROM oms_leopards.oms_users;
CREATE OR REPLACE VIEW oms_syvifen_online.courier_receive  AS SELECT * FROM oms_leopards_online.courier_receive;
CREATE OR REPLACE VIEW oms_syvifen_online.dispatch_bag     AS SELECT * FROM oms_leopards_online.dispatch_bag;
CREATE OR REPLACE VIEW oms_syvifen_online.dispatch_details AS SELECT * FROM oms_leopards_online.dispatch_details;
