#!/usr/bin/env bash
# Builds the example package: make-package.sh OUT.msi MsiDb.exe
# An .msi made from the IDT files in package/, MsiDb.exe in its Binary table and
# the INF files of package/drivers in the cabinet stream Drivers.cab.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
out=$(realpath -m "$1"); msidb=$(realpath "$2")
work=$(mktemp -d); trap 'rm -rf "$work"' EXIT
cp "$here"/package/*.idt "$work"/
mkdir -p "$work/Binary" && cp "$msidb" "$work/Binary/MsiDb.exe"
(cd "$here/package/drivers" && gcab -c -n "$work/Drivers.cab" *.inf)
rm -f "$out"
cd "$work"
for t in Property Component DeviceBranding Binary; do msibuild "$out" -i $t.idt; done
msibuild "$out" -a Drivers.cab Drivers.cab
