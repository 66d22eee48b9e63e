#!/usr/bin/env bash
# NavDesk database setup: install MariaDB when missing, start it, create the
# application user of App.config and load db/schema.sql and db/seed.sql.
#
# Run as root (CI and by hand). Idempotent: running it again changes nothing.
#
# The server runs with lower_case_table_names=1: the queries name some tables in
# mixed case (oms_leopards.COURIER_RECEIVE, dispatch_Details, Route_head, VAN,
# ELROLIA.book_dispatch ...) while the schema creates them in lower case. The
# option is passed on the server's command line and also written to
# /etc/mysql/mariadb.conf.d/99-navdesk.cnf, so a server started another way
# (service mariadb start) runs with it too.
set -euo pipefail

DB_DIR="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
DB_USER="navdesk"
DB_PASS="navdesk"
LOG_FILE="${NAVDESK_DB_LOG:-/var/log/navdesk-mariadb.log}"

log() { echo "[db/setup] $*"; }

if [ "$(id -u)" -ne 0 ]; then
  echo "[db/setup] must run as root" >&2
  exit 1
fi

# 1. Install Debian's mariadb-server when no server binary is present.
if ! command -v mariadbd >/dev/null 2>&1 && ! command -v mysqld >/dev/null 2>&1 \
   && [ ! -x /usr/sbin/mariadbd ] && [ ! -x /usr/sbin/mysqld ]; then
  log "installing mariadb-server"
  export DEBIAN_FRONTEND=noninteractive
  apt-get update
  apt-get install -y mariadb-server
fi

# Client programs (the server package pulls them in).
MYSQL="$(command -v mariadb || command -v mysql)"
MYSQLADMIN="$(command -v mariadb-admin || command -v mysqladmin)"
MYSQLD_SAFE="$(command -v mariadbd-safe || command -v mysqld_safe)"

# 2. Server option file.
if [ -d /etc/mysql/mariadb.conf.d ]; then
  CNF=/etc/mysql/mariadb.conf.d/99-navdesk.cnf
  if [ ! -f "$CNF" ] || ! grep -q '^lower_case_table_names *= *1' "$CNF"; then
    log "writing $CNF"
    printf '# Written by NavDesk db/setup.sh\n[mysqld]\nlower_case_table_names = 1\n' > "$CNF"
  fi
fi

ping_server() { "$MYSQLADMIN" --connect-timeout=2 ping >/dev/null 2>&1; }

start_server() {
  mkdir -p /run/mysqld
  chown mysql:mysql /run/mysqld
  # A data directory that was never initialised (no mysql system database).
  if [ ! -d /var/lib/mysql/mysql ]; then
    log "initialising the data directory"
    if command -v mariadb-install-db >/dev/null 2>&1; then
      mariadb-install-db --user=mysql --datadir=/var/lib/mysql --lower-case-table-names=1 >/dev/null
    else
      mysql_install_db --user=mysql --datadir=/var/lib/mysql --lower-case-table-names=1 >/dev/null
    fi
  fi
  log "starting the server ($MYSQLD_SAFE, log $LOG_FILE)"
  # setsid + nohup: the server keeps running after this script (and its shell) ends.
  setsid nohup "$MYSQLD_SAFE" --user=mysql --lower-case-table-names=1 \
    >>"$LOG_FILE" 2>&1 < /dev/null &
}

wait_for_server() {
  local i
  for i in $(seq 1 60); do
    if ping_server; then return 0; fi
    sleep 1
  done
  echo "[db/setup] the server did not answer mysqladmin ping within 60 s; see $LOG_FILE" >&2
  exit 1
}

# 3. Start the server when it does not answer.
if ! ping_server; then
  start_server
  wait_for_server
fi

# A server that was already running without the option cannot serve the
# mixed-case table names: restart it with the option.
LCTN="$("$MYSQL" -N -B -e 'SELECT @@lower_case_table_names')"
if [ "$LCTN" != "1" ]; then
  log "the running server has lower_case_table_names=$LCTN; restarting it with 1"
  "$MYSQLADMIN" shutdown
  for i in $(seq 1 60); do ping_server || break; sleep 1; done
  start_server
  wait_for_server
  LCTN="$("$MYSQL" -N -B -e 'SELECT @@lower_case_table_names')"
  if [ "$LCTN" != "1" ]; then
    echo "[db/setup] could not start the server with lower_case_table_names=1" >&2
    exit 1
  fi
fi
log "server is up (lower_case_table_names=$LCTN)"

# 4. Application user (App.config: uid=navdesk;pwd=navdesk;server=localhost).
#    ALL on *.*: the views in oms_courier / oms_main / oms_syvifen reach across
#    databases.
"$MYSQL" <<SQL
CREATE USER IF NOT EXISTS '${DB_USER}'@'localhost' IDENTIFIED BY '${DB_PASS}';
CREATE USER IF NOT EXISTS '${DB_USER}'@'127.0.0.1' IDENTIFIED BY '${DB_PASS}';
CREATE USER IF NOT EXISTS '${DB_USER}'@'::1'       IDENTIFIED BY '${DB_PASS}';
ALTER USER '${DB_USER}'@'localhost' IDENTIFIED BY '${DB_PASS}';
ALTER USER '${DB_USER}'@'127.0.0.1' IDENTIFIED BY '${DB_PASS}';
ALTER USER '${DB_USER}'@'::1'       IDENTIFIED BY '${DB_PASS}';
GRANT ALL PRIVILEGES ON *.* TO '${DB_USER}'@'localhost';
GRANT ALL PRIVILEGES ON *.* TO '${DB_USER}'@'127.0.0.1';
GRANT ALL PRIVILEGES ON *.* TO '${DB_USER}'@'::1';
FLUSH PRIVILEGES;
SQL
log "user ${DB_USER} ready"

# 5. Schema and seed.
"$MYSQL" < "$DB_DIR/schema.sql"
log "schema loaded"
"$MYSQL" < "$DB_DIR/seed.sql"
log "seed loaded (log in as admin / admin123)"
