-- NavDesk seed: the least data a new user needs to log in.
-- Idempotent (INSERT IGNORE on primary / unique keys): loading it again adds nothing.
--
-- Log in as admin / admin123. The user's default_city_id (1001) is also its
-- branch id, so the city and the branch share the id. A 4-digit id, because the
-- NGP screen builds a 13-digit gatepass id from it: 1001 + yyMMdd + '000'.

SET NAMES utf8mb4;

INSERT IGNORE INTO oms_leopards.city
  (city_id, city_name, city_short_name, city_id_mbag, barcode, zone, is_deleted)
VALUES
  (1001, 'KARACHI', 'KHI', 1001, 'KI', 'SOUTH', 0);

INSERT IGNORE INTO oms_leopards.branch
  (branch_id, branch_code, branch_name, zone, billing_branch_id, is_deleted)
VALUES
  (1001, 'KHI', 'KARACHI', 'SOUTH', 1001, 0);

INSERT IGNORE INTO oms_leopards.oms_users
  (user_id, user_name, user_password, user_email, user_type, default_city_id, other_city_ids,
   app_name, app_id, is_active, is_online, created_by)
VALUES
  (1, 'admin', 'admin123', '', 'L', 1001, '1001',
   'NAV', '1', 1, 0, 'seed');
