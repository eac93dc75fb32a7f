#!/usr/bin/env bash
# Stands in for SQL Server: Debian's PostgreSQL on localhost, with the role and database zalvirio
# and SQL Server's built-in isnull(), which ConnectionStringSqlServer.GetMaxId emits.
# Idempotent: installs, creates and starts only what is missing.
set -euo pipefail
if ! ls /usr/lib/postgresql/*/bin/postgres >/dev/null 2>&1; then
    apt-get update -q
    DEBIAN_FRONTEND=noninteractive apt-get install -y -q postgresql
fi
version=$(ls /usr/lib/postgresql | sort -n | tail -1)
pg_lsclusters -h | grep -q "^$version main " || pg_createcluster "$version" main
pg_lsclusters -h | grep -q "^$version main .* online" || pg_ctlcluster "$version" main start
runuser -u postgres -- psql -q -v ON_ERROR_STOP=1 <<'SQL'
SELECT 'CREATE ROLE zalvirio LOGIN PASSWORD ''zalvirio''' WHERE NOT EXISTS (SELECT FROM pg_roles WHERE rolname = 'zalvirio')\gexec
SELECT 'CREATE DATABASE zalvirio OWNER zalvirio' WHERE NOT EXISTS (SELECT FROM pg_database WHERE datname = 'zalvirio')\gexec
\c zalvirio
CREATE OR REPLACE FUNCTION isnull(anyelement, anyelement) RETURNS anyelement LANGUAGE sql IMMUTABLE AS 'SELECT coalesce($1, $2)';
SQL
