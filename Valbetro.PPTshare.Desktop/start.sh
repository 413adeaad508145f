#!/usr/bin/env bash
# Starts the stand-in server (unless one is running) and then PPTshare Desktop, with HOME and the working folder under run/.
# Build first: dotnet build PPTshare.sln. Under no display: xvfb-run -a bash Valbetro.PPTshare.Desktop/start.sh
set -eu
top=$(cd "$(dirname "$0")/.." && pwd)
run="$top/run"
mkdir -p "$run/home" "$run/server/site/Desktop Share"
[ -f "$run/server/users.txt" ] || printf 'alice:secret\ntransfer@example.com:<PASSWORD>\n' > "$run/server/users.txt"
[ -f "$run/server/version.txt" ] || printf '2.1.0\n/site/Downloads/PPTshareDesktop.zip\n' > "$run/server/version.txt"
if ! (exec 3<>/dev/tcp/127.0.0.1/8090) 2>/dev/null; then
	mono "$top/bin/Server/PPTshareServer.exe" --port 8090 --smtp-port 2525 --root "$run/server" > "$run/server.log" 2>&1 &
	server=$!
	trap 'kill $server' EXIT
	sleep 2
fi
cd "$run"
HOME="$run/home" MONO_IOMAP=all mono "$top/bin/PPTshareDesktop/PPTshareDesktop.exe" "$@"
