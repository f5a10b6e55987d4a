#!/bin/bash
# MySQL for the tools' databases (Power Tools): Debian's MariaDB server on a data folder and socket of its own.
#   scripts/mariadb.sh start <folder>   makes <folder>/data (first time), starts mariadbd on <folder>/mysql.sock
#                                       (no network), with the root user minonex / minonex that the seed
#                                       (RemotingHost --seed) names; <folder>/bin/mysql is the client on that socket,
#                                       as MySQLBackendLib runs <MysqlPath>\bin\mysql (MysqlPath: <folder>/)
#   scripts/mariadb.sh stop <folder>
#   scripts/mariadb.sh running <folder>  succeeds when its server runs
set -e
dir=$(mkdir -p "$2" && cd "$2" && pwd)
sock=$dir/mysql.sock
if [ "$1" = running ]; then
	[ -f "$dir/mysqld.pid" ] && kill -0 "$(cat "$dir/mysqld.pid")" 2>/dev/null
	exit
fi
if [ "$1" = stop ]; then
	[ -f "$dir/mysqld.pid" ] && kill "$(cat "$dir/mysqld.pid")" 2>/dev/null || true
	rm -f "$dir/mysqld.pid"
	exit 0
fi
mkdir -p "$dir/bin"
printf '#!/bin/sh\nexec mariadb --no-defaults --socket=%s "$@"\n' "$sock" >"$dir/bin/mysql"
chmod +x "$dir/bin/mysql"
fresh=
if [ ! -d "$dir/data/mysql" ]; then
	mariadb-install-db --no-defaults --datadir="$dir/data" --user="$(id -un)" --auth-root-authentication-method=normal \
		--skip-test-db >"$dir/install.log" 2>&1
	fresh=1
fi
nohup mariadbd --no-defaults --datadir="$dir/data" --socket="$sock" --skip-networking --user="$(id -un)" \
	--pid-file="$dir/mysqld.pid" --log-error="$dir/mysqld.log" >/dev/null 2>&1 &
for i in $(seq 1 60); do
	[ -S "$sock" ] && "$dir/bin/mysql" -uroot -e "select 1" >/dev/null 2>&1 && break
	sleep 0.5
done
if [ -n "$fresh" ]; then
	"$dir/bin/mysql" -uroot -e "CREATE USER 'minonex'@'localhost' IDENTIFIED BY 'minonex';
		GRANT ALL ON *.* TO 'minonex'@'localhost' WITH GRANT OPTION; FLUSH PRIVILEGES;"
fi
"$dir/bin/mysql" -uminonex -pminonex -e "select 1" >/dev/null
