#!/usr/bin/env bash
# Builds every project, starts the web apps (serve.sh) and runs the tests under Mono;
# ends with "N passed, N failed" alone on a line.
set -uo pipefail
cd "$(dirname "$0")"
dotnet build ServiceDesk.sln -nologo -v q || exit 1
# the tests call the web apps: start them for the run
export WORKFLOW_DATA=${WORKFLOW_DATA:-$(mktemp -d)}
./serve.sh start
trap './serve.sh stop' EXIT
runner=$(find "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3" -name xunit.console.exe -path '*net472*' | head -n 1)
out=$(mktemp)
# the form designer's test paints Windows Forms controls: they need a display (Xvfb)
xvfb-run -a mono "$runner" tests/bin/Debug/ServiceDesk.Tests.dll -noshadow 2>&1 | tee "$out"
status=${PIPESTATUS[0]}
total=$(sed -n 's/.*Total: \([0-9]*\),.*/\1/p' "$out" | tail -n 1)
failed=$(sed -n 's/.*Errors: \([0-9]*\), Failed: \([0-9]*\),.*/\1 \2/p' "$out" | tail -n 1 | awk '{print $1 + $2}')
skipped=$(sed -n 's/.*Skipped: \([0-9]*\),.*/\1/p' "$out" | tail -n 1)
rm -f "$out"
echo "$(( ${total:-0} - ${failed:-0} - ${skipped:-0} )) passed, ${failed:-0} failed"
[ -n "$total" ] && [ "$status" -eq 0 ]
