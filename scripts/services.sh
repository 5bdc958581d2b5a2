# Starts and stops the servers the tests and the start need, all on 127.0.0.1:
# Azure Storage is the npm package azurite (Microsoft's emulator), in memory;
# the IP content is the sample content folder served by Python's own http.server.
# Sourced by test.sh and start.sh.
ROOT=$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)
PIDS=()
# NORTATEC_PORT_BASE moves all three ports (blob = base, table = base + 2, content = base + 80).
BASE=${NORTATEC_PORT_BASE:-10000}

wait_port() { # port
  for _ in $(seq 1 100); do
    (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null && return 0
    sleep 0.2
  done
  echo "nothing answers on 127.0.0.1:$1" >&2; return 1
}

start_azurite() {
  local bin="$ROOT/.tools/node_modules/.bin/azurite"
  [ -x "$bin" ] || npm install --prefix "$ROOT/.tools" azurite@3.37.0 --no-audit --no-fund --loglevel=error >&2
  "$bin" --blobHost 127.0.0.1 --blobPort $BASE --queueHost 127.0.0.1 --queuePort $((BASE + 1)) \
    --tableHost 127.0.0.1 --tablePort $((BASE + 2)) --inMemoryPersistence --disableTelemetry \
    --skipApiVersionCheck --loose --silent >/dev/null 2>&1 &
  PIDS+=($!)
  wait_port $BASE && wait_port $((BASE + 2))
  export NORTATEC_STORAGE_BLOB_ENDPOINT="http://127.0.0.1:$BASE/{0}/"
  export NORTATEC_STORAGE_TABLE_ENDPOINT="http://127.0.0.1:$((BASE + 2))/{0}/"
}

# HTTP/1.1 keeps the connections alive; under HTTP/1.0 some of the cache's many parallel requests
# ended without a response.
start_ipdata_server() {
  python3 -m http.server --protocol HTTP/1.1 --bind 127.0.0.1 --directory "$ROOT/002_Assets/StreamingAssets/IP_Data" $((BASE + 80)) >/dev/null 2>&1 &
  PIDS+=($!)
  wait_port $((BASE + 80))
  export NORTATEC_IPDATA_URL="http://127.0.0.1:$((BASE + 80))/"
}

stop_services() {
  for p in "${PIDS[@]}"; do kill "$p" 2>/dev/null || true; done
  wait 2>/dev/null || true
}
