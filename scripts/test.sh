#!/bin/bash
# Builds every project of the solution and runs all tests under mono; ends with "N passed, N failed".
set -e
cd "$(dirname "$0")/.."
dotnet build Minonex.sln -nologo -v q
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
set +e
log=$(mktemp)
mono "$runner" tests/bin/Debug/net48/Minonex.Tests.dll -noshadow -parallel none | tee "$log"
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
