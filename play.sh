#!/usr/bin/env bash
# Starts the config server stand-in in the background, runs the player with http_proxy pointing at it
# (commands from stdin: ./play.sh < examples/commands.txt) and stops the server when the player ends.
set -euo pipefail
cd "$(dirname "$0")"
PORT="${CONFIG_PORT:-8765}"
python3 stubs/config_server.py "$PORT" &
SERVER=$!
trap 'kill "$SERVER" 2>/dev/null || true' EXIT
http_proxy="http://127.0.0.1:$PORT" HTTP_PROXY="http://127.0.0.1:$PORT" dotnet run -v q --project player/Player.csproj
