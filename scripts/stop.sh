#!/bin/bash
# Stops what scripts/start.sh started (MINONEX_RUN names its run folder, run/ by default).
cd "$(dirname "$0")/.."
run=${MINONEX_RUN:-run}
for name in nginx fastcgi fmweb remoting engine sqlserver; do
	[ -f "$run/$name.pid" ] && kill "$(cat "$run/$name.pid")" 2>/dev/null
	rm -f "$run/$name.pid"
done
[ -f "$run/mysql.folder" ] && scripts/mariadb.sh stop "$(cat "$run/mysql.folder")"
rm -f "$run/mysql.folder"
echo "stopped"
