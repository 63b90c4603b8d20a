#!/usr/bin/env bash
# The test command: installs Mono when it is missing, builds every project and the msi.dll
# stand-in, runs the tests under Mono, prints "N passed, N failed" and fails when a test fails.
set -uo pipefail
cd "$(dirname "$0")"
if ! command -v mono >/dev/null; then
    sudo=$([ "$(id -u)" = 0 ] || echo sudo)
    $sudo apt-get update -q && DEBIAN_FRONTEND=noninteractive $sudo apt-get install -y -q mono-devel || exit 1
fi
dotnet build tests/Tests.csproj -nologo -v q || exit 1
out=tests/bin/Debug/net48
gcc -shared -fPIC -o "$out/libmsi.so" stubs/msi/msi.c || exit 1
packages=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
runner="$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
# A new home for each run: plans, settings and credentials go to its data folders, and the
# stand-ins' cloud accounts and NAS to its folder transport.
home=$(mktemp -d)
HOME="$home" WDTRANSPORT_ROOT="$home/transport" mono "$runner" "$out/Tests.dll" -noshadow | tee "$home/log"
status=${PIPESTATUS[0]}
summary=$(grep -o 'Total: [0-9]*, Errors: [0-9]*, Failed: [0-9]*, Skipped: [0-9]*' "$home/log" | tail -n 1)
read -r total errors failed skipped <<<"$(echo "$summary" | tr -dc '0-9 ' | tr -s ' ')"
if [ -z "$summary" ]; then
    echo "0 passed, 1 failed (the runner ended without its totals)"
    exit 1
fi
echo "$((total - failed - skipped)) passed, $((failed + errors)) failed"
[ "$status" = 0 ] && [ "$failed" = 0 ] && [ "$errors" = 0 ]
