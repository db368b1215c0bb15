#!/usr/bin/env bash
# Starts the API stand-in on 127.0.0.1:5080 and the client on 127.0.0.1:5000.
set -euo pipefail
cd "$(dirname "$0")"
# The browser libraries (src/package.json); the client's build copies them into src/wwwroot/lib.
if [ ! -d src/node_modules ] || [ src/package-lock.json -nt src/node_modules ]; then
    (cd src && npm ci --no-audit --no-fund)
fi
dotnet build src/Galvelin.Client.csproj
dotnet build stubs/Galvelin.Api/Galvelin.Api.csproj
dotnet run --no-build --project stubs/Galvelin.Api &
api=$!
trap 'kill $api' EXIT
dotnet run --no-build --project src -- --urls http://127.0.0.1:5000
