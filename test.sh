#!/usr/bin/env bash
# Builds both programs and the tests, then runs the tests under Xvfb with the stand-in running.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build App.slnx -nologo -v q
source stubs/standin.sh
# A virtual display of its own, on a free number, used once its socket is there.
display=90
while [ -e "/tmp/.X$display-lock" ]; do display=$((display + 1)); done
Xvfb ":$display" -screen 0 1280x1024x24 -nolisten tcp > /dev/null 2>&1 &
XVFB_PID=$!
for _ in $(seq 100); do [ -S "/tmp/.X11-unix/X$display" ] && break; sleep 0.1; done
trap 'kill "$XVFB_PID"; [ -z "$STANDIN_PID" ] || kill "$STANDIN_PID"' EXIT
# The runner is copied beside the program so that Application.StartupPath is the program's folder.
cp -u ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/* bin/
rm -f bin/test-results.xml
set +e
DISPLAY=":$display" timeout 1200 mono bin/xunit.console.exe bin/Tests.dll -noshadow -noappdomain -xml bin/test-results.xml "$@"
set -e
python3 - <<'PY'
import sys, xml.etree.ElementTree as ET
a = ET.parse("bin/test-results.xml").getroot().find("assembly")
passed, failed = int(a.get("passed")), int(a.get("failed")) + int(a.get("errors", "0"))
print("%d passed, %d failed" % (passed, failed))
sys.exit(1 if failed or not passed else 0)
PY
