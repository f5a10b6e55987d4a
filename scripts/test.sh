#!/bin/bash
# Builds every project of the solution and runs all tests under mono, over a registry and a stand-ins' store of
# their own (run/test); ends with "N passed, N failed".
set -e
cd "$(dirname "$0")/.."
dotnet build Minonex.sln -nologo -v q
# the tests' own registry, stand-ins' store and installation folder (run/test, made new each run), seeded as
# README's start seeds them, so that no test reads what an earlier run or the start command left on this machine
export MONO_REGISTRY_PATH=$(pwd)/run/test/registry
export MINONEX_HOST_STORE=$(pwd)/run/test/hosts
export MINONEX_WVH=$(pwd)/run/test/wvh
rm -rf run/test
mkdir -p "$MONO_REGISTRY_PATH" "$MINONEX_HOST_STORE"
# the Windows sign-in that SqlClient gives SQL Server's stand-in, which the tests' start (scripts/start.sh) runs over
# their store: SQL Server's port is fixed, so the tests need start.sh's own stopped (scripts/stop.sh)
export NTLM_USER_FILE=$(pwd)/run/test/ntlm-user
echo "$(hostname | tr a-z A-Z):$(id -un):minonex" >"$NTLM_USER_FILE"
# MySQL for the tools' databases: the tests' own MariaDB (run/test/mysql), stopped when they end
export MINONEX_MYSQL=$(pwd)/run/test/mysql
scripts/mariadb.sh start "$MINONEX_MYSQL"
trap 'scripts/mariadb.sh stop "$MINONEX_MYSQL"' EXIT
# (its databases' folders are linked into a site's by linkd, a Windows tool the code runs by name: its stand-in)
export PATH="$(pwd)/stubs/linkd:$PATH"
mono programs/RemotingHost/bin/Debug/net48/RemotingHost.exe --seed >/dev/null
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
# Mono keeps the current user's registry (ASP.NET's generated keys) under the home folder: one of the run's own
export HOME=$(pwd)/run/test/home
mkdir -p "$HOME"
set +e
log=$(mktemp)
mono "$runner" tests/bin/Debug/net48/Minonex.Tests.dll -noshadow -appdomains denied -parallel none | tee "$log"
status=${PIPESTATUS[0]}
set -e
line=$(grep -E "Total: [0-9]+" "$log" | tail -1)
rm -f "$log"
total=$(echo "$line" | sed -E 's/.*Total: ([0-9]+).*/\1/')
failed=$(echo "$line" | sed -E 's/.*Failed: ([0-9]+).*/\1/')
errors=$(echo "$line" | sed -E 's/.*Errors: ([0-9]+).*/\1/')
skipped=$(echo "$line" | sed -E 's/.*Skipped: ([0-9]+).*/\1/')
echo "$((total - failed - skipped)) passed, $((failed + errors)) failed"
[ -n "$line" ] && [ "$status" = 0 ] && [ "$failed" = 0 ] && [ "$errors" = 0 ]
