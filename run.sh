#!/usr/bin/env bash
# The start: builds, starts the stand-in server on the port that Resources/Config/client.txt names,
# waits for it, runs the player with standard input passed through, and stops the server at the end.
# Usage: ./run.sh [--platform NAME] [--data DIR]
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Game.sln -v q -nologo >/dev/null
url=$(grep -o '"host": *"[^"]*"' Resources/Config/client.txt | grep -o 'http://[0-9.]*:[0-9]*')
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll --urls "$url" >/dev/null 2>&1 &
server=$!
disown
trap 'kill $server 2>/dev/null || true' EXIT
for _ in $(seq 1 100); do
  curl -s -o /dev/null "$url/online_config.txt" && break
  sleep 0.1
done
dotnet player/bin/Debug/net10.0/Player.dll "$@"
