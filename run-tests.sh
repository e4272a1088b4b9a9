#!/usr/bin/env bash
# Builds everything, starts the services the tests need (PostgreSQL, the SQL Server stand-in,
# local HTTPS for the web services stand-in, Xvfb when there is no display), runs the tests under
# Mono and ends with the line "N passed, N failed".
set -euo pipefail
cd "$(dirname "$0")"
./build.sh
source stubs/services.sh
busqueda_start_services
busqueda_https_setup
# The tests start the web services stand-in themselves, with their own data.
if [ -f "$BUSQUEDA_RUN/web.pid" ]; then kill "$(cat "$BUSQUEDA_RUN/web.pid")" 2>/dev/null || true; fi
if [ -z "${DISPLAY:-}" ]; then
    Xvfb :97 -screen 0 1600x1200x24 >/dev/null 2>&1 &
    export DISPLAY=:97
    sleep 1
fi
packages=${NUGET_PACKAGES:-$(dotnet nuget locals global-packages -l | sed "s/^global-packages: //")}
result=${TEST_RESULT:-$BUSQUEDA_RUN/TestResult.xml}
rm -f "$result"
status=0
mono "$packages/nunit.consolerunner/3.16.3/tools/nunit3-console.exe" --noheader --workers=1 --work="$BUSQUEDA_RUN" \
    --result="$result" tests/Busqueda_Avanzada.Tests/bin/Release/net48/Busqueda_Avanzada.Tests.dll "$@" || status=$?
if [ ! -f "$result" ]; then echo "0 passed, 1 failed"; exit 1; fi
passed=$(grep -o '<test-run [^>]*' "$result" | grep -o ' passed="[0-9]*"' | grep -o '[0-9]*')
failed=$(grep -o '<test-run [^>]*' "$result" | grep -o ' failed="[0-9]*"' | grep -o '[0-9]*')
echo "$passed passed, $failed failed"
[ "$status" = 0 ] && [ "$failed" = 0 ]
