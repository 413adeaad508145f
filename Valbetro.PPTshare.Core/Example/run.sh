#!/usr/bin/env bash
# Runs the Core example: starts the stand-in server in a fresh working folder under run/core, runs CoreExample.exe
# there, lists the e-mails the server received and stops the server. Build first: dotnet build PPTshare.sln
set -eu
top=$(cd "$(dirname "$0")/../.." && pwd)
# The site's file URLs (App.config) use these names; its Windows sign-in host is the "2" name. Adding them needs root.
getent hosts www2.pptshare.test >/dev/null || echo "127.0.0.1 www.pptshare.test www2.pptshare.test" >> /etc/hosts
run="$top/run/core"
rm -rf "$run"
mkdir -p "$run"
cd "$run"
mono "$top/bin/Server/PPTshareServer.exe" --port 8090 --smtp-port 2525 --root server-data --host-names www.pptshare.test,www2.pptshare.test > server.log 2>&1 &
server=$!
trap 'kill $server' EXIT
for i in $(seq 50); do
	(exec 3<>/dev/tcp/127.0.0.1/8090) 2>/dev/null && break
	kill -0 $server 2>/dev/null || { cat server.log; exit 1; }
	sleep 0.2
done
status=0
mono "$top/bin/Example/CoreExample.exe" || status=$?
echo "e-mails in $run/server-data/mail:"
for f in server-data/mail/*.eml; do
	[ -e "$f" ] || continue
	echo "  $(basename "$f"): $(grep -m1 '^Subject:' "$f") ($(grep -m1 '^To:' "$f"))"
done
exit $status
