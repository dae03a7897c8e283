#!/usr/bin/env bash
# Builds, starts the backend stand-in on 127.0.0.1 (unless one already serves PORT) and the device
# console with the host map; a backend it started stops when the console ends.
# Usage: bash start.sh [DATA_DIR] [PORT]
set -e
cd "$(dirname "$0")"
dotnet build Balance.slnx -v q -nologo > /dev/null
data="${1:-phone-data}" port="${2:-5080}"
up() { (exec 3<> "/dev/tcp/127.0.0.1/$port") 2> /dev/null; }
if ! up; then
  dotnet stubs/Backend/bin/Debug/net10.0/Backend.dll "$port" > /dev/null &
  trap 'kill $!' EXIT
  until up; do sleep 0.1; done
fi
url="http://127.0.0.1:$port"
dotnet stubs/Device/bin/Debug/net10.0/Device.dll --data "$data" \
  --host "backend.example=$url" --host "accounts.google.com=$url" --host "www.googleapis.com=$url"
