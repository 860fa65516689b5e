#!/usr/bin/env bash
# Starts the program from its output folder with the stand-in running (Xvfb when there is no
# display); the stand-in stops when the program ends.
set -euo pipefail
cd "$(dirname "$0")"
source stubs/standin.sh
trap '[ -z "$STANDIN_PID" ] || kill "$STANDIN_PID"' EXIT
cd bin
if [ -n "${DISPLAY:-}" ]; then mono 拼多多商家辅助工具.exe; else xvfb-run -a mono 拼多多商家辅助工具.exe; fi
