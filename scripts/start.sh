#!/bin/bash
# Builds the program, starts the engine stand-in (stubs/ProvEngine, port MINONEX_PROVENGINE_PORT or 19639), seeds the
# registry and starts the remoting host (programs/RemotingHost, port MINONEX_REMOTING_PORT or 19638), then
# the web host: mono-fastcgi-server4 behind nginx on 127.0.0.1:8080, serving the control panel (web/) at /admin.
# Runtime files go to run/; scripts/stop.sh stops it all.
set -e
cd "$(dirname "$0")/.."
root=$(pwd)
run=$root/run
mkdir -p "$run" web/bin
dotnet build Minonex.sln -nologo -v q >/dev/null
cp bin/Debug/net48/*.dll web/bin/
export MINONEX_PROVENGINE_PORT=${MINONEX_PROVENGINE_PORT:-19639}
export MINONEX_PROVENGINE_URL=tcp://localhost:$MINONEX_PROVENGINE_PORT/MinonexProvEngineService
nohup mono stubs/ProvEngine/bin/Debug/net48/ProvEngine.exe >"$run/engine.log" 2>&1 &
echo $! >"$run/engine.pid"
for i in $(seq 1 30); do
	if grep -q "stand-in at" "$run/engine.log"; then break; fi
	sleep 1
done
mono programs/RemotingHost/bin/Debug/net48/RemotingHost.exe --seed >"$run/remoting.log" 2>&1
nohup mono programs/RemotingHost/bin/Debug/net48/RemotingHost.exe >>"$run/remoting.log" 2>&1 &
echo $! >"$run/remoting.pid"
for i in $(seq 1 30); do
	if grep -q "remoting host listening" "$run/remoting.log"; then break; fi
	sleep 1
done
nohup fastcgi-mono-server4 /applications=/admin:"$root/web" /socket=tcp:127.0.0.1:9001 \
	>"$run/fastcgi.log" 2>&1 &
echo $! >"$run/fastcgi.pid"
cat >"$run/nginx.conf" <<CONF
daemon off; pid $run/nginx.pid; error_log $run/nginx.err;
events {}
http {
  access_log off;
  client_body_temp_path $run/b; fastcgi_temp_path $run/f; proxy_temp_path $run/p;
  uwsgi_temp_path $run/u; scgi_temp_path $run/s;
  server {
    listen 127.0.0.1:8080;
    location / {
      fastcgi_pass 127.0.0.1:9001;
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
    }
  }
}
CONF
nohup nginx -c "$run/nginx.conf" >"$run/nginx.log" 2>&1 &
for i in $(seq 1 30); do
	code=$(curl -s -o /dev/null -w '%{http_code}' http://127.0.0.1:8080/admin/ || true)
	if [ "$code" != "000" ] && [ "$code" != "502" ]; then break; fi
	sleep 1
done
echo "Minonex control panel: http://127.0.0.1:8080/admin/"
