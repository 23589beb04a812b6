#!/usr/bin/env bash
# Builds and runs the tests on Mono, on an X display of their own. Xvfb picks a free number (-displayfd) and is
# checked before the tests start; when it can't come up its errors are shown (xvfb-run -a would run the tests
# without a display then, and every test would fail to open one).
set -euo pipefail
cd "$(dirname "$0")/.."
dir=$(mktemp -d)
trap 'kill $(jobs -p) 2>/dev/null; rm -rf "$dir"' EXIT
for try in 1 2 3; do
    Xvfb -displayfd 3 -screen 0 1280x1024x24 -nolisten tcp 3>"$dir/display" 2>"$dir/xvfb.log" &
    for i in $(seq 100); do [ -s "$dir/display" ] || ! kill -0 $! 2>/dev/null && break; sleep 0.1; done
    export DISPLAY=":$(cat "$dir/display")"
    xdpyinfo >/dev/null 2>&1 && break
    cat "$dir/xvfb.log" >&2
    kill $! 2>/dev/null || true
    [ $try -lt 3 ] || { echo "Xvfb did not start" >&2; exit 1; }
done
MONO_IOMAP=all dotnet test tests/SolneLor.Tests.csproj
