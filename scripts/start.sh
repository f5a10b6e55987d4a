#!/bin/bash
# Builds the program and starts it: the SQL Server stand-in (stubs/SqlServer, on 127.0.0.1:1433, which must be
# free), the engine stand-in (stubs/ProvEngine), the registry seed and the remoting host (programs/RemotingHost),
# then the web host: mono-fastcgi-server4 behind nginx on 127.0.0.1, serving the control panel
# (web/) at /admin. Settings (environment): MINONEX_HTTP_PORT (8080), MINONEX_FASTCGI_PORT (9001),
# MINONEX_PROVENGINE_PORT (19639), MINONEX_REMOTING_PORT (19638), MINONEX_RUN (run/: logs and pid files),
# MINONEX_WEB (web/: the site), MINONEX_HOST_STORE (run/hosts: the stand-ins' store), MINONEX_NO_BUILD=1 to skip the build. scripts/stop.sh stops it all.
# The File Manager web application (fmweb/) is served at /FMWeb by a second mono-fastcgi-server4 on a socket in
# the run folder, with Mono's Windows path mapping (its code names the site's folders C:\-style).
set -e
cd "$(dirname "$0")/.."
root=$(pwd)
run=${MINONEX_RUN:-$root/run}
web=${MINONEX_WEB:-$root/web}
http=${MINONEX_HTTP_PORT:-8080}
fastcgi=${MINONEX_FASTCGI_PORT:-9001}
mkdir -p "$run" "$web/bin"
[ "${MINONEX_NO_BUILD:-}" = 1 ] || dotnet build Minonex.sln -nologo -v q >/dev/null
cp bin/Debug/net48/*.dll "$web/bin/"
fmweb=$root/fmweb
mkdir -p "$fmweb/bin"
cp bin/Debug/net48/*.dll "$fmweb/bin/"
# the engine stand-in keeps its records in memory, so each start begins from new state: the previous start's own
# registry, stand-ins' store (with SQL Server's databases), installation folder (the sites' data) and MySQL data are
# made new; a folder that the caller names through the environment is used as given
[ -f "$run/engine.pid" ] && kill -0 "$(cat "$run/engine.pid")" 2>/dev/null && { echo "running: scripts/stop.sh first" >&2; exit 1; }
[ -n "${MONO_REGISTRY_PATH:-}" ] || rm -rf "$run/registry"
[ -n "${MINONEX_HOST_STORE:-}" ] || rm -rf "$run/hosts"
[ -n "${MINONEX_WVH:-}" ] || rm -rf "$root/run/wvh"
[ -n "${MINONEX_MYSQL:-}" ] || rm -rf "$run/mysql"
export MINONEX_PROVENGINE_PORT=${MINONEX_PROVENGINE_PORT:-19639}
export MINONEX_REMOTING_PORT=${MINONEX_REMOTING_PORT:-19638}
export MINONEX_PROVENGINE_URL=tcp://localhost:$MINONEX_PROVENGINE_PORT/MinonexProvEngineService
# Mono keeps the Windows registry in files: the seeded installation keys live beside the run files
export MONO_REGISTRY_PATH=${MONO_REGISTRY_PATH:-$run/registry}
# the stand-ins of Windows-only hosts (stubs/) keep their state in one store folder that every process shares
export MINONEX_HOST_STORE=${MINONEX_HOST_STORE:-$run/hosts}
# the Windows tools the servers run by bare name are found on the PATH, as in System32: regsvr32's and linkd's stand-ins
export PATH="$root/stubs/regsvr32/bin:$root/stubs/linkd:$PATH"
# the Windows folder whose System32 holds the tools the servers run by their full path (%windir%\System32\...):
# the stand-ins of xcacls and setacl (stubs/xcacls, stubs/setacl)
export windir="$root/stubs/Windows"
# the Windows sign-in of the processes, which Mono's SqlClient gives SQL Server for the code's trusted connections
# (Trusted_Connection=Yes) through GSSAPI's NTLM (Debian's gss-ntlmssp): a line DOMAIN:user:password
if [ -z "${NTLM_USER_FILE:-}" ]; then
	export NTLM_USER_FILE=$run/ntlm-user
	echo "$(hostname | tr a-z A-Z):$(id -un):minonex" >"$NTLM_USER_FILE"
fi

wait_for() {
	for i in $(seq 1 60); do
		if grep -q "$2" "$1" 2>/dev/null; then return 0; fi
		sleep 0.5
	done
	echo "not started: see $1" >&2
	return 1
}

# (with Mono's Windows path mapping: on an appliance the engine runs the servers in its own process, e.g. mail's,
# whose API scripts are named <InstallPath>\mailapi\<API>.api)
# the engine and the remoting host work in the run folder, whose c: folder is the system drive that the code's
# fixed Windows paths name (the permissions code's c:\perm.log, IIS's Inetpub folders of the default sites)
mkdir -p "$run/c:/Inetpub/wwwroot" "$run/c:/Inetpub/ftproot"
# SQL Server first (its databases in the store's sqlserver folder, a site's under the site's home, whose Windows
# paths it maps as the remoting host does); it stops here when another one holds the port
(cd "$run" && MONO_IOMAP=all exec nohup mono "$root/stubs/SqlServer/bin/Debug/net48/SqlServer.exe" >"$run/sqlserver.log" 2>&1) &
echo $! >"$run/sqlserver.pid"
wait_for "$run/sqlserver.log" "listening\|is taken"
grep -q listening "$run/sqlserver.log" || { cat "$run/sqlserver.log" >&2; rm -f "$run/sqlserver.pid"; exit 1; }
# MySQL for the tools' databases: MariaDB on run/mysql (its data folder and socket), which the seed names
export MINONEX_MYSQL=${MINONEX_MYSQL:-$run/mysql}
# (the tests' own when they run the start command: it stops only one it started)
if ! scripts/mariadb.sh running "$MINONEX_MYSQL"; then
	scripts/mariadb.sh start "$MINONEX_MYSQL"
	echo "$MINONEX_MYSQL" >"$run/mysql.folder"
fi
(cd "$run" && MONO_IOMAP=all exec nohup mono "$root/stubs/ProvEngine/bin/Debug/net48/ProvEngine.exe" >"$run/engine.log" 2>&1) &
echo $! >"$run/engine.pid"
wait_for "$run/engine.log" "stand-in at"
mono programs/RemotingHost/bin/Debug/net48/RemotingHost.exe --seed >"$run/remoting.log" 2>&1
# the PE installer's database steps (its installer's first three, as its setup runs them; its last, the COM+ step,
# stops at Mono's RegistrationHelper): the resource manager's, the configuration (the engine's GetDBConnection, with
# the cronjob account) and the statistics databases on SQL Server, each skipped when it is there
for step in ResourceManagerDBInstaller "ConfigurationDBInstaller $(hostname)" StatisticsDBInstaller; do
	mono programs/InstallerHost/bin/Debug/net48/InstallerHost.exe Minonex.Setup.CommonPEInstallClasses.$step \
		/sqlserver=localhost /scriptpath="$root/sql" /customeremail=admin@localhost >>"$run/installer.log" 2>&1 \
		|| { cat "$run/installer.log" >&2; exit 1; }
done
# the servers write Windows-style paths (Domains\site\ROOT) under the data path: Mono maps them to folders
(cd "$run" && MONO_IOMAP=all exec nohup mono "$root/programs/RemotingHost/bin/Debug/net48/RemotingHost.exe" >>"$run/remoting.log" 2>&1) &
echo $! >"$run/remoting.pid"
wait_for "$run/remoting.log" "remoting host listening"

nohup fastcgi-mono-server4 /applications=/admin:"$web" /socket=tcp:127.0.0.1:$fastcgi \
	>"$run/fastcgi.log" 2>&1 &
echo $! >"$run/fastcgi.pid"
# (its socket open to nginx's worker user; in the run folder, whose c: folder is the system drive of the permissions
# code's c:\perm.log)
(cd "$run" && umask 000 && MONO_IOMAP=all exec nohup fastcgi-mono-server4 /applications=/FMWeb:"$fmweb" /socket=unix:"$run/fmweb.sock" \
	>"$run/fmweb.log" 2>&1) &
echo $! >"$run/fmweb.pid"
cat >"$run/nginx.conf" <<CONF
daemon off; pid $run/nginx.pid; error_log $run/nginx.err;
events {}
http {
  access_log off;
  client_body_temp_path $run/b; fastcgi_temp_path $run/f; proxy_temp_path $run/p;
  uwsgi_temp_path $run/u; scgi_temp_path $run/s;
  server {
    listen 127.0.0.1:$http;
    location /FMWeb/ {
      fastcgi_pass unix:$run/fmweb.sock;
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
    }
    location / {
      fastcgi_pass 127.0.0.1:$fastcgi;
      fastcgi_index default.aspx;
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
    }
  }
}
CONF
nohup nginx -c "$run/nginx.conf" >"$run/nginx.log" 2>&1 &
for i in $(seq 1 120); do
	code=$(curl -s -o /dev/null -w '%{http_code}' http://127.0.0.1:$http/admin/login/Login.aspx || true)
	fmcode=$(curl -s -o /dev/null -w '%{http_code}' http://127.0.0.1:$http/FMWeb/timeout.aspx || true)
	if [ "$code" != "000" ] && [ "$code" != "502" ] && [ "$fmcode" != "000" ] && [ "$fmcode" != "502" ]; then break; fi
	sleep 0.5
done
echo "Minonex control panel: http://127.0.0.1:$http/admin/"
