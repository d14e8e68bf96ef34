#!/usr/bin/env bash
# Builds the site and serves it on http://127.0.0.1:$PORT (default 8080): nginx in front of
# fastcgi-mono-server4 (on $PORT+1), both bound to 127.0.0.1. Runs until Ctrl-C, then stops both.
set -e
cd "$(dirname "$0")"
PORT=${PORT:-8080}
FCGI_PORT=${FCGI_PORT:-$((PORT + 1))}
SITE_ROOT=$PWD/003_calvonoControllers
dotnet build "$SITE_ROOT/calvono.csproj" -nologo -v q
TMP=$(mktemp -d)
cat > "$TMP/nginx.conf" <<CONF
daemon off;
pid $TMP/nginx.pid;
error_log $TMP/error.log;
events {}
http {
    access_log off;
    client_body_temp_path $TMP/body;
    fastcgi_temp_path $TMP/fastcgi;
    proxy_temp_path $TMP/proxy;
    uwsgi_temp_path $TMP/uwsgi;
    scgi_temp_path $TMP/scgi;
    server {
        listen 127.0.0.1:$PORT;
        location / {
            root $SITE_ROOT;
            fastcgi_pass 127.0.0.1:$FCGI_PORT;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
CONF
fastcgi-mono-server4 /applications=/:"$SITE_ROOT" /socket=tcp:127.0.0.1:$FCGI_PORT &
FCGI=$!
nginx -c "$TMP/nginx.conf" &
NGINX=$!
trap 'kill $NGINX $FCGI 2>/dev/null; wait; rm -rf "$TMP"' EXIT INT TERM
echo "Serving http://127.0.0.1:$PORT/ (Ctrl-C stops)"
wait
