#!/usr/bin/env bash
# The start command: starts the game-server stand-in, marks the tutorial done in the data folder
# (the Tutorial scene is not part of this source), and runs the player from the first scene.
#   bash start.sh [FirstScene]      (commands on stdin; see README.md)
set -euo pipefail
cd "$(dirname "$0")"
export GAME_DATA_DIR="${GAME_DATA_DIR:-$PWD/game-data}"
port="${GAME_SERVER_PORT:-8787}"
export GAME_SERVER_URL="${GAME_SERVER_URL:-http://127.0.0.1:$port/vegas/}"
dotnet build Game.sln -v q -nologo > /dev/null
mkdir -p "$GAME_DATA_DIR/cache"
touch "$GAME_DATA_DIR/cache/tutorial"
dotnet run --no-build --project stubs/GameServer -- "$port" > "$GAME_DATA_DIR/server.log" 2>&1 &
server=$!
trap 'kill $server 2>/dev/null || true' EXIT
for _ in $(seq 50); do
	if (echo > "/dev/tcp/127.0.0.1/$port") 2>/dev/null; then break; fi
	sleep 0.2
done
dotnet run --no-build --project player -- "$@"
