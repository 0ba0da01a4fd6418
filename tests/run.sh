#!/usr/bin/env bash
# Builds the solution, then runs every test under Mono inside Xvfb with xunit's net48 console
# runner, in a fresh HOME (Mono's registry, the settings and the log live there). Ends with
# "N passed, N failed".
set -uo pipefail
cd "$(dirname "$0")/.."
dotnet build BellaRex.slnx -nologo -v q || exit 1
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
runner="$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
export HOME=$(mktemp -d) MONO_IOMAP=all
out="$HOME/xunit.out"
xvfb-run -a mono "$runner" tests/bin/Debug/net48/BellaRex.Tests.dll -noshadow 2>&1 | tee "$out"
status=${PIPESTATUS[0]}
awk '/Total:/ { gsub(",", ""); for (i = 1; i < NF; i++) n[$i] += $(i + 1) }
     END { print n["Total:"] - n["Failed:"] - n["Errors:"] - n["Skipped:"] " passed, " n["Failed:"] + n["Errors:"] " failed" }' "$out"
exit $status
