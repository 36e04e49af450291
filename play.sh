#!/usr/bin/env bash
# Builds the game, starts the stand-in game server on 127.0.0.1 (once: it keeps its accounts for
# later starts) and then the player, which reads the player's actions on standard input.
set -e
cd "$(dirname "$0")"
dotnet build Game.slnx -nologo -v q > build.log || { cat build.log; exit 1; }
if ! (exec 3<>/dev/tcp/127.0.0.1/15000) 2> /dev/null; then
    nohup dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll 127.0.0.1 15000 15001 15002 > server.log 2>&1 &
    sleep 2
fi
exec dotnet stubs/Player/bin/Debug/net10.0/Player.dll 127.0.0.1 15000 PlayerData 2> player.log
