#!/bin/bash
# Stops what scripts/start.sh started.
cd "$(dirname "$0")/.."
[ -f run/nginx.pid ] && kill "$(cat run/nginx.pid)" 2>/dev/null
[ -f run/fastcgi.pid ] && kill "$(cat run/fastcgi.pid)" 2>/dev/null
[ -f run/engine.pid ] && kill "$(cat run/engine.pid)" 2>/dev/null
[ -f run/remoting.pid ] && kill "$(cat run/remoting.pid)" 2>/dev/null
rm -f run/nginx.pid run/fastcgi.pid run/engine.pid run/remoting.pid
echo "stopped"
