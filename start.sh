#!/usr/bin/env bash
# Runs the search window as the accounting program starts it, on the current display:
#   ./start.sh ENTIDAD EMPRESA [Name=Value ...]
# It builds what is missing, starts the services (PostgreSQL with db/schema.sql, the SQL Server
# stand-in, the web services stand-in with the data file $WEB_DATA), writes the hand-off values
# (Entidad, Empresa, CS pointing at the SQL Server stand-in, and any Name=Value given), runs the
# program, waits for it and prints the values it saved back (Key, Carpeta, Notas, IdAgente).
set -euo pipefail
cd "$(dirname "$0")"
if [ $# -lt 2 ]; then
    echo "usage: ./start.sh ENTIDAD EMPRESA [Name=Value ...]" >&2
    exit 2
fi
[ -f src/bin/Release/net48/Busqueda_Avanzada.exe ] && [ -f stubs/Host/bin/Release/net48/Host.exe ] || ./build.sh
source stubs/services.sh
busqueda_start_services
busqueda_start_web
mono stubs/Host/bin/Release/net48/Host.exe src/bin/Release/net48/Busqueda_Avanzada.exe \
    "Entidad=$1" "Empresa=$2" "CS=$BUSQUEDA_CS" "${@:3}"
