#!/usr/bin/env bash
# Starts or stops the web apps on 127.0.0.1: nginx in front of fastcgi-mono-server4.
#   ./serve.sh start | stop
# The port is set here, in one place (SERVICEDESK_PORT). Build first (./test.sh or dotnet build).
set -euo pipefail
root=$(cd "$(dirname "$0")" && pwd)
PORT=${SERVICEDESK_PORT:-8089}
FCGI_PORT=$((PORT + 1000))
run=/tmp/servicedesk-serve-$PORT
# url path : app folder (each holds its .asmx files, web.config and bin/); the server stand-in
# answers at /brareza/asdk.ns/ too, where the report components find a Notification Server by name
apps="/ServiceDesk:$root/stubs/ServiceDeskServer/,/brareza/asdk.ns:$root/stubs/ServiceDeskServer/,/DefaultServices:$root/002_DefaultServices/"

stop() {
  [ -f "$run/nginx.pid" ] && nginx -c "$run/nginx.conf" -s stop 2>/dev/null || true
  [ -f "$run/fcgi.pid" ] && kill "$(cat "$run/fcgi.pid")" 2>/dev/null || true
  rm -f "$run/nginx.pid" "$run/fcgi.pid"
}

start() {
  stop
  mkdir -p "$run"
  cat > "$run/nginx.conf" <<CONF
worker_processes 1;
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events { worker_connections 64; }
http {
  access_log off;
  client_body_temp_path $run/body;
  fastcgi_temp_path $run/fastcgi;
  proxy_temp_path $run/proxy;
  uwsgi_temp_path $run/uwsgi;
  scgi_temp_path $run/scgi;
  server {
    listen 127.0.0.1:$PORT;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_pass 127.0.0.1:$FCGI_PORT;
    }
  }
}
CONF
  export WORKFLOW_DATA=${WORKFLOW_DATA:-$root/data}
  export WORKFLOW_MODELS=${WORKFLOW_MODELS:-$root/002_DefaultServices/models}
  mkdir -p "$WORKFLOW_DATA"
  fastcgi-mono-server4 /applications="$apps" /socket=tcp:127.0.0.1:$FCGI_PORT > "$run/fastcgi.log" 2>&1 &
  echo $! > "$run/fcgi.pid"
  nginx -c "$run/nginx.conf"
  # wait until each service answers (the first call compiles it)
  for pair in ${apps//,/ }; do
    for asmx in "${pair#*:}"*.asmx; do
      [ -e "$asmx" ] || continue
      url="http://127.0.0.1:$PORT${pair%%:*}/$(basename "$asmx")?wsdl"
      for i in $(seq 1 120); do
        curl -sf -o /dev/null -m 60 "$url" && break
        sleep 1
      done
    done
  done
  echo "serving on http://127.0.0.1:$PORT/ (data: $WORKFLOW_DATA)"
}

case "${1:-}" in
  start) start ;;
  stop) stop ;;
  *) echo "usage: $0 start|stop" >&2; exit 2 ;;
esac
