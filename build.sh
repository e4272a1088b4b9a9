#!/usr/bin/env bash
# Builds the program (with the in-process stand-ins and AlphaQR beside it), the host stand-in,
# the SQL Server and web services stand-ins, and the tests, in Release.
set -euo pipefail
cd "$(dirname "$0")"
for project in tests/Busqueda_Avanzada.Tests stubs/Host stubs/SqlServerStandIn stubs/WebServicesStandIn; do
    dotnet build "$project" -c Release -nologo -v quiet -clp:"ErrorsOnly;NoSummary"
done
