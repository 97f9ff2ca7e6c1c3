#!/usr/bin/env bash
# Starts the config server stand-in in the background, runs the player with http_proxy pointing at it
# (commands from stdin: ./play.sh < examples/commands.txt) and stops the server when the player ends.
set -euo pipefail
cd "$(dirname "$0")"
PORT="${CONFIG_PORT:-8765}"
# Built (and restored) first: NuGet's requests must not go through the config server.
dotnet build -v q -nologo -clp:ErrorsOnly player/Player.csproj
python3 stubs/config_server.py "$PORT" &
SERVER=$!
trap 'kill "$SERVER" 2>/dev/null || true' EXIT
http_proxy="http://127.0.0.1:$PORT" HTTP_PROXY="http://127.0.0.1:$PORT" dotnet run --no-build -v q --project player/Player.csproj
