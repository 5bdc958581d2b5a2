#!/usr/bin/env bash
# The start command: builds and runs the program (Player) with the servers it needs on 127.0.0.1,
# and stops them when the Player ends (Ctrl+C or SIGTERM stop the Player). Arguments go to it:
#   ./start.sh [persistentDataPath [temporaryCachePath]] [--seconds N]
set -euo pipefail
. "$(dirname "$0")/scripts/services.sh"
cd "$ROOT"
dotnet build Player/Player.csproj -nologo -v quiet -clp:ErrorsOnly
trap stop_services EXIT
start_azurite
start_ipdata_server
dotnet Player/bin/Debug/net10.0/Player.dll "$@" &
PLAYER=$!
trap 'kill -TERM $PLAYER 2>/dev/null || true' INT TERM
wait $PLAYER || wait $PLAYER
