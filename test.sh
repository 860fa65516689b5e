#!/usr/bin/env bash
# Builds both programs and the tests, then runs the tests under Xvfb with the stand-in running.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build App.slnx -nologo -v q
source stubs/standin.sh
trap '[ -z "$STANDIN_PID" ] || kill "$STANDIN_PID"' EXIT
# The runner is copied beside the program so that Application.StartupPath is the program's folder.
cp -u ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/* bin/
set +e
timeout 1200 xvfb-run -a mono bin/xunit.console.exe bin/Tests.dll -noshadow -xml bin/test-results.xml "$@"
set -e
python3 - <<'PY'
import sys, xml.etree.ElementTree as ET
a = ET.parse("bin/test-results.xml").getroot().find("assembly")
passed, failed = int(a.get("passed")), int(a.get("failed")) + int(a.get("errors", "0"))
print("%d passed, %d failed" % (passed, failed))
sys.exit(1 if failed or not passed else 0)
PY
