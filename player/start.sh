#!/usr/bin/env bash
# The start: builds the game, starts the stand-in game and PvP servers on loopback (unless a first start runs them),
# then the player, which reads typed commands on standard input.
# Usage: bash player/start.sh [ACCOUNT] [PASSWORD] [PORT] [PVPPORT]
set -euo pipefail
cd "$(dirname "$0")/.."
port=${3:-8080}
pvpport=${4:-25000}
dotnet build player/Player.csproj -v q -nologo >&2
dotnet build stubs/GameServer/GameServer.csproj -v q -nologo >&2
dotnet build stubs/PvPServer/PvPServer.csproj -v q -nologo >&2
if ! (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null; then
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll "$port" 2>gameserver.log &
server=$!
dotnet stubs/PvPServer/bin/Debug/net10.0/PvPServer.dll "$pvpport" 2>pvpserver.log &
pvp=$!
trap 'kill $server $pvp 2>/dev/null' EXIT
until (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null; do sleep 0.2; done
fi
dotnet player/bin/Debug/net10.0/Player.dll "http://127.0.0.1:$port/" "${1:-player}" "${2:-123456}" "$pvpport"
