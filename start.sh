#!/usr/bin/env bash
# Starts the handheld program on Mono under Xvfb, installed as on the device in "/program files/solnelor/",
# together with the stand-ins it needs: the dispatch server and the Bluetooth GPS tracker (see README).
# The screen is X display :${SOLNELOR_DISPLAY:-99}; look at it with `DISPLAY=:99 import -window root shot.png`.
set -eu
here=$(cd "$(dirname "$0")" && pwd)
app="/program files/solnelor"
disp=":${SOLNELOR_DISPLAY:-99}"

dotnet build "$here/src/SolneLor.csproj" -nologo -v q
mkdir -p "$app" "/My Documents" "/my documents/my pictures" /Windows/Startup
ln -sfn "/my documents/my pictures" "/My Documents/My Pictures"      # one folder, as on the device (its names ignore case)
cp "$here/stubs/scripts/commloader.sh" /Windows/Startup/CommLoader.exe
# Provisioning: the program and its reference lists; settings the driver changed are kept.
(cd "$here/src/bin/Debug/net48" && for f in *; do
    case "$f" in provision.config|SolneLor.exe.config) [ -e "$app/$f" ] && continue ;; esac
    cp -r "$f" "$app/"
done)

export FONTCONFIG_FILE="$here/stubs/fonts/fonts.conf"
export SOLNELOR_GPS_TRACK="${SOLNELOR_GPS_TRACK:-$here/stubs/tracker/sample-track.txt}"
export SOLNELOR_BT_DEVICES="${SOLNELOR_BT_DEVICES:-$here/stubs/tracker/bt-devices.txt}"
pids=()
trap 'kill "${pids[@]}" 2>/dev/null || true' EXIT
python3 "$here/stubs/dispatch/server.py" --port 5555 & pids+=($!)
python3 "$here/stubs/tracker/tracker.py" "$here/stubs/tracker/sample-track.txt" --port 7401 & pids+=($!)
if ! xdpyinfo -display "$disp" >/dev/null 2>&1; then
    Xvfb "$disp" -screen 0 800x600x24 -nolisten tcp & pids+=($!)
    sleep 1
fi
cd "$app"
DISPLAY="$disp" MONO_IOMAP=all mono SolneLor.exe
