#!/usr/bin/env bash
# Installs what is missing (Mono, Xvfb), builds everything and runs all tests under Mono and Xvfb.
set -euo pipefail
cd "$(dirname "$0")/.."
if ! command -v mono >/dev/null || ! command -v xvfb-run >/dev/null; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-complete xvfb xauth >/dev/null
fi
dotnet build RTDataManager.sln -c Release -nologo -v q
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
runner="$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
out=$(mktemp)
status=0
MONO_IOMAP=all xvfb-run -a mono "$runner" tests/RTDataManager.Tests/bin/Release/net48/RTDataManager.Tests.dll -noshadow -parallel none 2>&1 | tee "$out" || status=$?
# The plain closing line: passed and failed counts from the runner's summary.
awk -F'[:,]' '/Total: [0-9]+, Errors/ { t=$2; e=$4; f=$6; s=$8; printf "%d passed, %d failed\n", t-e-f-s, f+e }' "$out"
rm -f "$out"
exit $status
