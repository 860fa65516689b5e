# Sourced by test.sh and start.sh: starts the stand-in proxy (stubs/standin.py) unless one
# already answers, installs its test CA into the machine's trust store, and points the program's
# proxy settings at it. STANDIN_PID is set when this call started it.
STANDIN_PORT=${STANDIN_PORT:-18080}
standin_dir=$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)
standin_up() { (exec 3<>"/dev/tcp/127.0.0.1/$STANDIN_PORT") 2>/dev/null; }
STANDIN_PID=
if ! standin_up; then
  mkdir -p "$standin_dir/run"
  python3 "$standin_dir/standin.py" "$STANDIN_PORT" > "$standin_dir/run/standin.log" 2>&1 &
  STANDIN_PID=$!
  for _ in $(seq 100); do standin_up && break; sleep 0.1; done
fi
if [ -f "$standin_dir/run/ca.crt" ] && ! cmp -s "$standin_dir/run/ca.crt" /usr/local/share/ca-certificates/standin-test-ca.crt; then
  cp "$standin_dir/run/ca.crt" /usr/local/share/ca-certificates/standin-test-ca.crt
  update-ca-certificates > /dev/null
fi
export http_proxy=http://127.0.0.1:$STANDIN_PORT https_proxy=http://127.0.0.1:$STANDIN_PORT MONO_IOMAP=all
