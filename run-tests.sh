#!/bin/bash
# Builds the program and its tests, then runs the tests under Xvfb with a HOME of their own.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build tests/oblaria.Tests/oblaria.Tests.csproj -nologo -v quiet
home=$(mktemp -d)
cd tests/oblaria.Tests/bin/Debug/net48
status=0
HOME="$home" MONO_IOMAP=all xvfb-run -a -s "-screen 0 1280x900x24" mono xunit.console.exe oblaria.Tests.dll -noshadow "$@" | tee "$home/test.log" || status=$?
summary=$(grep -o "Total: [0-9]*, Errors: [0-9]*, Failed: [0-9]*, Skipped: [0-9]*" "$home/test.log" | tail -1 || true)
if [ -n "$summary" ]; then
  set -- $(echo "$summary" | tr -dc '0-9 ')
  echo "$(( $1 - $2 - $3 - $4 )) passed, $(( $2 + $3 )) failed, $4 skipped"
fi
rm -rf "$home"
exit $status
