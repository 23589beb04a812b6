#!/bin/sh
# Stands in for the handheld's script runner (SOTICommand, CommLoader.exe on the device): the
# program passes the script's device path; run it with sh.
exec sh "$(printf '%s' "$*" | sed 's|\\|/|g')"
