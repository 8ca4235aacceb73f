#!/usr/bin/env bash
# Starts the game server stand-in in the background and the game (Boot) in the foreground.
# The game reads the player's commands from standard input: tree, click NAME, type NAME TEXT, call TYPE.METHOD, wait N, quit.
set -euo pipefail
cd "$(dirname "$0")/../.."
export GAME_ROOT="${GAME_ROOT:-http://127.0.0.1:8765/}"
export GAME_ASSETBUNDLE_ROOT="${GAME_ASSETBUNDLE_ROOT:-${GAME_ROOT}asset_bundle/}"
export GAME_REQUEST_KEY="${GAME_REQUEST_KEY:-0123456789abcdef}"
export GAME_RESPONSE_KEY="${GAME_RESPONSE_KEY:-0123456789abcdef}"
export GAME_MASTERDATA_KEY="${GAME_MASTERDATA_KEY:-0123456789abcdef}"
dotnet build GameClient.sln -v q -nologo > /dev/null
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll < /dev/null > "${TMPDIR:-/tmp}/gameserver.log" 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
until grep -q "listening" "${TMPDIR:-/tmp}/gameserver.log" 2>/dev/null; do sleep 0.2; done
dotnet examples/Boot/bin/Debug/net10.0/Boot.dll
