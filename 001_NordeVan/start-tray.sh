#!/usr/bin/env bash
# Starts the notification-area program here: Xvfb, a notification area (trayer), the stand-in
# storage data service (fed from the FIFO $IASTOR_EVENTS) and IAStorIcon, with the stand-in
# SCHTASKS on PATH. Type events with: echo "P0 disk=SATA port=2" > "$IASTOR_EVENTS"
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
export DISPLAY=${DISPLAY:-:99}
events=${IASTOR_EVENTS:-/tmp/iastor-events}
dotnet build "$root/001_NordeVan/src/IAStorIcon.csproj" -v q -nologo
dotnet build "$root/stubs/IAStorDataMgrSvc/IAStorDataMgrSvc.csproj" -v q -nologo
pgrep -x Xvfb >/dev/null || { Xvfb "$DISPLAY" -screen 0 1024x768x24 >/dev/null 2>&1 & sleep 1; }
pgrep -x trayer >/dev/null || { trayer --edge top --align right --widthtype request --height 24 >/dev/null 2>&1 & }
[ -p "$events" ] || mkfifo "$events"
exec 3<>"$events"
mono "$root/stubs/IAStorDataMgrSvc/bin/Debug/net48/IAStorDataMgrSvc.exe" "$@" <&3 >"${events}.log" 2>&1 &
service=$!
trap 'kill $service 2>/dev/null' EXIT
sleep 2
export PATH="$root/stubs/schtasks:$PATH"
# Mono names another process after its executable: run the tray through a copy of mono named
# IAStorIcon, so that a second copy sees the first by its process name, as on Windows.
bin="$root/001_NordeVan/src/bin/Debug/net48"
cp -f "$(readlink -f "$(command -v mono)")" "$bin/IAStorIcon"
"$bin/IAStorIcon" "$bin/IAStorIcon.exe"
