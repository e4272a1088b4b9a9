# Sourced by start.sh and .ci/run: starts, once, what stands in here for the servers the program
# reaches, and exports the variables that point at them.
#   - PostgreSQL (a cluster owned by the user "busqueda") with db/schema.sql loaded;
#   - the SQL Server stand-in (stubs/SqlServerStandIn) on 127.0.0.1:$TDS_PORT, handing calls to it;
#   - the web services stand-in (stubs/WebServicesStandIn) on 127.0.0.1:443 with the data file
#     $WEB_DATA, the program's host names pointed at it and its certificate trusted by Mono.
# Expects the stand-ins built in Release (see README).
BUSQUEDA_ROOT=$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)
BUSQUEDA_RUN=${BUSQUEDA_RUN:-/tmp/busqueda}
TDS_PORT=${TDS_PORT:-14330}
WEB_DATA=${WEB_DATA:-$BUSQUEDA_ROOT/stubs/WebServicesStandIn/example-data.json}
export PGHOST=$BUSQUEDA_RUN PGPORT=${PGPORT:-55432} PGUSER=busqueda PGDATABASE=${BUSQUEDA_DB:-contable}
export BUSQUEDA_CS="Data Source=127.0.0.1,$TDS_PORT;Initial Catalog=AlphaContable;User ID=sa;Password=sa"
export DESPACHOS_URL=${DESPACHOS_URL:-https://localhost}
export MONO_IOMAP=all

busqueda_as_pg() {
    if [ "$(id -u)" = 0 ]; then su busqueda -s /bin/bash -c "$*"; else bash -c "$*"; fi
}

busqueda_start_services() {
    local pgbin
    pgbin=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -n 1)
    mkdir -p "$BUSQUEDA_RUN" && chmod 1777 "$BUSQUEDA_RUN"
    if [ "$(id -u)" = 0 ] && ! id busqueda >/dev/null 2>&1; then useradd -m busqueda; fi
    if [ ! -f "$BUSQUEDA_RUN/pg/PG_VERSION" ]; then
        busqueda_as_pg "$pgbin/initdb -D $BUSQUEDA_RUN/pg -A trust -U busqueda >/dev/null"
    fi
    if ! "$pgbin/pg_isready" -q -h "$PGHOST" -p "$PGPORT"; then
        busqueda_as_pg "$pgbin/pg_ctl -D $BUSQUEDA_RUN/pg -o '-k $BUSQUEDA_RUN -p $PGPORT -c listen_addresses=' -l $BUSQUEDA_RUN/pg.log -w start >/dev/null"
    fi
    if ! psql -d postgres -tAc "SELECT 1 FROM pg_database WHERE datname='$PGDATABASE'" | grep -q 1; then
        createdb "$PGDATABASE"
        psql -q -X -v ON_ERROR_STOP=1 -f "$BUSQUEDA_ROOT/db/schema.sql"
    fi
    if ! (exec 3<>"/dev/tcp/127.0.0.1/$TDS_PORT") 2>/dev/null; then
        nohup dotnet "$BUSQUEDA_ROOT/stubs/SqlServerStandIn/bin/Release/net10.0/SqlServerStandIn.dll" "$TDS_PORT" \
            "Host=$PGHOST;Port=$PGPORT;Database=$PGDATABASE;Username=$PGUSER" >"$BUSQUEDA_RUN/tds-$TDS_PORT.log" 2>&1 &
        echo $! >"$BUSQUEDA_RUN/tds-$TDS_PORT.pid"
        for _ in $(seq 50); do (exec 3<>"/dev/tcp/127.0.0.1/$TDS_PORT") 2>/dev/null && break; sleep 0.2; done
    fi
}

# Points the program's host names at this machine, trusts the local certificate in Mono and sets
# BUSQUEDA_WEB_PFX (root only: /etc/hosts and port 443).
busqueda_https_setup() {
    export BUSQUEDA_WEB_PFX
    BUSQUEDA_WEB_PFX=$(bash "$BUSQUEDA_ROOT/stubs/WebServicesStandIn/https-setup.sh" "$BUSQUEDA_RUN/certs" | tail -n 1)
}

# (Re)starts the web services stand-in on 443 with the data file $WEB_DATA.
busqueda_start_web() {
    busqueda_https_setup
    if [ -f "$BUSQUEDA_RUN/web.pid" ]; then kill "$(cat "$BUSQUEDA_RUN/web.pid")" 2>/dev/null || true; sleep 0.5; fi
    nohup dotnet "$BUSQUEDA_ROOT/stubs/WebServicesStandIn/bin/Release/net10.0/WebServicesStandIn.dll" "$WEB_DATA" \
        --cert "$BUSQUEDA_WEB_PFX" --sessions "$BUSQUEDA_RUN/web-sessions.txt" >"$BUSQUEDA_RUN/web.log" 2>&1 &
    echo $! >"$BUSQUEDA_RUN/web.pid"
    for _ in $(seq 50); do (exec 3<>/dev/tcp/127.0.0.1/443) 2>/dev/null && break; sleep 0.2; done
}
