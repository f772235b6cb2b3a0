#!/usr/bin/env bash
# Stand-in for the SQL Server the library was written for: starts a fresh, empty PostgreSQL on
# 127.0.0.1:5432 with trust authentication, and returns once it answers.
set -e
bin=$(ls -d /usr/lib/postgresql/*/bin 2>/dev/null | sort -V | tail -n 1)
if [ ! -x "$bin/initdb" ]; then
    apt-get update -q && DEBIAN_FRONTEND=noninteractive apt-get install -yq postgresql
    bin=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -n 1)
fi
data="${TMPDIR:-/tmp}/scheduler-postgres"
if [ -d "$data" ]; then
    runuser -u postgres -- "$bin/pg_ctl" -D "$data" -m fast stop >/dev/null 2>&1 || true
    rm -rf "$data"
fi
mkdir -p "$data" && chown postgres "$data"
runuser -u postgres -- "$bin/initdb" -D "$data" --auth=trust -U postgres -E UTF8 >/dev/null
runuser -u postgres -- "$bin/pg_ctl" -D "$data" -w -l "$data/log" start \
    -o "-c listen_addresses=127.0.0.1 -p 5432 -k $data" >/dev/null
