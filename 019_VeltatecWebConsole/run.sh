#!/usr/bin/env bash
# Starts the web console on http://127.0.0.1:8080/ with what it needs: MariaDB (the database and user
# of Web.config), the MQTT broker, fastcgi-mono-server4 on 127.0.0.1:9000 and nginx in front of it
# (MONO_IOMAP=all: the Archive pages name the Modbus and sensor log folders with backslashes).
# "run.sh stop" stops the web server and nginx again.
set -euo pipefail
cd "$(dirname "$0")"
site=$PWD
stop() {
    for p in /tmp/veltatec-web-nginx.pid /tmp/veltatec-web-fastcgi.pid; do
        [ -f "$p" ] && kill "$(cat "$p")" 2>/dev/null || true
        rm -f "$p"
    done
}
stop
[ "${1:-}" = stop ] && exit 0
# Scripts and styles from npm, again when package-lock.json has changed since the last install.
[ node_modules/.package-lock.json -nt package-lock.json ] || npm install --no-audit --no-fund
dotnet build -v q -nologo -clp:ErrorsOnly Veltatec.WebConsole.csproj
# Table names case-insensitive, as on the analyser's Windows (the services name some tables in mixed case).
cnf=/etc/mysql/mariadb.conf.d/99-veltatec.cnf
[ -f $cnf ] || { printf '[mysqld]\nlower_case_table_names=1\n' > $cnf; service mariadb stop >/dev/null 2>&1 || true; }
service mariadb start >/dev/null
until mariadb-admin ping --silent; do sleep 0.5; done
mariadb -e "CREATE DATABASE IF NOT EXISTS veltatec; CREATE USER IF NOT EXISTS 'veltatec'@'127.0.0.1' IDENTIFIED BY 'veltatec'; GRANT ALL ON veltatec.* TO 'veltatec'@'127.0.0.1';"
(cd .. && { kill -0 "$(cat /tmp/veltatec-mosquitto.pid 2>/dev/null)" 2>/dev/null || mosquitto -d -c .ci/mosquitto.conf; })
MONO_IOMAP=all fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:9000 /printlog=false >/tmp/veltatec-web-fastcgi.log 2>&1 &
echo $! > /tmp/veltatec-web-fastcgi.pid
mkdir -p /tmp/veltatec-web-nginx
nginx -p "$site" -c "$site/nginx.conf"
# The first request starts the application (it migrates the database on start).
until curl -sf -o /dev/null --max-time 120 http://127.0.0.1:8080/Settings; do sleep 1; done
echo "Web console: http://127.0.0.1:8080/"
