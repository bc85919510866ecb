#!/usr/bin/env bash
# Builds the register page and serves it: nginx on localhost:$PORT, fastcgi-mono-server4 behind it,
# PostgreSQL as the database. Installs what is missing from Debian's packages (run as root).
#   bash site.sh start   serves the site in the foreground, until Ctrl-C
#   bash site.sh test    serves it in the background, runs tests/ against it, stops what it started
set -euo pipefail
cd "$(dirname "$0")"
root=$PWD
mode=${1:-start}
port=${PORT:-8080}
fcgi_port=${FCGI_PORT:-9000}

# What the site needs: Mono with mcs (it compiles the .aspx at run time), its FastCGI server, nginx, PostgreSQL
need=()
command -v mono > /dev/null || need+=(mono-runtime)
command -v mcs > /dev/null || need+=(mono-mcs)
command -v fastcgi-mono-server4 > /dev/null || need+=(mono-fastcgi-server4)
command -v nginx > /dev/null || need+=(nginx)
command -v pg_ctlcluster > /dev/null || need+=(postgresql)
command -v curl > /dev/null || need+=(curl)
if ((${#need[@]})); then
    apt-get update -q
    apt-get install -y -q --no-install-recommends "${need[@]}"
fi

# The database: start PostgreSQL, create the role and database named in Web.config, load the schema
read -r pg_version pg_cluster pg_port pg_status _ < <(pg_lsclusters -h | head -n 1)
if [ "$pg_status" != online ]; then
    # The cluster is down, so its socket lock is stale (a server killed without shutdown); it would stop the start
    rm -f "/var/run/postgresql/.s.PGSQL.$pg_port.lock"
    pg_ctlcluster "$pg_version" "$pg_cluster" start
fi
connection=$(grep -o 'connectionString="[^"]*"' src/Web.config | head -n 1 | cut -d'"' -f2)
setting() { tr ';' '\n' <<< "$connection" | sed -n "s/^$1=//p"; }
db=$(setting Database) db_user=$(setting Username) db_password=$(setting Password)
as_postgres() { (cd / && runuser -u postgres -- psql -v ON_ERROR_STOP=1 -qAt "$@"); }
[ "$(as_postgres -c "SELECT 1 FROM pg_roles WHERE rolname = '$db_user'")" = 1 ] ||
    as_postgres -c "CREATE ROLE \"$db_user\" LOGIN PASSWORD '$db_password'"
if [ "$(as_postgres -c "SELECT 1 FROM pg_database WHERE datname = '$db'")" != 1 ]; then
    as_postgres -c "CREATE DATABASE \"$db\" OWNER \"$db_user\""
    PGPASSWORD=$db_password psql -v ON_ERROR_STOP=1 -q -h localhost -U "$db_user" -d "$db" -f db/schema.sql
fi

dotnet build src/Register.csproj -nologo -v q

# The host: fastcgi-mono-server4 serves src/ as the site's root, nginx passes every request to it
run=$(mktemp -d)
cat > "$run/nginx.conf" << EOF
daemon off;
user root;
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events {}
http {
    access_log off;
    server {
        listen 127.0.0.1:$port;
        root $root/src;
        index Default.aspx;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
            fastcgi_pass 127.0.0.1:$fcgi_port;
        }
    }
}
EOF
pids=()
stop() { ((${#pids[@]})) && kill "${pids[@]}" 2> /dev/null; wait; rm -rf "$run"; }
trap stop EXIT
trap 'exit 130' INT TERM
fastcgi-mono-server4 /applications=/:"$root"/src/ /socket=tcp:127.0.0.1:$fcgi_port > "$run/mono.log" 2>&1 &
pids+=($!)
nginx -c "$run/nginx.conf" &
pids+=($!)

for _ in $(seq 120); do
    curl -sf -o /dev/null "http://localhost:$port/" && break
    sleep 1
done
curl -sf -o /dev/null "http://localhost:$port/" || { cat "$run/mono.log" "$run/nginx-error.log"; exit 1; }

if [ "$mode" = test ]; then
    REGISTER_URL="http://localhost:$port/" \
        REGISTER_DB="Host=localhost;Database=$db;Username=$db_user;Password=$db_password" \
        dotnet test tests/Register.Tests.csproj -nologo
else
    echo "The register is served at http://localhost:$port/: sign in first at http://localhost:$port/Login.aspx. Ctrl-C stops it."
    wait
fi
