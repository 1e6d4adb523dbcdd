#!/usr/bin/env bash
# Installs what is missing, starts MariaDB with the WEBADMIN schema, builds the site and serves src/
# through mono-fastcgi-server4 behind nginx on http://127.0.0.1:${PORT:-8080}/. Safe to run twice.
set -euo pipefail
root=$(cd "$(dirname "$0")" && pwd)
port=${PORT:-8080}
run=/tmp/edisnsdlresponse
mkdir -p "$run"

missing=()
for pkg in mono-devel mono-fastcgi-server4 nginx-light mariadb-server; do
    dpkg -s "$pkg" >/dev/null 2>&1 || missing+=("$pkg")
done
if [ ${#missing[@]} -gt 0 ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y "${missing[@]}"
fi

mysqladmin ping >/dev/null 2>&1 || service mariadb start
mysql <<SQL
CREATE DATABASE IF NOT EXISTS WEBADMIN;
CREATE USER IF NOT EXISTS 'webadmin'@'localhost' IDENTIFIED BY 'webadmin';
GRANT ALL ON WEBADMIN.* TO 'webadmin'@'localhost';
SQL
mysql WEBADMIN < "$root/db/WEBADMIN.sql"

dotnet build "$root/src/EDISNSDLResponse.csproj"

# The site caches the error codes at start: restart it so that it reads them anew.
if pkill -f fastcgi-mono-server4; then
    while pgrep -f fastcgi-mono-server4 >/dev/null; do sleep 0.5; done
fi
setsid nohup fastcgi-mono-server4 /applications=/:"$root/src" /socket=tcp:127.0.0.1:9000 >"$run/fastcgi.log" 2>&1 < /dev/null &

cat > "$run/nginx.conf" <<CONF
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events {}
http {
    access_log $run/nginx-access.log;
    server {
        listen 127.0.0.1:$port;
        root $root/src;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass 127.0.0.1:9000;
        }
    }
}
CONF
if [ -s "$run/nginx.pid" ] && kill -0 "$(cat "$run/nginx.pid")" 2>/dev/null; then
    nginx -c "$run/nginx.conf" -s reload
else
    nginx -c "$run/nginx.conf"
fi

for i in $(seq 60); do
    (exec 3<>/dev/tcp/127.0.0.1/9000) 2>/dev/null && exit 0
    sleep 1
done
echo "fastcgi-mono-server4 did not start: see $run/fastcgi.log" >&2
exit 1
