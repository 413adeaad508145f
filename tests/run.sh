#!/usr/bin/env bash
# Builds the solution and runs every test assembly with xunit's console runner under Mono and Xvfb.
# The runner is copied beside each test assembly, so that the program's start-up folder (Template.PPTshare) is there.
# Ends with the line "N passed, N failed" taken from xunit's own counts.
set -uo pipefail
cd "$(dirname "$0")/.."
# The site's file URLs use these names; its Windows sign-in host is the "2" name (LibraryShareUtilBase.SetWinAuthUrlImpl).
getent hosts www2.pptshare.test >/dev/null || echo "127.0.0.1 www.pptshare.test www2.pptshare.test" >> /etc/hosts
dotnet build PPTshare.sln -nologo -v q -clp:ErrorsOnly || exit 1
runner=~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48
out=$(mktemp -d)
export HOME="$out/home" MONO_EVENTLOG_TYPE="local:$out/eventlog"
mkdir -p "$HOME"
status=0
for dll in bin/*.Tests/*.Tests.dll; do
	dir=$(dirname "$dll")
	# The desktop program names paths with backslashes, as on Windows; Core's tests keep Mono's own paths.
	case "$dll" in *Desktop*) export MONO_IOMAP=all ;; *) unset MONO_IOMAP ;; esac
	cp "$runner"/xunit.console.exe* "$runner"/xunit.runner.*.dll "$runner"/xunit.abstractions.dll "$dir"/ 2>/dev/null
	(cd "$dir" && xvfb-run -a -s "-screen 0 1280x900x24" mono xunit.console.exe "$(basename "$dll")" -xml "$out/$(basename "$dll").xml") || status=1
done
python3 - "$out" <<'PY'
import glob, sys, xml.etree.ElementTree as ET
p = f = 0
for x in glob.glob(sys.argv[1] + "/*.xml"):
	for a in ET.parse(x).getroot().iter("assembly"):
		p += int(a.get("passed")); f += int(a.get("failed")) + int(a.get("errors", 0))
print(f"{p} passed, {f} failed")
sys.exit(1 if f or not p else 0)
PY
[ $? -eq 0 ] && exit $status || exit 1
