#!/usr/bin/env bash
# The test command: builds the solution and runs its tests, with the servers they need.
set -euo pipefail
. "$(dirname "$0")/scripts/services.sh"
cd "$ROOT"
trap stop_services EXIT
start_azurite
start_ipdata_server
dotnet test NortaTecAdventures.sln "$@"
