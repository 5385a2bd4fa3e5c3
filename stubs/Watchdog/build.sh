#!/usr/bin/env bash
# Builds the native watchdog stand-ins into $1 (default: stubs/Watchdog/bin).
set -euo pipefail
out="$(realpath -m "${1:-$(dirname "$0")/bin}")"
make -s -C "$(dirname "$0")" OUT="$out"
